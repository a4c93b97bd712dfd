using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Delivers UI button clicks in its Update, as the player's event system does: each click calls the
/// named public method on the active objects of the scene that have it.
/// </summary>
public class EventSystem : MonoBehaviour
{
    public static readonly Queue<string> clicks = new Queue<string>();

    void Update()
    {
        while (clicks.Count > 0) {
            var method = clicks.Dequeue();
            var targets = Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<MonoBehaviour>()).Where(s => s != null)
                .Select(s => (script: s, found: s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes)))
                .Where(t => t.found != null).ToList();
            if (targets.Count == 0) {
                Console.WriteLine("no button calls " + method + " here");
            }
            foreach (var (script, found) in targets) {
                found.Invoke(script, null);
            }
        }
    }
}
