/*
 * Bobs this object up and down by bobHeight for as long as it lives, starting from its initial
 * height, with each leg taking bobTime. BobUp and BobDown restart each other through their finish
 * callbacks.
 */
using UnityEngine;

public class QuestionMarkController : MonoBehaviour
{
    [SerializeField]
    private float bobHeight = 1f;

    [SerializeField]
    private float bobTime = 1.5f;

    /// <summary>
    /// Fixed base height, so the bob stays between originalY and originalY + bobHeight.
    /// </summary>
    private float originalY;

    // Use this for initialization
    void Start()
    {
        originalY = transform.position.y;
        BobUp();
    }

    private void BobUp()
    {
        AnimationHelper.Animate(Time.time, bobTime, t => {
            // x and z are reread every frame so only the height is driven, leaving the object free
            // to move sideways.
            var originalPos = new Vector3(transform.position.x, originalY, transform.position.z);
            var raisedPos = new Vector3(transform.position.x, originalY + bobHeight, transform.position.z);
            transform.position = Vector3.Lerp(originalPos, raisedPos, t);
        }, () => {
            BobDown();
        });
    }

    private void BobDown()
    {
        AnimationHelper.Animate(Time.time, bobTime, t => {
            var raisedPos = new Vector3(transform.position.x, originalY + bobHeight, transform.position.z);
            var originalPos = new Vector3(transform.position.x, originalY, transform.position.z);
            transform.position = Vector3.Lerp(raisedPos, originalPos, t);
        }, () => {
            BobUp();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
