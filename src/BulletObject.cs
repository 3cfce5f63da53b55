/*
 * Moves a projectile that is reused from a pool. Init sets its direction and restarts its flight
 * clock. Update moves it by speed times Util.userTimeScale and switches it off after range seconds
 * of that scaled time. Touching a meteor-layer trigger switches off both the meteor and the
 * projectile.
 */
using UnityEngine;

public class BulletObject : MonoBehaviour
{
    [SerializeField]
    private float speed = 10f;
    [SerializeField]
    private float range = 2f;

    private Vector3 moveDir;
    private float flyTime;

    private MachineGunController machineGun;

    private void Awake()
    {
        machineGun = FindObjectOfType<MachineGunController>();
    }

    public void Init(Vector3 _moveDir)
    {
        moveDir = _moveDir;
        flyTime = 0f;
    }

    private void Update()
    {
        // With speed 10 and userTimeScale 1, the default 2-second range covers 20 units, and a
        // userTimeScale of 0 freezes both movement and clock.
        transform.position += moveDir * speed * Time.deltaTime * Util.userTimeScale;
        flyTime += Time.deltaTime * Util.userTimeScale;

        if (flyTime > range)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider _trig)
    {
        if (_trig.gameObject.layer == LayerMask.NameToLayer("Meteor"))
        {
            _trig.GetComponent<MeteorObject>().Deactivate();
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        //Back to the gun's pool
        if (machineGun != null && machineGun.bulletList.Remove(this))
        {
            machineGun.bulletQueue.Enqueue(this);
        }
    }
}
