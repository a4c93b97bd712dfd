/*
 * One-shot button. At start it registers with its door as not yet activated. On its first press it
 * marks itself activated, slides by pressOffset over pressTime and plays its sound.
 */
using UnityEngine;

public class ButtonController : MonoBehaviour
{
    [SerializeField]
    private DoorController doorToOpen;

    [SerializeField]
    private float pressTime;

    [SerializeField]
    private Vector3 pressOffset;

    private Vector3 originalPos;

    private bool triggered;

    // Use this for initialization
    void Start()
    {
        originalPos = transform.position;
        // Registering false here means the door cannot open until this button has been pressed.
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
}
