/*
 * Spins the given transform around its local Y axis at speed degrees per second, independent of
 * frame rate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class PlanetRotate : MonoBehaviour
{
    public Transform ownTransform;

    public float speed;
    
    private void Update()
    {
        ownTransform.Rotate(new Vector3(0f, 1f, 0f) * speed * Time.deltaTime);
    }
}
