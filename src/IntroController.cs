/*
 * Intro screen: the begin button plays a click sound, then loads the first level scene half a
 * second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroController : MonoBehaviour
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

    public void OnBegin()
    {
        source.PlayOneShot(buttonPressedSound);
        // Animate with an empty update callback serves only as a 0.5 second delay before the scene
        // loads.
        AnimationHelper.Animate(Time.time, .5f, t => { }, () => { SceneManager.LoadScene("Level1"); });
    }
}
