/*
 * Holds a factor, 1 by default, and a callback taking a float.
 */
using UnityEngine;

public class EarthObject : MonoBehaviour
{
    public float factor = 1f;

    public System.Action<float> onRadiusChange;
}
