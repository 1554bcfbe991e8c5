using UnityEngine;

/// <summary>
/// Marker component; a trigger with it counts as a safe area. It registers in SafeZones while it lives.
/// </summary>
public class SafeZone : MonoBehaviour
{
    void Start()
    {
        SafeZones.RegisterSafeZone(this);
    }

    void OnDestroy()
    {
        SafeZones.DeregisterSafeZone(this);
    }
}
