/*
 * Pressure plate for a door. It registers as inactive at start, presses and reports true when a
 * collider enters, and releases and reports false when a collider leaves. The door therefore
 * counts it as activated only while it is pressed.
 */
using UnityEngine;

public class ToggleButtonController : MonoBehaviour
{
    [SerializeField]
    private DoorController doorToOpen;

    [SerializeField]
    private float pressTime;

    [SerializeField]
    private Vector3 pressOffset;

    private Vector3 originalPos;

    /// <summary>
    /// Guards both directions, so repeated enters or exits neither resend the state nor replay the
    /// animation.
    /// </summary>
    private bool triggered;

    // Use this for initialization
    void Start()
    {
        originalPos = transform.position;
        doorToOpen.SetActivationState(gameObject, false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPressed()
    {
        if (!triggered) {
            doorToOpen.SetActivationState(gameObject, true);
            triggered = true;

            AnimationHelper.Animate(Time.time, pressTime, t => {
                Vector3 pressedPos = originalPos + pressOffset;
                transform.position = Vector3.Lerp(originalPos, pressedPos, t);
            });

            GetComponent<AudioSource>().Play();
        }
    }

    public void OnUnpressed()
    {
        if (triggered) {
            doorToOpen.SetActivationState(gameObject, false);
            triggered = false;

            // Slides from the pressed position back to originalPos; unlike a press, no sound
            // plays.
            AnimationHelper.Animate(Time.time, pressTime, t => {
                Vector3 pressedPos = originalPos + pressOffset;
                transform.position = Vector3.Lerp(pressedPos, originalPos, t);
            });
        }
    }

    /// <summary>
    /// Any collider counts. The first enter presses the plate, and any exit releases it even if
    /// another collider is still inside.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        OnPressed();
    }

    private void OnTriggerExit(Collider other)
    {
        OnUnpressed();
    }
}
