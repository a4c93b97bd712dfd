using UnityEngine;

public class DoorStopTriggerController : MonoBehaviour
{
    [SerializeField]
    private DoorController doorToClose;

    private bool triggered;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Adds itself as an already activated entry the first time any collider enters; later entries
    /// do nothing.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!triggered) {
            doorToClose.SetActivationState(gameObject, true);
            triggered = true;
        }
    }
}
