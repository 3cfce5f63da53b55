/*
 * Runs a timed gun mode around the earth. On enable it parents the gun to the earth, puts the game
 * in safe mode, doubles the minimum meteor spawn radius and restarts a DOTween animation whose end
 * point is raised by the player's height. Once OnCompleteAnimation is called, the player is hidden
 * and a chain of coroutines begins. DirectionUpdate zooms the camera out and centres the earth,
 * then ControlUpdate spins the earth from the button flags while CreateBulletUpdate fires pooled
 * bullets. When the firing period ends, RestoreUpdate zooms back in, restores the earth, player
 * and manager settings, and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MachineGunController : MonoBehaviour
{
    [SerializeField]
    private BulletObject prBulletObject;

    [SerializeField]
    private UIManager uiMgr = null;

    private GameManager gameMgr;
    private PlayerController playerController;
    private EarthObject earthObject;

    private Transform earthTransform;
    private Transform gunTransform;

    /// <summary>
    /// Bullet pool. The queue holds inactive bullets and the list receives fired ones. In this
    /// class bullets only move from the queue to the list.
    /// </summary>
    public Queue<BulletObject> bulletQueue;
    public List<BulletObject> bulletList;

    /// <summary>
    /// Earth position and rotation saved in DirectionUpdate and restored in RestoreUpdate.
    /// </summary>
    private Vector3 oldEarthPosition;
    private Vector3 oldEarthEulerAngles;
    /// <summary>
    /// The tween's authored end value, captured once in Awake. Each OnEnable offsets from this
    /// original, so repeated enables do not stack the player-height offset.
    /// </summary>
    private Vector3 oldEndValueV3;
    
    private bool isRightButtonDown;
    private bool isLeftButtonDown;

    private void Awake()
    {
        bulletQueue = new Queue<BulletObject>();
        bulletList = new List<BulletObject>();

        gameMgr = FindObjectOfType<GameManager>();
        playerController = FindObjectOfType<PlayerController>();
        earthObject = FindObjectOfType<EarthObject>();
        earthTransform = earthObject.GetComponent<Transform>();
        gunTransform = GetComponent<Transform>();
        oldEndValueV3 = GetComponent<DG.Tweening.DOTweenAnimation>().endValueV3;

        // Creates one hundred inactive bullets up front. This is the most that can be fired before
        // the queue runs empty.
        for (int i = 0; i < 100; ++i)
        {
            var bullet = Instantiate(prBulletObject);
            bullet.gameObject.SetActive(false);

            bulletQueue.Enqueue(bullet);
        }
    }

    public void OnEnable()
    {
        gunTransform.SetParent(earthTransform);

        gameMgr.isSafeMode = true;
        // Doubled here and halved in RestoreUpdate. The two steps must stay paired, or the spawn
        // radius drifts each time the mode runs.
        gameMgr.minMeteorSpawnRadius *= 2;

        earthObject.factor = 0;

        gunTransform.localScale = playerController.GetComponent<Transform>().localScale;

        // For example, an authored end of (0,5,0) with the player at y = 2 becomes (0,7,0).
        GetComponent<DG.Tweening.DOTweenAnimation>().endValueV3 = oldEndValueV3 + new Vector3(0,playerController.GetComponent<Transform>().position.y,0);

        GetComponent<DG.Tweening.DOTweenAnimation>().DORestart();
        
    }

    public void OnRightButtonDown()
    {
        // Pressing one direction clears the other, so ControlUpdate never sees both flags set.
        isRightButtonDown = true;
        isLeftButtonDown = false;
    }

    public void OnRightButtonUp()
    {
        isRightButtonDown = false;
    }
    
    public void OnLeftButtonDown()
    {
        isLeftButtonDown = true;
        isRightButtonDown = false;
    }

    public void OnLeftButtonUp()
    {
        isLeftButtonDown = false;
    }

    public void OnDisable()
    {
        // Stopping mid-sequence skips RestoreUpdate, so the safe mode, spawn radius and earth
        // factor set in OnEnable are not put back.
        StopAllCoroutines();
    }

    public void OnCompleteAnimation()
    {
        playerController.gameObject.SetActive(false);
        gunTransform.eulerAngles = new Vector3(0, 0, 0);

        //State Change
        StartCoroutine(nameof(DirectionUpdate));
    }
    
    IEnumerator DirectionUpdate()
    {
        // Targets five times the current size. For example, size 10 targets 50. Each frame closes
        // 2% of the remaining gap, which never quite reaches the target, so the 0.2 tolerance
        // below is what ends the loop.
        var destOrthoSize = Camera.main.orthographicSize * 5;
        
        //Save Earth Info
        oldEarthPosition = earthTransform.position;
        oldEarthEulerAngles = earthTransform.localEulerAngles;
        
        while (true)
        {
            // The earth eases toward the origin at the same rate. Wherever it has reached when the
            // zoom loop exits is where it stays.
            earthTransform.position = Vector3.Lerp(earthTransform.position, 
                                                   new Vector3(0, 0, 0), 
                                                   0.02f);
            
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 
                                                    destOrthoSize,
                                                    0.02f);
                        
            if (Camera.main.orthographicSize + 0.2f > destOrthoSize)
            {
                break;
            }                     

            yield return null;
        }

        StartCoroutine(nameof(ControlUpdate));
        StartCoroutine(nameof(CreateBulletUpdate));
    }

    IEnumerator ControlUpdate()
    {
        // The earth turns at 300 degrees per second, scaled by Util.userTimeScale. Left turns
        // positive around Z and right turns negative.
        var rotate = new Vector3(0, 0, 300);

        while (true)
        {
            if (isLeftButtonDown)
            {
                earthTransform.Rotate(rotate * Time.deltaTime * Util.userTimeScale, Space.Self);
            }
            else if (isRightButtonDown)
            {
                earthTransform.Rotate(-rotate * Time.deltaTime * Util.userTimeScale, Space.Self);
            }

            yield return null;
        }
    }

    IEnumerator CreateBulletUpdate()
    {
        var waitSec = new WaitForSeconds(0.1f);

        var time = 0f;

        while (true)
        {   
            yield return waitSec;
            // Each pass waits 0.1 s but adds only 0.05, so time passes 12 after about 240 passes.
            // That is roughly 24 seconds of firing if bullets are available every time.
            time += 0.05f;

            if (bulletQueue.Count > 0)
            {
                // Points from the earth's centre through the gun, so each bullet leaves radially
                // outward.
                var moveDir = gunTransform.position - earthTransform.position;
                moveDir.Normalize();

                var obj = bulletQueue.Dequeue();

                obj.gameObject.SetActive(true);

                obj.Init(moveDir);

                bulletList.Add(obj);
            }            
            else
            {
                // With the queue empty, the pass shows a message and waits 4 more seconds, yet
                // time still grows by only 0.05 for that pass.
                uiMgr.SetActMessage(4.0f, new string[]{ "RELOAD .. " } );

                yield return new WaitForSeconds(4.0f);
            }

            if (time > 12)
            {
                break;
            }
        }

        StartCoroutine(nameof(RestoreUpdate));
    }

    IEnumerator RestoreUpdate()
    {
        // The lerp heads for 0.1× the size, so it falls below the 0.2× threshold in a finite
        // number of frames. The size is then snapped to exactly 0.2×. For example, 50 lerps toward
        // 5, the loop stops below 10, and the size is set to 10.
        var destOrthoSize = Camera.main.orthographicSize * 0.2f;
        var fakeDest = Camera.main.orthographicSize * 0.1f;

        // Unparented, so the gun rises on its own at 10 units per second while the earth moves
        // back.
        gunTransform.SetParent(null);

        while (true)
        {
            earthTransform.position = Vector3.Lerp(earthTransform.position,
                                                   oldEarthPosition,
                                                   0.1f);

            // Rotation is restored at once every frame, while position eases back at 10% per
            // frame.
            earthTransform.localEulerAngles = oldEarthEulerAngles;

            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize,
                                                    fakeDest,
                                                    0.1f);

            gunTransform.position += new Vector3(0, 10f, 0) * Time.deltaTime;
                     
            if (Camera.main.orthographicSize < destOrthoSize)
            {
                break;
            }        

            yield return null;
        }

        Camera.main.orthographicSize = destOrthoSize;

        playerController.gameObject.SetActive(true);

        gameMgr.isSafeMode = false;
        gameMgr.minMeteorSpawnRadius *= 0.5f;

        earthObject.factor = 1;

        // Deactivating runs OnDisable, which stops any coroutines still running on this object.
        gameObject.SetActive(false);
    }
}
