/*
 * A controllable character body. It bobs its child model up and down for as long as it lives,
 * measured from the model's starting height. When its CharacterController hits something, it
 * reports hits on other characters through a delegate and presses any ButtonController it touches.
 */
using UnityEngine;

public class GameCharacterController : MonoBehaviour
{
    /// <summary>
    /// GameManager assigns a handler of this signature; it receives this character and the
    /// character it hit.
    /// </summary>
    public delegate void CollidedWithSelf(GameCharacterController initiator, GameCharacterController collider);
    public CollidedWithSelf collideWithSelfDelegate;

    [SerializeField]
    public Camera characterCamera;

    [SerializeField]
    public CharacterController characterController;

    [SerializeField]
    public AudioListener audioListener;

    [SerializeField]
    public GameObject character;

    [SerializeField]
    private float bobHeight = 1f;

    [SerializeField]
    private float bobTime = 1.5f;

    /// <summary>
    /// Fixed base height, so the bob stays between originalY and originalY + bobHeight without
    /// drifting.
    /// </summary>
    private float originalY;

    // Use this for initialization
    void Start()
    {
        originalY = character.transform.position.y;
        // BobUp and BobDown start each other from their finish callbacks, so the loop never ends,
        // with each leg taking bobTime.
        BobUp();
    }

    private void BobUp()
    {
        AnimationHelper.Animate(Time.time, bobTime, t => {
            // x and z are reread every frame so only the height is animated and the model can
            // still move horizontally.
            var originalPos = new Vector3(character.transform.position.x, originalY, character.transform.position.z);
            var raisedPos = new Vector3(character.transform.position.x, originalY + bobHeight, character.transform.position.z);
            character.transform.position = Vector3.Lerp(originalPos, raisedPos, t);
        }, () => {
            BobDown();
        });
    }

    private void BobDown()
    {
        AnimationHelper.Animate(Time.time, bobTime, t => {
            var raisedPos = new Vector3(character.transform.position.x, originalY + bobHeight, character.transform.position.z);
            var originalPos = new Vector3(character.transform.position.x, originalY, character.transform.position.z);
            character.transform.position = Vector3.Lerp(raisedPos, originalPos, t);
        }, () => {
            BobUp();
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        var otherCharacter = hit.collider.GetComponent<GameCharacterController>();

        if (otherCharacter != null) {
            // Invoked without a null check, so the delegate must be assigned before any character
            // touches another.
            collideWithSelfDelegate(this, otherCharacter);
        }

        var pressableButton = hit.collider.GetComponent<ButtonController>();
        if (pressableButton != null) {
            pressableButton.OnPressed();
        }
    }
}
