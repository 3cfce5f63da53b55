/*
 * A child trigger sphere that decides what a meteor hit does. With the shield on, the meteor is
 * deactivated, a shield sprite is shown and the shield is switched off. Otherwise the game ends
 * unless the GameManager is in safe mode. The sphere collider is created by whichever of Start or
 * OnSetShield runs first, guarded by init. Turning the shield on triples its radius, and turning
 * it off restores the saved value. Game-over and one-more events disable and re-enable the
 * collider.
 */
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
    [SerializeField]
    private Transform playerTransform;

    [SerializeField]
    private GameObject shieldSprite;

    [SerializeField]
    private ParticleSystem shieldEffect;

    public GameManager gameMgr;
    public UIManager uiMgr;

    private float oldRadius;

    private SphereCollider playerTrigger;
    private PlayerController playerController;

    private void Awake()
    {
        playerController = GetComponentInParent<PlayerController>();
        playerController.onSetShield += OnSetShield;
        gameMgr.onGameOver += OnGameOver;
        uiMgr.onOneMore += OnOneMore;
    }

    void Start()
    {   
        if (!init)
        {
            playerTrigger = gameObject.AddComponent<SphereCollider>();
            playerTrigger.isTrigger = true;        
            // The radius is 0.001 × the parent box's diagonal. For example, a 0.95×1.9×4.75 box
            // has a diagonal of about 5.2, giving a radius of about 0.0052.
            playerTrigger.radius = GetComponentInParent<BoxCollider>().size.magnitude * 0.001f;

            oldRadius = playerTrigger.radius;
        }

        //Big
        if(playerController.characterInfo.Type == "BIG")
        {
            // A BIG character's trigger object is shifted down 0.5 and scaled by 15, whichever
            // method created the collider.
            playerTrigger.GetComponent<Transform>().localPosition += new Vector3(0, -0.5f, 0);
            playerTrigger.GetComponent<Transform>().localScale *= 15;
        }

        init = true;
    }

    bool init;

    public void OnSetShield(bool _isShieldOn)
    {
        // OnEnable handlers run before Start, so a shield set from PlayerController's OnEnable can
        // arrive here first. This path creates the collider itself, and the SHIELD particle setup
        // happens only here.
        if(!init)
        {
            playerTrigger = gameObject.AddComponent<SphereCollider>();
            playerTrigger.isTrigger = true;
            playerTrigger.radius = GetComponentInParent<BoxCollider>().size.magnitude * 0.001f;

            oldRadius = playerTrigger.radius;

            if (playerController.characterInfo.Type == "SHIELD")
            {
                // For SHIELD characters the particle count is cut to a tenth and the effect loops.
                shieldEffect.maxParticles /= 10;
                shieldEffect.GetComponent<Transform>().localScale = playerTransform.localScale * 0.08f;
                shieldEffect.loop = true;
            }
            init = true;
        }
               

        if (_isShieldOn)
        {
            // The radius is saved before tripling so the off branch can restore it.
            oldRadius = playerTrigger.radius;
            playerTrigger.radius *= 3f;

            shieldEffect.gameObject.SetActive(true);

            //Shield
            if (playerController.characterInfo.Type == "SHIELD")
            {
                shieldEffect.GetComponent<Transform>().localScale = playerTransform.localScale * 0.08f;
            }

            shieldEffect.Play();
        }
        else
        {
            shieldEffect.Pause();
            shieldEffect.gameObject.SetActive(false);

            playerTrigger.radius = oldRadius;
        }

    }

    public void OnGameOver()
    {
        playerTrigger.enabled = false;
    }

    public void OnOneMore()
    {
        playerTrigger.enabled = true;
    }

    public void OnTriggerEnter(Collider _trig)
    {             
        if(_trig.gameObject.layer == LayerMask.NameToLayer("Meteor"))
        {         
            if(playerController.IsShieldOn)
            {                
                _trig.GetComponent<MeteorObject>().Deactivate();
                shieldSprite.gameObject.SetActive(true);
                // Setting false raises onSetShield(false), which restores the radius, hides the
                // effect and returns the animation to normal sprites.
                playerController.IsShieldOn = false;
            }                            
            else if (!gameMgr.isSafeMode && !playerController.IsShieldOn)
            {
                // Safe mode, set while the gun mode runs, keeps unshielded meteor hits from ending
                // the game.
                gameMgr.IsGameOver = true;
            }           
        }
    }
}
