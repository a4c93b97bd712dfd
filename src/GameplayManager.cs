using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayManager : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnToMainMenu()
    {
        // Loaded by name, so the scene must be in the build's scene list.
        SceneManager.LoadScene("MainMenu");
    }
}
