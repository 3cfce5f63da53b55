/*
 * While on, leaves a trail of copies of the object. Every ghostInterval seconds (0.1 by default)
 * it creates a sprite-only copy with the object's position, rotation, scale, sprite and flip, and
 * destroys that copy after ghostLifeTime seconds (0.3), so about three copies exist at once. isOn
 * starts true, so enabling the object starts the trail. EffectOff keeps the trail stopped across
 * re-enables until EffectOn is called.
 */
using System.Collections;
using UnityEngine;

public class PlayerGhostEffect : MonoBehaviour
{
    [SerializeField]
    private float ghostInterval = 0.1f;
    [SerializeField]
    private float ghostLifeTime = 0.3f;

    private bool isOn = true;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        if (isOn)
        {
            StartCoroutine(nameof(GhostUpdate));
        }
    }

    public void EffectOn()
    {
        isOn = true;
        // Stopping first keeps one coroutine, not two, when EffectOn is called while the effect is
        // already on.
        StopCoroutine(nameof(GhostUpdate));
        StartCoroutine(nameof(GhostUpdate));
    }

    public void EffectOff()
    {
        isOn = false;
        StopCoroutine(nameof(GhostUpdate));
    }

    IEnumerator GhostUpdate()
    {
        var waitSec = new WaitForSeconds(ghostInterval);

        while (true)
        {
            yield return waitSec;

            var ghost = new GameObject("PlayerGhost");
            ghost.transform.position = transform.position;
            ghost.transform.eulerAngles = transform.eulerAngles;
            ghost.transform.localScale = transform.localScale;

            var ghostRenderer = ghost.AddComponent<SpriteRenderer>();
            ghostRenderer.sprite = spriteRenderer.sprite;
            ghostRenderer.flipX = spriteRenderer.flipX;

            Destroy(ghost, ghostLifeTime);
        }
    }
}
