/*
 * Marker attribute for inspector fields such as GameManager.playerVelocity.
 */
using UnityEngine;

public class InspectorReadOnly : PropertyAttribute
{
}
