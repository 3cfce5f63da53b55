/*
 * Init switches the launcher's object off, and the launcher has no other behaviour.
 */
using UnityEngine;

public class MissileLauncher : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(false);
    }
}
