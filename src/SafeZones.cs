/*
 * Keeps a static list of SafeZone components that add themselves on Start and remove themselves on
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SafeZones : MonoBehaviour {

    /// <summary>
    /// Because it is static, the list belongs to the type rather than to any scene object.
    /// </summary>
    public static List<SafeZone> _safeZonesInWorld = new List<SafeZone>();

    public static void RegisterSafeZone(SafeZone zone)
    {
        _safeZonesInWorld.Add(zone);
    }

    public static void DeregisterSafeZone(SafeZone zone)
    {
        // List.Remove does nothing if the zone is not in the list.
        _safeZonesInWorld.Remove(zone);
    }
}
