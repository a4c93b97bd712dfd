/*
 * Drives the player. Key presses and releases of WASD become a velocity that moves the currently
 * controlled character. T splits the full character into two halves, or a half into two quarters.
 * Y cycles control among active characters, and two halves or two quarters rejoin when they
 * collide. Only the controlled character keeps its camera and audio listener enabled, and Start
 * and SetActiveCharacter keep currentCharacter and activeCharacter in step. Sounds play through
 * this object's AudioSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private CharacterController playerCharacterController;

    [SerializeField]
    private Vector3 playerMovementRotation;

    /// <summary>
    /// The default works out to about 8.33 units per second, handed straight to SimpleMove.
    /// </summary>
    [SerializeField]
    private float playerSpeed = 500f / 60;

    /// <summary>
    /// Built from key downs and ups, so each held key adds playerSpeed along its axis and opposite
    /// keys cancel.
    /// </summary>
    [InspectorReadOnly]
    public Vector3 playerVelocity;

    [SerializeField]
    private GameCharacterController fullCharacter;

    /// <summary>
    /// GetControllerForCharacter reads indices 0 and 1 here and 0 to 3 in quarterCharacters, so the
    /// arrays need at least those lengths.
    /// </summary>
    [SerializeField]
    private GameCharacterController[] halfCharacters;

    [SerializeField]
    private GameCharacterController[] quarterCharacters;

    [SerializeField]
    private GameObject startingPositionMarker;

    [SerializeField]
    private AudioClip splitSound;

    [SerializeField]
    private AudioClip joinSound;

    [SerializeField]
    private AudioClip switchSound;

    private AudioSource source;

    /// <summary>
    /// CycleCurrentCharacter steps through these values in declaration order and wraps from
    /// Quarter4 back to Full.
    /// </summary>
    public enum ActiveCharacter
    {
        Full,
        Half1,
        Half2,
        Quarter1,
        Quarter2,
        Quarter3,
        Quarter4
    }

    [InspectorReadOnly]
    public GameCharacterController currentCharacter;

    [InspectorReadOnly]
    public ActiveCharacter activeCharacter;

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();

        // Every character shares one handler, so each collision between characters goes through
        // CollideWithSelfHandler.
        fullCharacter.collideWithSelfDelegate = CollideWithSelfHandler;

        for (int i = 0; i < halfCharacters.Length; ++i) {
            halfCharacters[i].collideWithSelfDelegate = CollideWithSelfHandler;
        }

        for (int i = 0; i < quarterCharacters.Length; ++i) {
            quarterCharacters[i].collideWithSelfDelegate = CollideWithSelfHandler;
        }

        // Only x and z come from the marker; the character keeps its own height.
        fullCharacter.gameObject.transform.position = new Vector3(startingPositionMarker.transform.position.x, fullCharacter.gameObject.transform.position.y, startingPositionMarker.transform.position.z);
        currentCharacter = fullCharacter;
        activeCharacter = ActiveCharacter.Full;
    }

    // Update is called once per frame
    void Update()
    {
        // W lowers z, S raises z, A raises x and D lowers x, and each key up undoes its key down.
        // Example: holding W and D gives (-speed, 0, -speed), and releasing W brings z back to 0.
        if (Input.GetKeyDown(KeyCode.W)) {
            playerVelocity.z -= playerSpeed;
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            playerVelocity.x += playerSpeed;
        }

        if (Input.GetKeyDown(KeyCode.S)) {
            playerVelocity.z += playerSpeed;
        }

        if (Input.GetKeyDown(KeyCode.D)) {
            playerVelocity.x -= playerSpeed;
        }

        if (Input.GetKeyUp(KeyCode.W)) {
            playerVelocity.z += playerSpeed;
        }

        if (Input.GetKeyUp(KeyCode.A)) {
            playerVelocity.x -= playerSpeed;
        }

        if (Input.GetKeyUp(KeyCode.S)) {
            playerVelocity.z -= playerSpeed;
        }

        if (Input.GetKeyUp(KeyCode.D)) {
            playerVelocity.x += playerSpeed;
        }

        if (Input.GetKeyDown(KeyCode.T)) {
            SplitCurrentCharacter();
        }

        if (Input.GetKeyDown(KeyCode.Y)) {
            CycleCurrentCharacter();
        }

        if (playerVelocity != Vector3.zero) {
            Quaternion q = Quaternion.Euler(playerMovementRotation);
            var rotatedVelocity = q * playerVelocity;

            // The model faces the movement direction turned a further 90 degrees about y, while
            // the movement itself uses the unturned vector. Example: rotatedVelocity (1,0,0) makes
            // the model look toward (0,0,-1).
            var targetVelocity = Quaternion.Euler(new Vector3(0, 90.0f, 0)) * rotatedVelocity;
            currentCharacter.character.transform.LookAt(currentCharacter.character.transform.position + targetVelocity);

            // SimpleMove takes units per second and applies gravity itself, so no frame-time
            // scaling is done here.
            currentCharacter.characterController.SimpleMove(rotatedVelocity);
        }
    }

    /// <summary>
    /// From Full, both halves appear around the full character and control goes to Half1. From a
    /// half, up to two inactive quarters appear around it and control goes to the first one.
    /// Quarters cannot split.
    /// </summary>
    void SplitCurrentCharacter()
    {
        if (activeCharacter == ActiveCharacter.Full) {
            var splitPosition = fullCharacter.gameObject.transform.position;

            for (int i = 0; i < halfCharacters.Length; ++i) {
                var halfCharacter = halfCharacters[i];

                halfCharacter.gameObject.SetActive(true);

                // For the two halves, i = 0 offsets z by -1.5 and i = 1 by +1.5, and both sit one
                // unit lower than the full character.
                halfCharacter.gameObject.transform.position = splitPosition + new Vector3(0, -1, 3 * i - 1.5f);

                halfCharacter.characterCamera.enabled = false;
                // Cameras and listeners are switched off here so only the one SetActiveCharacter
                // enables stays on.
                halfCharacter.audioListener.enabled = false;
            }

            SetActiveCharacter(ActiveCharacter.Half1, hidePrevious: true);

            source.PlayOneShot(splitSound);
        } else if (IsHalfCharacter(activeCharacter)) {
            var activeController = GetControllerForCharacter(activeCharacter);

            var inactiveCharacters = new List<GameCharacterController>();
            // Collects up to two quarters not currently active, in array order; the first one
            // found becomes the controlled character.
            for (int i = 0; i < quarterCharacters.Length && inactiveCharacters.Count < 2; ++i) {
                if (!quarterCharacters[i].isActiveAndEnabled) {
                    inactiveCharacters.Add(quarterCharacters[i]);
                }
            }

            var splitPosition = activeController.gameObject.transform.position;

            for (int i = 0; i < inactiveCharacters.Count; ++i) {
                var nextCharacter = inactiveCharacters[i];

                nextCharacter.gameObject.SetActive(true);

                // Uses the same ±1.5 z spread as the halves, but at the half's own height.
                nextCharacter.gameObject.transform.position = splitPosition + new Vector3(0, 0, 3 * i - 1.5f);

                nextCharacter.characterCamera.enabled = false;
                nextCharacter.audioListener.enabled = false;
            }

            var nextCharacterKind = GetActiveCharacterForController(inactiveCharacters[0]);
            // hidePrevious deactivates the half that was split.
            SetActiveCharacter(nextCharacterKind, hidePrevious: true);

            source.PlayOneShot(splitSound);
        } else {
            // Cannot split character
        }
    }

    /// <summary>
    /// Hands control to nextCharacter. It optionally deactivates the current character, moves the
    /// camera and listener to the next one, activates it, and updates currentCharacter and
    /// activeCharacter together.
    /// </summary>
    void SetActiveCharacter(ActiveCharacter nextCharacter, bool hidePrevious)
    {
        if (hidePrevious) {
            currentCharacter.gameObject.SetActive(false);
        }

        currentCharacter.characterCamera.enabled = false;
        currentCharacter.audioListener.enabled = false;

        var nextController = GetControllerForCharacter(nextCharacter);

        nextController.gameObject.SetActive(true);
        nextController.characterCamera.enabled = true;
        nextController.audioListener.enabled = true;

        currentCharacter = nextController;
        activeCharacter = nextCharacter;
    }

    void CycleCurrentCharacter()
    {
        GameCharacterController nextController = null;
        ActiveCharacter nextCharacter = activeCharacter;

        // Walks the enum until it finds a character with isActiveAndEnabled. The current character
        // also counts, so a lone active character gets control back. Example: controlling Half2
        // with Quarter1 active gives Quarter1.
        while (nextController == null) {
            nextCharacter = nextCharacter == ActiveCharacter.Quarter4 ? ActiveCharacter.Full : nextCharacter + 1;
            var controller = GetControllerForCharacter(nextCharacter);
            if (controller.isActiveAndEnabled) {
                nextController = controller;
            }
        }

        SetActiveCharacter(nextCharacter, hidePrevious: false);

        source.PlayOneShot(switchSound);
    }

    /// <summary>
    /// Maps each enum value to its scene object: Half1 and Half2 to halfCharacters[0] and [1],
    /// Quarter1 to Quarter4 to quarterCharacters[0] to [3].
    /// </summary>
    GameCharacterController GetControllerForCharacter(ActiveCharacter character)
    {
        if (character == ActiveCharacter.Full) {
            return fullCharacter;
        } else if (character == ActiveCharacter.Half1) {
            return halfCharacters[0];
        } else if (character == ActiveCharacter.Half2) {
            return halfCharacters[1];
        } else if (character == ActiveCharacter.Quarter1) {
            return quarterCharacters[0];
        } else if (character == ActiveCharacter.Quarter2) {
            return quarterCharacters[1];
        } else if (character == ActiveCharacter.Quarter3) {
            return quarterCharacters[2];
        } else if (character == ActiveCharacter.Quarter4) {
            return quarterCharacters[3];
        } else {
            return null;
        }
    }

    /// <summary>
    /// Reverse lookup by reference; a controller that matches none of them reports Full.
    /// </summary>
    ActiveCharacter GetActiveCharacterForController(GameCharacterController controller)
    {
        if (controller == fullCharacter) {
            return ActiveCharacter.Full;
        } else if (controller == halfCharacters[0]) {
            return ActiveCharacter.Half1;
        } else if (controller == halfCharacters[1]) {
            return ActiveCharacter.Half2;
        } else if (controller == quarterCharacters[0]) {
            return ActiveCharacter.Quarter1;
        } else if (controller == quarterCharacters[1]) {
            return ActiveCharacter.Quarter2;
        } else if (controller == quarterCharacters[2]) {
            return ActiveCharacter.Quarter3;
        } else if (controller == quarterCharacters[3]) {
            return ActiveCharacter.Quarter4;
        } else {
            return ActiveCharacter.Full;
        }
    }

    /// <summary>
    /// Joins only two characters of the same size as the controlled one: two halves become Full,
    /// and two quarters become a half. Collisions involving any other sizes are ignored.
    /// </summary>
    void CollideWithSelfHandler(GameCharacterController initiator, GameCharacterController collider)
    {
        if (IsHalfCharacter(activeCharacter)) {
            var initiatorKind = GetActiveCharacterForController(initiator);
            var colliderKind = GetActiveCharacterForController(collider);

            if (!IsHalfCharacter(initiatorKind) || !IsHalfCharacter(colliderKind)) {
                return;
            }

            // The joined character appears at the midpoint of the two colliding ones.
            var joinPosition = (initiator.gameObject.transform.position + collider.gameObject.transform.position) * 0.5f;

            // hidePrevious is false because the loop just below deactivates all halves anyway.
            SetActiveCharacter(ActiveCharacter.Full, hidePrevious: false); 

            for (int i = 0; i < halfCharacters.Length; ++i) {
                var halfCharacter = halfCharacters[i];

                halfCharacter.gameObject.SetActive(false);

                halfCharacter.characterCamera.enabled = false;
                halfCharacter.audioListener.enabled = false;
            }

            fullCharacter.gameObject.transform.position = joinPosition;

            source.PlayOneShot(joinSound);
        } else if (IsQuarterCharacter(activeCharacter)) {
            var initiatorKind = GetActiveCharacterForController(initiator);
            var colliderKind = GetActiveCharacterForController(collider);

            if (!IsQuarterCharacter(initiatorKind) || !IsQuarterCharacter(colliderKind)) {
                return;
            }

            var joinPosition = (initiator.gameObject.transform.position + collider.gameObject.transform.position) * 0.5f;

            // Find an available half character to make active

            GameCharacterController nextController = null;

            // Takes the first inactive half. If both halves are active, the loop ends on the last
            // one.
            for (int i = 0; i < halfCharacters.Length; ++i) {
                nextController = halfCharacters[i];

                if (!nextController.isActiveAndEnabled) {
                    break;
                }
            }

            // Control passes before the two quarters are hidden, so currentCharacter is already
            // the half moved to joinPosition below.
            var nextCharacterKind = GetActiveCharacterForController(nextController);

            SetActiveCharacter(nextCharacterKind, hidePrevious: false);

            // Only the two colliding quarters are hidden; any other active quarters stay.
            initiator.gameObject.SetActive(false);
            collider.gameObject.SetActive(false);
            currentCharacter.gameObject.transform.position = joinPosition;

            source.PlayOneShot(joinSound);

        } else {
            // Character cannot be rejoined
        }
    }

    bool IsHalfCharacter(ActiveCharacter character)
    {
        return character == ActiveCharacter.Half1 || character == ActiveCharacter.Half2;
    }

    bool IsQuarterCharacter(ActiveCharacter character)
    {
        return character == ActiveCharacter.Quarter1
            || character == ActiveCharacter.Quarter2
            || character == ActiveCharacter.Quarter3
            || character == ActiveCharacter.Quarter4;
    }
}
