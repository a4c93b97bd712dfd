/*
 * Trigger volume that fills in and shows the instruction panel when entered. When the panel is
 * dismissed, it loads the main menu if it is marked as game over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InstructionTriggerController : MonoBehaviour
{
    [SerializeField]
    private GameInstructionController instructions;

    [SerializeField]
    [TextArea]
    private string instructionText;

    [SerializeField]
    [TextArea]
    private string buttonTextOverride;

    [SerializeField]
    private bool isGameOver;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // The text is set before Show, so the panel slides in already filled.
        instructions.instructionTextObject.text = instructionText;
        instructions.Show(this);

        // An empty override keeps the panel's own button text; OnHideComplete restores the
        // original text after hiding.
        if (buttonTextOverride.Length > 0) {
            instructions.buttonTextObject.text = buttonTextOverride;
        }
    }

    public void OnSpacebarPressed()
    {
        if (isGameOver) {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
