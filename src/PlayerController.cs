/*
 * Controls the player. Touch input on iOS and Android, or mouse input in the macOS editor, turns
 * the background around Z to move left or right. A quick second press in the same direction counts
 * as a dash. The class also handles shield, game-over and revive behaviour. Awake subscribes to
 * earth radius, pause, one-more and game-over events and looks up characterInfo for the current
 * character. MoveUpdate reads input; it starts on every enable after the first and again on
 * OnOneMore, and stops on disable or game over. Dash state is shared with GameManager by switching
 * meteorSpeed between 1.0 and DASH_METEOR_SPEED, and controlOffset is shared with the animation
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Meteor speed while dashing. Other code compares against it with ==, so it must be the exact
    /// value written.
    /// </summary>
    private const float DASH_METEOR_SPEED = 0.8f;

    [SerializeField]
    private bool isShieldOn = false;

    /// <summary>
    /// The setter raises onSetShield on every assignment, even an unchanged one. onSetShield starts
    /// null, so at least one subscriber must exist before this is set or the call throws a
    /// NullReferenceException.
    /// </summary>
    public bool IsShieldOn
    {
        set
        {
            isShieldOn = value;
            onSetShield(value);
        }

        get { return isShieldOn; }
    }

    [HideInInspector]
    public BoxCollider boxCollider;
    public Rigidbody playerRigidbody;

    //Data
    public CharacterInfo characterInfo;

    public Vector3 oldScale;

    //GameObject
    public GameObject plusScoreText;


    //Managers
    public GameManager gameMgr;
    public AudioManager audioMgr;
    public UIManager uiMgr;
    public ItemCreator itemCreator;
    public EarthObject earthObject;
    public StoneLauncher stoneLauncher;

    //Components
    public Transform backgroundTransform;
    public MissileLauncher missileLauncher;

    /// <summary>
    /// -1 means moving left, 1 means right and 0 means idle. The animation controller advances
    /// frames only while this is nonzero.
    /// </summary>
    public int controlOffset = 0;

    public int getCoin = 0;

    public bool dash = false;

    public bool rightButtonDown = false;
    public bool leftButtonDown = false;


    private Coroutine moveUpdate;
    private PlayerTrigger playerTrigger;
    private PlayerAnimaionController animationController;
    private PlayerGhostEffect ghostEffect;
    private SpriteRenderer spriteRenderer;
    private Transform playerTransform;

    private float speed = 60f;

    /// <summary>
    /// Now holds the Time.fixedTime of the latest press in that direction. Old is that value copied
    /// on release. MoveRight and MoveLeft compare the two to detect a dash.
    /// </summary>
    private float rightButtonNow = 0;
    private float rightButtonOld = 0;

    private float leftButtonNow = 0;
    private float leftButtonOld = 0;

    private void Awake()
    {
        audioMgr = AudioManager.Instance;
        
        missileLauncher.Init();

        
        ghostEffect = GetComponent<PlayerGhostEffect>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        // Added at runtime. Its size is set later by PlayerAnimaionController.Start and by
        // OnRadiusChange.
        boxCollider = gameObject.AddComponent<BoxCollider>();

        playerTrigger = GetComponentInChildren<PlayerTrigger>();
        animationController = GetComponent<PlayerAnimaionController>();
        playerTransform = GetComponent<Transform>();

        earthObject.onRadiusChange += OnRadiusChange;
        uiMgr.onPause += OnPause;
        uiMgr.onOneMore += OnOneMore;
        gameMgr.onGameOver += OnGameOver;

        characterInfo = Util.GetCharacterInfo((int)DataManager.Instance.CurCharacterID);

        audioMgr.AddEffect("Die", "Die");
    }

    private void OnEnable()
    {
        // The first enable applies the character setup, marks isFirst and immediately deactivates
        // the object, so movement starts only from a later enable.
        if (!isFirst)
        {
            if (characterInfo.Type == "DOUBLE COIN")
            {
                getCoin = 2;
            }            
            else if (characterInfo.Type == "THROW STONE")
            {
                stoneLauncher.gameObject.SetActive(true);
            }
            
            getCoin = 1;
            isFirst = true;

            gameObject.SetActive(false);

            return;
        }
        
        if (characterInfo.Type == "DOUBLE COIN")
        {
            getCoin = 2;
        }
        else if(characterInfo.Type == "SHIELD")
        {
            // Goes through the property so onSetShield reaches the trigger and animation
            // controller.
            IsShieldOn = true;
        }
        else if (characterInfo.Type == "THROW STONE")
        {
            stoneLauncher.gameObject.SetActive(true);
        }
        StartCoroutine(nameof(MoveUpdate));
    }

    private void OnDisable()
    {
        StopCoroutine(nameof(MoveUpdate));
    }

    IEnumerator MoveUpdate()
    {
        // Input is ignored for the first 1.5 seconds after the loop starts.
        yield return new WaitForSeconds(1.5f);

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            while (true)
            {
                // Touches are ignored while Util.userTimeScale is below 1.
                if (Util.userTimeScale >= 1.0f && Input.touchCount > 0)
                {
                    // Only the last touch in the list is read. Its x position is split at half the
                    // screen width: on a 1080-wide screen, x ≥ 540 is right and anything less is
                    // left.
                    var curTouch = Input.GetTouch(Input.touchCount - 1);

                    // A Began frame only records the press time. Movement happens on Stationary
                    // and Moved frames.
                    if (curTouch.phase == TouchPhase.Began)
                    {
                        if (curTouch.position.x >= Screen.width * 0.5f)
                        {
                            rightButtonNow = Time.fixedTime;
                        }
                        else if (curTouch.position.x < Screen.width * 0.5f)
                        {
                            leftButtonNow = Time.fixedTime;
                        }
                    }
                    else if (curTouch.phase == TouchPhase.Began || curTouch.phase == TouchPhase.Stationary || curTouch.phase == TouchPhase.Moved)
                    {
                        if (curTouch.position.x >= Screen.width * 0.5f)
                        {                        
                            animationController.Play = true;
                            spriteRenderer.flipX = false;

                            leftButtonDown = false;
                            rightButtonDown = true;

                            MoveRight();
                            
                        }
                        else if (curTouch.position.x < Screen.width * 0.5f)
                        {                        
                            animationController.Play = true;
                            spriteRenderer.flipX = true;

                            rightButtonDown = false;
                            leftButtonDown = true;

                            MoveLeft();
                            
                        }
                    }
                    else if (curTouch.phase == TouchPhase.Ended || curTouch.phase == TouchPhase.Canceled)
                    {
                        // On release, if the other side is not held, the player stops: meteor
                        // speed returns from dash, dash and animation stop, and controlOffset
                        // becomes 0. Otherwise controlOffset points to the side still held. Old =
                        // Now stores this press time for the next dash check.
                        if (curTouch.position.x >= Screen.width * 0.5f)
                        {
                            if (!leftButtonDown)
                            {
                                if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
                                {
                                    gameMgr.meteorSpeed = 1.0f;
                                }

                                dash = false;
                                animationController.Play = false;
                                controlOffset = 0;
                            }
                            else
                            {
                                controlOffset = -1;
                            }

                            rightButtonDown = false;
                            rightButtonOld = rightButtonNow;
                        }
                        else if (curTouch.position.x < Screen.width * 0.5f)
                        {                        
                            if(!rightButtonDown)
                            {
                                if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
                                {
                                    gameMgr.meteorSpeed = 1.0f;
                                }

                                dash = false;
                                animationController.Play = false;
                                controlOffset = 0;
                            }

                            else
                            {
                                controlOffset = 1;
                            }


                            leftButtonDown = false;
                            leftButtonOld = leftButtonNow;
                        }
                    } 
                }

                yield return null;
            }
        }        
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            while (true)
            {
                // Mouse button 0 acts as the left side and button 1 as the right side.
                if (Util.userTimeScale >= 1.0f)
                {
                    //L
                    if (Input.GetMouseButtonDown(0))
                    {
                        animationController.Play = true;
                        spriteRenderer.flipX = true;

                        rightButtonDown = false;
                        leftButtonDown = true;

                        leftButtonNow = Time.fixedTime;


                    }
                    if (Input.GetMouseButton(0))
                    {
                        if (leftButtonDown)
                        {
                            MoveLeft();
                        }

                    }
                    else if (Input.GetMouseButtonUp(0))
                    {
                        if(!rightButtonDown)
                        {
                            if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
                            {
                                gameMgr.meteorSpeed = 1.0f;
                            }

                            dash = false;
                            animationController.Play = false;
                        }


                        leftButtonDown = false;
                        leftButtonOld = leftButtonNow;
                    }

                    //R
                    if (Input.GetMouseButtonDown(1))
                    {                        
                        animationController.Play = true;
                        spriteRenderer.flipX = false;

                        leftButtonDown = false;
                        rightButtonDown = true;

                        rightButtonNow = Time.fixedTime;
                    }

                    if (Input.GetMouseButton(1))
                    {
                        if (rightButtonDown)
                        {
                            MoveRight();
                        }
                    }
                    else if (Input.GetMouseButtonUp(1))
                    {
                        if(!leftButtonDown)
                        {
                            if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
                            {
                                gameMgr.meteorSpeed = 1.0f;
                            }

                            dash = false;
                            animationController.Play = false;
                        }

                        rightButtonDown = false;
                        rightButtonOld = rightButtonNow;
                    }                                       
                }

                yield return null;
            }
        }      
    }

    void MoveRight()
    {
        // The branch is chosen by the gap between this press and the previous one. For example, a
        // previous press at 3.00 and this press at 3.15 gives 0.15, which is under 0.2. Because
        // Old is nonzero, this takes the dash branch. A gap of 0.5, or a first press with Old
        // still 0, takes a normal branch.
        if (rightButtonNow - rightButtonOld >= 0.2f)
        {
            if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
            {
                gameMgr.meteorSpeed = 1.0f;
            }

            controlOffset = 1;
            spriteRenderer.flipX = false;
            animationController.frameRate = 0.2f;
            dash = false;
            // Normal speed in degrees per second is 60 × characterInfo.Speed × userTimeScale. With
            // Speed 1 and scale 1 that is 60°/s, and a dash's 1.8 factor gives 108°/s.
            backgroundTransform.eulerAngles += new Vector3(0, 0, 1) * speed * characterInfo.Speed * Time.deltaTime * Util.userTimeScale;
        }
        else if(rightButtonOld != 0)
        {
            // Meteor speed is lowered only from 1.0 or above, and the other branches restore it
            // only when it equals exactly DASH_METEOR_SPEED. Speeds set below 1 elsewhere are left
            // alone.
            if (gameMgr.meteorSpeed >= 1.0f)
            {
                gameMgr.meteorSpeed = DASH_METEOR_SPEED;
            }

            controlOffset = 1;
            spriteRenderer.flipX = false;
            animationController.frameRate = 0.05f;
            backgroundTransform.eulerAngles += new Vector3(0, 0, 1) * speed * characterInfo.Speed * Time.deltaTime * 1.8f * Util.userTimeScale;
            dash = true;
        }
        else
        {
            if(gameMgr.meteorSpeed == DASH_METEOR_SPEED)
            {
                gameMgr.meteorSpeed = 1.0f;
            }

            controlOffset = 1;
            spriteRenderer.flipX = false;
            animationController.frameRate = 0.2f;
            dash = false;
            backgroundTransform.eulerAngles += new Vector3(0, 0, 1) * speed * characterInfo.Speed * Time.deltaTime * Util.userTimeScale;
        }
    }

    void MoveLeft()
    {
        if (leftButtonNow - leftButtonOld >= 0.2f)
        {
            if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
            {
                gameMgr.meteorSpeed = 1.0f;
            }

            controlOffset = -1;
            spriteRenderer.flipX = true;
            animationController.frameRate = 0.2f;
            dash = false;
            // Mirrors MoveRight with negative Z rotation and flipX set.
            backgroundTransform.eulerAngles += new Vector3(0, 0, -1) * speed * characterInfo.Speed * Time.deltaTime * Util.userTimeScale;
        }
        else if (leftButtonOld != 0)
        {
            animationController.frameRate = 0.05f;

            if (gameMgr.meteorSpeed >= 1.0f)
            {
                gameMgr.meteorSpeed = DASH_METEOR_SPEED;
            }

            controlOffset = -1;
            spriteRenderer.flipX = true;
            backgroundTransform.eulerAngles += new Vector3(0, 0, -1) * speed * characterInfo.Speed * Time.deltaTime * 1.8f * Util.userTimeScale;
            dash = true;

        }      
        else
        {
            if (gameMgr.meteorSpeed == DASH_METEOR_SPEED)
            {
                gameMgr.meteorSpeed = 1.0f;
            }

            controlOffset = -1;
            spriteRenderer.flipX = true;
            animationController.frameRate = 0.2f;
            dash = false;
            backgroundTransform.eulerAngles += new Vector3(0, 0, -1) * speed * characterInfo.Speed * Time.deltaTime * Util.userTimeScale;
        }
    }

    [HideInInspector]
    public System.Action<bool> onSetShield = null;

    public void OnRadiusChange(float _radius)
    {
        // Keeps the collider's x and y size and sets its depth to the earth sphere's diameter.
        boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y, earthObject.GetComponent<SphereCollider>().radius * 2);
    }
    
    private void OnGameOver()
    {
        //Audio
        audioMgr.PlayEffect("Die");

        // Stops input, removes the player from collisions and physics, and pushes it 10 units back
        // on Z before the spin-out animation.
        StopCoroutine(nameof(MoveUpdate));

        boxCollider.enabled = false;

        playerTransform.position += new Vector3(0, 0, -10.0f);
        playerRigidbody.useGravity = false;
        playerRigidbody.isKinematic = true;

        ghostEffect.EffectOff();

        StartCoroutine(nameof(GameOverAnimationUpdate));
    }

    IEnumerator GameOverAnimationUpdate()
    {
        yield return new WaitForSeconds(0.1f);

        // The player grows toward 10× scale at 2% per frame. speed starts at 1 and gains 0.1 each
        // frame, so the loop ends after about 141 frames, when speed exceeds 15. The scale is then
        // reset to oldScale.
        Vector3 destScale = playerTransform.localScale * 10;

        float speed = 1.0f;
        float rotSpeed = 300.0f;

        oldScale = playerTransform.localScale;
        itemCreator.itemScale = oldScale;

        while (true)
        {
            // itemScale is held at the pre-animation scale every frame, so the growth never
            // reaches items.
            itemCreator.itemScale = oldScale;

            playerTransform.localScale = Vector3.Lerp(playerTransform.localScale, destScale, 0.02f);

            playerTransform.localPosition += new Vector3(1, -0.5f, -10.0f) * speed * Time.deltaTime;
            playerTransform.localEulerAngles += new Vector3(0, 0, 1) * rotSpeed * Time.deltaTime;

            speed += 0.1f;
            rotSpeed -= 1;

            if (speed > 15.0f)
            {
                break;
            }

            yield return null;
        }

        playerTransform.localScale = oldScale;
    }

    public void OnPause()
    {
        dash = false;
        // Syncs itemScale to the player's current scale when the game pauses.
        itemCreator.itemScale = playerTransform.localScale;
    }

    /// <summary>
    /// Revives the player: physics back on, the trigger's sphere collider off for now, scale
    /// restored, ghost effect on and input restarted.
    /// </summary>
    public void OnOneMore()
    {              
        playerRigidbody.useGravity = true;
        playerRigidbody.isKinematic = false;

        playerTrigger.GetComponent<SphereCollider>().enabled = false;

        playerTransform.localScale = oldScale;
        itemCreator.itemScale = playerTransform.localScale;

        animationController.Play = false;
       
        dash = false;

        ghostEffect.EffectOn();
        StartCoroutine(nameof(MoveUpdate));
        StartCoroutine(nameof(OnOneMoreDirection));
    }


    bool isFirst = false;

    IEnumerator OnOneMoreDirection()
    {   
        // The box collider comes back at once. The trigger sphere returns after one second, and
        // the player is then placed at four times the earth radius above its local origin with
        // zero rotation.
        boxCollider.enabled = true;

        yield return new WaitForSeconds(1.0f);

        playerTrigger.GetComponent<SphereCollider>().enabled = true;

        playerTransform.localPosition = new Vector3(0, earthObject.GetComponent<SphereCollider>().radius * 4, 0);
        playerTransform.localEulerAngles = new Vector3(0, 0, 0);
        playerTransform.eulerAngles = new Vector3(0, 0, 0);
    }

    public void OnTriggerEnter(Collider _trig)
    {
        //Flower
        if (_trig.gameObject.CompareTag("Flower"))
        {
            // Touching a Flower-tagged trigger shows the score text and notifies the flower.
            plusScoreText.gameObject.SetActive(true);
            _trig.GetComponent<FlowerObject>().OnCollideWithPlayer();
        }
    }
}
