using UnityEngine;

/// <summary>
/// Marker component; a trigger with it counts as a safe area.
/// </summary>
public class SafeZone : MonoBehaviour
{
}
