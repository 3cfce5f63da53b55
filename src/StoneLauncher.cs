/*
 * While enabled, every throwInterval seconds (1 by default) it copies the prStone prefab at the
 * launcher's position, switches the copy on and sends it straight away from the earth's centre.
 * Awake needs an active EarthObject in the scene.
 */
using System.Collections;
using UnityEngine;

public class StoneLauncher : MonoBehaviour
{
    [SerializeField]
    private BulletObject prStone;
    [SerializeField]
    private float throwInterval = 1.0f;

    private Transform earthTransform;

    private void Awake()
    {
        earthTransform = FindObjectOfType<EarthObject>().GetComponent<Transform>();
    }

    private void OnEnable()
    {
        StartCoroutine(nameof(ThrowUpdate));
    }

    IEnumerator ThrowUpdate()
    {
        var waitSec = new WaitForSeconds(throwInterval);

        while (true)
        {
            yield return waitSec;

            var moveDir = transform.position - earthTransform.position;
            // Normalising lets the stone's own speed set its pace, and at the earth's centre the
            // direction is zero, so the stone stays put.
            moveDir.Normalize();

            var stone = Instantiate(prStone);
            stone.GetComponent<Transform>().position = transform.position;
            stone.gameObject.SetActive(true);

            stone.Init(moveDir);
        }
    }
}
