/*
 * Deactivate removes a meteor by switching its object off.
 */
using UnityEngine;

public class MeteorObject : MonoBehaviour
{
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
