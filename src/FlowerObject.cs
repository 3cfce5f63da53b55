/*
 * A flower switches its own object off when its player-collision method is called.
 */
using UnityEngine;

public class FlowerObject : MonoBehaviour
{
    public void OnCollideWithPlayer()
    {
        gameObject.SetActive(false);
    }
}
