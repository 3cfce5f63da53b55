/*
 * Holds one Vector3, itemScale, and has no behaviour.
 */
using UnityEngine;

public class ItemCreator : MonoBehaviour
{
    public Vector3 itemScale;
}
