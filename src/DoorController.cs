/*
 * Door that rises by openHeight over openTime once every registered activator reports true.
 * Activators add and update themselves through SetActivationState.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorController : MonoBehaviour
{
    [SerializeField]
    private float openTime;

    [SerializeField]
    private float openHeight;

    private Vector3 originalPos;

    /// <summary>
    /// Keyed by activator object, so each activator has one entry, overwritten on every call.
    /// </summary>
    private Dictionary<GameObject, bool> activationMap = new Dictionary<GameObject, bool>(); 

	// Use this for initialization
	void Start()
    {
        originalPos = transform.position;
    }

    // Update is called once per frame
    void Update ()
    {
	}

    void OnTriggered()
    {
        GetComponent<AudioSource>().Play();

        // Always lerps from originalPos, so each trigger restarts the rise from the starting
        // height.
        AnimationHelper.Animate(Time.time, openTime, t => {
            Vector3 raisedPos = new Vector3(originalPos.x, originalPos.y + openHeight, originalPos.z);
            transform.position = Vector3.Lerp(originalPos, raisedPos, t);
        });
    }

    public void SetActivationState(GameObject activator, bool state)
    {
        activationMap[activator] = state;

        if (IsReady()) {
            OnTriggered();
        }
    }

    /// <summary>
    /// True when every entry is true, including when the map is empty. Each SetActivationState call
    /// that finds this true calls OnTriggered again.
    /// </summary>
    public bool IsReady()
    {
        foreach (var activation in activationMap) {
            if (!activation.Value) {
                return false;
            }
        }

        return true;
    }
}
