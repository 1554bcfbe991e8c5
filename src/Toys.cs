/*
 * Keeps a static registry of live Toy components, which GameManager reads for its win check.
 */
using System.Collections.Generic;
using UnityEngine;

public class Toys : MonoBehaviour
{
    
    public static List<Toy> toysInWorld = new List<Toy>();

    public static void RegisterToy(Toy toy)
    {
        toysInWorld.Add(toy);
    }

    public static void DeregisterToy(Toy toy)
    {
        toysInWorld.Remove(toy);
    }
}
