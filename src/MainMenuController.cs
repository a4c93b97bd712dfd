/*
 * Main menu buttons. Each plays the click sound and then, after a 0.5 second delay run through
 * AnimationHelper, either loads the intro scene or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    [SerializeField]
    private AudioClip buttonPressedSound;

    private AudioSource source;

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnNewGame()
    {
        source.PlayOneShot(buttonPressedSound);
        // The update callback is empty; only the finish callback does anything.
        AnimationHelper.Animate(Time.time, .5f, t => { }, () => { SceneManager.LoadScene("Intro"); });
    }

    public void OnQuit()
    {
        source.PlayOneShot(buttonPressedSound);
        AnimationHelper.Animate(Time.time, .5f, t => { }, () => { Application.Quit(); });
    }
}
