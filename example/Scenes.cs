/*
 * Builds each scene's objects when Host calls its builder: Register gives Host one builder per
 * scene name, and each builder first makes the AnimationHelper and EventSystem objects, then its
 * own. Level1 makes seven character pieces, doors, buttons and trigger boxes through the Make,
 * Box, Door, Piece and Label helpers, then fills their fields by name through Set, which reaches
 * private fields by reflection. Objects join Host's list in the order they are made, and Start and
 * Update later run in that order.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built as the editor's scene files hold them: objects, components, and
/// serialized fields set as the Inspector would.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // A second call to Register only overwrites these same three entries, so the tests can
        // call it before every load.
        Host.RegisterScene("MainMenu", () => Menu<MainMenuController>("MainMenu"));
        Host.RegisterScene("Intro", () => Menu<IntroController>("Intro"));
        Host.RegisterScene("Level1", Level1);
    }

    static void Menu<T>(string name) where T : MonoBehaviour, new()
    {
        Common();
        var menu = Make(name, 0, 0, 0);
        // Added before the script so the AudioSource is already on the object when AddComponent
        // sends the script Awake; the clip field, set afterwards, is in place only by Start.
        menu.AddComponent<AudioSource>();
        Set(menu.AddComponent<T>(), "buttonPressedSound", Clip("click"));
    }

    static void Level1()
    {
        Common();
        // Sizes pair with names by index: the full piece is 2 units, the halves 1.4 and the
        // quarters 1, and only index 0 starts active.
        var sizes = new[] { 2f, 1.4f, 1.4f, 1f, 1f, 1f, 1f };
        var names = new[] { "Full", "Half1", "Half2", "Quarter1", "Quarter2", "Quarter3", "Quarter4" };
        var pieces = names.Select((name, i) => Piece(name, sizes[i], i == 0)).ToArray();

        // A range on an array makes a new array: pieces[1..3] is Half1 and Half2, and pieces[3..]
        // is the four quarters. The start marker sits at the origin.
        Set(Make("GameManager", 0, 0, 0).AddComponent<AudioSource>().gameObject.AddComponent<GameManager>(), "playerCharacterController", pieces[0].characterController,
            "playerMovementRotation", new Vector3(0, 180, 0), "fullCharacter", pieces[0],
            "halfCharacters", pieces[1..3], "quarterCharacters", pieces[3..],
            "startingPositionMarker", Make("Start", 0, 0, 0),
            "splitSound", Clip("split"), "joinSound", Clip("join"), "switchSound", Clip("switch"));

        // The two labels are children placed at the panel's own position, so they move with it.
        var panel = Make("InstructionPanel", 0, 5, 0);
        var instructions = panel.AddComponent<GameInstructionController>();
        instructions.instructionTextObject = Label("InstructionText", "", panel);
        instructions.buttonTextObject = Label("ButtonText", "Space: continue", panel);
        Set(instructions, "offPositionOffset", new Vector3(0, -10, 0), "animationTime", 0.5f);
        // Switched off after its script is added, so that script has already had Awake but gets no
        // Start or Update until the panel is activated.
        panel.SetActive(false);

        // A trigger 6 wide, 2 high and 1 deep at z = 4, so it spans z 3.5 to 4.5 across x −3 to 3.
        Set(Box("Hint", 0, 1, 4, 6, 2, 1, true).AddComponent<InstructionTriggerController>(), "instructions", instructions,
            "instructionText", "W A S D move. T splits, Y switches, walk into your twin to join.", "buttonTextOverride", "");

        // This button is a solid box, not a trigger, so a piece is stopped by it rather than
        // passing through.
        Set(Box("Button", -5, 0.5f, 8, 1, 1, 1, false).AddComponent<AudioSource>().gameObject.AddComponent<ButtonController>(),
            "doorToOpen", Door("Door1", 12), "pressTime", 0.5f, "pressOffset", new Vector3(0, -0.4f, 0));

        Set(Box("ToggleButton", 5, 0.5f, 18, 2, 1, 2, true).AddComponent<AudioSource>().gameObject.AddComponent<ToggleButtonController>(),
            "doorToOpen", Door("Door2", 20), "pressTime", 0.5f, "pressOffset", new Vector3(0, -0.4f, 0));
        Set(Box("DoorStop", 0, 1, 23, 6, 2, 1, true).AddComponent<DoorStopTriggerController>(), "doorToClose", Door("Door3", 26));

        // Has no collider, so moving pieces never touch it.
        Make("QuestionMark", 3, 2, 28).AddComponent<QuestionMarkController>();
        Set(Box("GameOver", 0, 1, 31, 6, 2, 1, true).AddComponent<InstructionTriggerController>(), "instructions", instructions,
            "instructionText", "You made it through!", "buttonTextOverride", "Space: main menu", "isGameOver", true);

        Make("GameplayManager", 0, 0, 0).AddComponent<GameplayManager>();
    }

    /// <summary>
    /// Every scene has the AnimationHelper and the EventSystem that delivers button clicks.
    /// </summary>
    static void Common()
    {
        Make("AnimationHelper", 0, 0, 0).AddComponent<AnimationHelper>();
        Make("EventSystem", 0, 0, 0).AddComponent<EventSystem>();
    }

    /// <summary>
    /// Only the full piece starts in the world, away from the start marker, with its camera and
    /// listener on.
    /// </summary>
    static GameCharacterController Piece(string name, float size, bool full)
    {
        // Every piece starts at x = 10, z = 10 with its box centred at half its size, so its
        // bottom is on y = 0; the full piece of size 2 sits at y = 1.
        var piece = Box(name, 10, size / 2, 10, size, size, size, false, true);
        var character = piece.AddComponent<GameCharacterController>();
        character.characterController = piece.GetComponent<CharacterController>();
        character.characterCamera = piece.AddComponent<Camera>();
        character.audioListener = piece.AddComponent<AudioListener>();
        // The body is a child, so moving the piece moves the body with it.
        character.character = Make(name + "Body", 10, size / 2, 10, piece);
        // The chained assignment turns camera and listener on together, and only for the full
        // piece.
        character.characterCamera.enabled = character.audioListener.enabled = full;
        // Halves and quarters are switched off after their components are added, so their scripts
        // have had Awake but wait for activation to Start.
        piece.SetActive(full);
        return character;
    }

    static DoorController Door(string name, float z)
    {
        // A solid box 8 wide and 0.5 deep, centred at y = 1.5 so it spans y 0 to 3.
        var door = Box(name, 0, 1.5f, z, 8, 3, 0.5f, false).AddComponent<AudioSource>().gameObject.AddComponent<DoorController>();
        Set(door, "openTime", 1f, "openHeight", 3f);
        return door;
    }

    /// <summary>
    /// An object with a box collider of the given size.
    /// </summary>
    static GameObject Box(string name, float x, float y, float z, float w, float h, float d, bool trigger, bool character = false)
    {
        var box = Make(name, x, y, z);
        // CharacterController derives from Collider, so the size and trigger settings below apply
        // to either kind.
        var collider = character ? box.AddComponent<CharacterController>() : box.AddComponent<Collider>();
        collider.size = new Vector3(w, h, d);
        collider.isTrigger = trigger;
        return box;
    }

    static Text Label(string name, string text, GameObject parent)
    {
        var at = parent.transform.position;
        // Make sets the world position after parenting, so the label's local offset from the panel
        // is zero.
        var label = Make(name, at.x, at.y, at.z, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
    {
        var o = new GameObject(name);
        // SetParent keeps the world position, and the assignment below converts the given world
        // position to one relative to the parent; a null parent leaves the object at the root.
        o.transform.SetParent(parent?.transform);
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    /// <summary>
    /// Only the name is set; the console's sound lines show this name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Sets serialized fields, private ones included, from name and value pairs.
    /// </summary>
    static void Set(object target, params object[] fields)
    {
        // Takes name and value pairs in turn. GetField gives null for a name that matches no
        // field, and SetValue then throws NullReferenceException; each value must also be
        // assignable to its field's type.
        for (int i = 0; i < fields.Length; i += 2) {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(target, fields[i + 1]);
        }
    }
}
