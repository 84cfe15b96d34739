/*
 * Runs a turret that fires bullets along its facing and those bullets' flight. Init picks a mode:
 * the turret either slides along x between `left` and `right`, or swings its z-angle between -80
 * and 80 degrees. Shoot spends one bullet and starts a short cooldown, during which Update holds
 * the turret still. Each bullet flies straight at 300 units per second. On its first collision
 * with an object named "Enemy" it calls that object's `ShooterEnemy.Hit`, then destroys itself on
 * its next Update.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public GameObject bulletType;

    IStage stage;
    float left, right;
    bool leftOrRight;
    Transform bulletsNode;

    /// <summary>
    /// Units per second in line mode; swing mode uses 0.4 of it as degrees per second, so 175 gives
    /// 70 deg/s.
    /// </summary>
    [HideInInspector]
    public float speed = 175;
    /// <summary>
    /// `dir` is +1 or -1. `pos` is the x coordinate in line mode and the z-angle in swing mode.
    /// </summary>
    int dir = 1;
    float pos = 0;
    float cd = 0.1f;
    float cdTimer = 0;

    public int bulletCount = 3;

    bool lineMove;

    /// <summary>
    /// Overwrites any inspector ammo value: line mode starts with 3 bullets, swing mode with 6.
    /// </summary>
    public void Init(IStage s, bool leftOrRight, float l, float r, Transform bulletsNode, bool lineMove)
    {
        this.stage = s;
        this.left = l;
        this.right = r;
        this.leftOrRight = leftOrRight;
        this.bulletsNode = bulletsNode;
        this.lineMove = lineMove;
        if (lineMove)
        {
            bulletCount = 3;
        }
        else
        {
            bulletCount = 6;
        }
    }

    /// <summary>
    /// Tops ammo up to a floor without lowering a larger count: 1 becomes 4 in line mode, while 10
    /// stays 10.
    /// </summary>
    public void Respawn()
    {
        if (lineMove)
        {
            bulletCount = Mathf.Max(4, bulletCount);
        }
        else
        {
            bulletCount = Mathf.Max(8, bulletCount);
        }
    }

    void Start()
    {
        var spr = GetComponent<SpriteRenderer>();
        spr.color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];

        pos = 0f;
    }

    public void Shoot()
    {
        // Silently ignored during the cooldown or with no ammo left.
        if (cdTimer > 0 || bulletCount <= 0)
            return;

        bulletCount--;

        cdTimer = cd;

        GameObject bullet = Instantiate(bulletType);
        bullet.transform.parent = bulletsNode;
        bullet.transform.name = "Bullet";
        bullet.transform.position = transform.position + transform.up * 16;
        StageUtils.SetLayer(leftOrRight, bullet);
        // The stage passed to Init must be a `StageShooter`, or this cast throws.
        bullet.GetComponent<ShooterBullet>().Init((StageShooter)stage, leftOrRight, transform.up);

        SoundCtrl.instance.PlayShot();
    }

    void Update()
    {
        if (stage != null && StageUtils.IsStageStop(stage))
            return;

        // Movement waits out the cooldown. The frame that drops the timer to zero or below still
        // returns, so the turret moves again from the frame after.
        if (cdTimer > 0)
        {
            cdTimer -= Time.deltaTime;
            return;
        }
        else
            cdTimer = 0;

        if (lineMove)
        {
            pos += Time.deltaTime * speed * dir;
            // Example: right=100, pos=98, speed 175, dt 0.02 gives 101.5. That is clamped to 100
            // and the direction flips.
            if (dir > 0 && pos > right)
            {
                pos = right;
                dir = -dir;
            }
            else if (dir < 0 && pos < left)
            {
                pos = left;
                dir = -dir;
            }
            transform.position = new Vector3(pos, transform.position.y, transform.position.z);
        }
        else
        {
            pos += Time.deltaTime * speed * dir * 0.4f;
            if (dir > 0 && pos > 80)
            {
                pos = 80;
                dir = -dir;
            }
            else if (dir < 0 && pos < -80)
            {
                pos = -80;
                dir = -dir;
            }
            // Rotating the turret also turns `transform.up`, which Shoot uses as both the spawn
            // offset and the bullet direction.
            transform.eulerAngles = new Vector3(0, 0, pos);
        }
    }
}

public class ShooterBullet : MonoBehaviour
{
    /// <summary>
    /// Guards against a second `Hit` from the same bullet before it is destroyed.
    /// </summary>
    bool hit = false;
    bool leftOrRight;
    Vector3 dir;
    StageShooter stage;

    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = 300f * dir;
    }

    public void Init(StageShooter stage, bool leftOrRight, Vector3 dir)
    {
        this.stage = stage;
        this.dir = dir;
        this.leftOrRight = leftOrRight;

        transform.up = dir;
        // Only the children are relayered here; Shoot sets the root's layer.
        for (int i = 0; i < transform.childCount; i++)
        {
            StageUtils.SetLayer(leftOrRight, transform.GetChild(i).gameObject);
        }
    }

    void Update()
    {
        // Removed 32 units past the top, left or right border, or right after a hit.
        if (transform.position.y > stage.top + 32 || transform.position.x > stage.right + 32 || transform.position.x < stage.left - 32 || hit)
        {
            GameObject.DestroyObject(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.name == "Enemy" && !hit)
        {
            hit = true;
            col.gameObject.GetComponent<ShooterEnemy>().Hit();
        }
    }
}
