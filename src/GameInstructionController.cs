/*
 * Instruction panel. When a trigger calls Show, the panel slides in from onPosition +
 * offPositionOffset. On Space it slides back out, then deactivates itself, restores the button
 * text and notifies the trigger that showed it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInstructionController : MonoBehaviour
{
    [SerializeField]
    private Vector3 offPositionOffset;

    [SerializeField]
    private float animationTime;

    [SerializeField]
    public Text instructionTextObject;

    [SerializeField]
    public Text buttonTextObject;

    private Vector3 onPosition;

    /// <summary>
    /// onPosition is captured only on the first Show, from the panel's placed position. Later shows
    /// reuse it even though hiding leaves the panel at the off position.
    /// </summary>
    private bool onPositionSet;

    /// <summary>
    /// Blocks repeated Space presses while a hide is in progress; Show clears it.
    /// </summary>
    private bool hiding;

    private InstructionTriggerController sourceTrigger;

    private string originalButtonText;

    // Use this for initialization
    void Start()
    {
        originalButtonText = buttonTextObject.text;
    }

    // Update is called once per frame
    void Update()
    {
        // Update runs only while the panel is active, so Space hides only a shown panel, once; Show
        // must have set sourceTrigger first.
        if (Input.GetKeyDown(KeyCode.Space) && !hiding) {
            hiding = true;
            AnimationHelper.Animate(Time.time, animationTime, t => {
                transform.position = Vector3.Lerp(onPosition, onPosition + offPositionOffset, t);
            }, () => {
                OnHideComplete();
            });
        }
    }

    private void OnHideComplete()
    {
        sourceTrigger.OnSpacebarPressed();
        gameObject.SetActive(false);
        // Restores the text that InstructionTriggerController may have overridden.
        buttonTextObject.text = originalButtonText;
    }

    public void Show(InstructionTriggerController sourceTrigger)
    {
        this.sourceTrigger = sourceTrigger;
        hiding = false;

        gameObject.SetActive(true);

        if (!onPositionSet) {
            onPosition = transform.position;
            onPositionSet = true;
        }

        AnimationHelper.Animate(Time.time, animationTime, t => {
            transform.position = Vector3.Lerp(onPosition + offPositionOffset, onPosition, t);
        });
    }
}
