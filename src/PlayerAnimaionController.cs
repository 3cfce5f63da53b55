/*
 * Loads the current character's two normal sprites and two shield sprites from Resources, and
 * cycles them on the player's SpriteRenderer. Frames advance only while Play is true and the
 * PlayerController's controlOffset is nonzero. Normally AniUpdate advances the frames. When
 * PlayerController raises onSetShield(true), a one-second delay swaps AniUpdate for ShieldUpdate
 * plus ShieldBlinkUpdate, which alternates between the shield and normal sets. onSetShield(false)
 * stops all of these and restarts AniUpdate. Every coroutine shares the nowAni index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimaionController : MonoBehaviour
{
    /// <summary>
    /// Seconds per frame. PlayerController sets this to 0.05 while dashing and to 0.2 otherwise.
    /// </summary>
    public float frameRate = 0.2f;
    public SpriteRenderer playerSpriteRenderer;

    private PlayerController playerController;

    private bool play;
    public bool Play
    {
        set
        {
            if (play != value)
            {
                play = value;
            }
        }
        get { return play; }
    }

    [SerializeField]
    private List<Sprite> spriteList;
    [SerializeField]
    private List<Sprite> shieldSpriteList;

    private void Awake()
    {
        // Path is Sprite/Character/ followed by the character ID and _0, the same sprite that
        // becomes the first list entry.
        playerSpriteRenderer.sprite = Resources.Load<Sprite>("Sprite/Character/" + DataManager.Instance.CurCharacterID.ToString()  +"_0");

        spriteList = new List<Sprite>();
        // Both lists get exactly two frames, _0 and _1. nowAni indexes both lists, so they must
        // stay the same length.
        for(int i=0;i<2;++i)
        {
            spriteList.Add(Resources.Load<Sprite>("Sprite/Character/" + DataManager.Instance.CurCharacterID.ToString()+"_" + i));
        }

        shieldSpriteList = new List<Sprite>();
        for (int i = 0; i < 2; ++i)
        {
            shieldSpriteList.Add(Resources.Load<Sprite>("Sprite/Character/Shield/" + DataManager.Instance.CurCharacterID.ToString() + "_" +  i));
        }

        playerController = GetComponent<PlayerController>();
        playerController.onSetShield += OnSetShield;
    }

    private void Start()
    {
        // Sizes the player's collider to 95% of the sprite bounds, with depth 5 × 0.95. For
        // example, a 1×2 sprite gives 0.95×1.9×4.75. This runs in Start, after the sprite set in
        // Awake and the collider added in PlayerController's Awake.
        playerController.boxCollider.size = new Vector3(playerSpriteRenderer.sprite.bounds.size.x, playerSpriteRenderer.sprite.bounds.size.y, 5.0f);
        playerController.boxCollider.size *= 0.95f;
    }

    private void OnEnable()
    {
        StartCoroutine(nameof(AniUpdate));
    }

    private void OnDisable()
    {
        StopCoroutine("AniUpdate");
    }

    private bool isShieldOn;

    public void OnSetShield(bool _isOnShield)
    {
        if (_isOnShield)
        {
            StartCoroutine(nameof(ShieldOnWithDelay));
        }
        else
        {
            isShieldOn = false;
            // Shows the normal sprite at the current index. Stopping ShieldOnWithDelay keeps a
            // pending shield-on from taking effect after the shield is turned off.
            playerSpriteRenderer.sprite = spriteList[nowAni];
            StopCoroutine(nameof(ShieldUpdate));
            StopCoroutine(nameof(ShieldBlinkUpdate));
            StopCoroutine(nameof(ShieldOnWithDelay));
            // Stopping before starting keeps only one AniUpdate running.
            StopCoroutine(nameof(AniUpdate));
            StartCoroutine(nameof(AniUpdate));
        }
    }

    IEnumerator ShieldOnWithDelay()
    {
        yield return new WaitForSeconds(1.0f);

        isShieldOn = true;
        StopCoroutine(nameof(AniUpdate));
        StartCoroutine(nameof(ShieldUpdate));
        StartCoroutine(nameof(ShieldBlinkUpdate));
    }


    int nowAni;

    IEnumerator ShieldUpdate()
    {
        var time = 0f;

        while(true)
        { 
            time += Time.deltaTime;

            if(play)
            {
                // time keeps growing while idle. The first frame after movement resumes therefore
                // advances at once if more than frameRate has passed.
                if(playerController.controlOffset != 0)
                {
                    if (time > frameRate)
                    {
                        nowAni++;

                        if (nowAni >= shieldSpriteList.Count)
                        {
                            nowAni = 0;
                        }

                        // Draws from whichever set the blink coroutine currently shows, so frame
                        // advance and blinking stay in step.
                        if(isShieldSprite)
                        {
                            playerSpriteRenderer.sprite = shieldSpriteList[nowAni];
                        }
                        else
                        {
                            playerSpriteRenderer.sprite = spriteList[nowAni];
                        }

                        time = 0f;
                    }
                }
            }

            yield return null;
        }
    }

    private bool isShieldSprite;

    IEnumerator ShieldBlinkUpdate()
    {
        var waitSec = new WaitForSeconds(0.5f);

        // The shield sprite is shown first, then the set flips every 0.5 seconds.
        playerSpriteRenderer.sprite = shieldSpriteList[nowAni];

        while (true)
        {
            yield return waitSec;

            if (isShieldSprite)
            {
                isShieldSprite = false;
                playerSpriteRenderer.sprite = spriteList[nowAni];
            }
            else
            {
                isShieldSprite = true;
                playerSpriteRenderer.sprite = shieldSpriteList[nowAni];
            }
        } 
    }

    IEnumerator AniUpdate()
    {
        var time = 0f;

        while(true)
        { 
            time += Time.deltaTime;

            if(play)
            {
                if(playerController.controlOffset != 0)
                {
                    if (time > frameRate)
                    {
                        nowAni++;

                        if (nowAni >= spriteList.Count)
                        {
                            nowAni = 0;
                        }

                        playerSpriteRenderer.sprite = spriteList[nowAni];
                        time = 0f;
                    }
                }
            }

            yield return null;
        }
    }
}
