/*
 * Drives one enemy that walks straight down while its stage has started, cycling a walk animation.
 * The enemy calls `SetLose` on the stage once it passes `leaveY`. Each Hit costs one life, spawns
 * a blood effect and recolours the enemy. On death the enemy reports its starting life and
 * position to `stage.AddBullet`, then destroys itself.
 */
using UnityEngine;

public class ShooterEnemy : MonoBehaviour
{
    public GameObject bloodEffect;
    public Sprite[] anim;
    public float animDuration;

    float speed;
    int life;
    int maxLife;
    float leaveY;

    StageShooter stage;
    bool leftOrRight;

    AnimPlayer animPlayer = new AnimPlayer();

    /// <summary>
    /// Replaces the speed outright, so an enemy already walking changes pace from the next frame.
    /// </summary>
    void MB_UpgradeDiffcult(float newSpeed)
    {
        speed = newSpeed;
    }

    public void Init(StageShooter stage, float speed, bool leftOrRight, int life, float leaveY)
    {
        this.stage = stage;
        this.speed = speed;
        this.leftOrRight = leftOrRight;
        // `maxLife` keeps the starting life for the death reward; `life` counts down.
        this.maxLife = this.life = life;
        this.leaveY = leaveY;
        _SetColor();
    }

    void _SetColor()
    {
        // Only lives 1 and 2 have colours. An enemy with 3 lives keeps its prefab colour until it
        // is hit down to 2.
        if (life == 1)
        {
            GetComponent<SpriteRenderer>().color = Color.white;
        }
        else if (life == 2)
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 198f/255, 0, 1);
        }
    }

    void Start() {
        animPlayer.Add("walk", anim, animDuration, TransparentRamp.None);
        animPlayer.Play("walk");
        // Turned 180 degrees so that it faces downward.
        transform.eulerAngles = new Vector3(0, 0, 180);
    }

    void Update () {
        if (stage == null || !stage.IsStart())
            return;
        
        animPlayer.OnUpdate(GetComponent<SpriteRenderer>());
        
        transform.position += new Vector3(0, -Time.deltaTime * speed, 0);
        
        // Called on every frame the enemy stays below `leaveY`, not just once.
        if (transform.position.y < leaveY)
        {
            stage.SetLose();
        }
    }
    
    public void Hit()
    {
        life--;

        GameObject go = GameObject.Instantiate(bloodEffect);
        StageUtils.SetLayer(leftOrRight, go);
        go.transform.parent = transform.parent;
        go.transform.position = transform.position + new Vector3(0, 0, -0.1f);

        if (life > 0)
        {
            _SetColor();
            SoundCtrl.instance.PlayEnemyHurt();
        }
        else
        {
            // A 2-life enemy passes 2 here.
            stage.AddBullet(maxLife, transform.position);
            GameObject.DestroyObject(gameObject);
            SoundCtrl.instance.PlayEnemyDie();
        }
    }
}
