/*
 * Controls one player figure on a stage of rising floors. Each physics step sets horizontal
 * velocity from two buttons, carries the figure up with its floor, and applies that floor type's
 * push or bounce. The contact callbacks keep floorOn current. Die and Respawn shrink and restore
 * the collider. Init must run before Start and every step, since both read its values.
 */
using UnityEngine;

public class GoDownMan : MonoBehaviour {
    public bool die { get; private set; }

    private AnimPlayer animPlayer = new AnimPlayer();

    public Sprite[] runAnim;
    public float runAnimDuration;

    public Sprite[] standAnim;
    public float standAnimDuration;

    public Sprite[] jumpAnim;
    public float jumpAnimDuration;

    public Sprite[] dieAnim;
    public float dieAnimDuration;

    public GameObject bloodEffect;

    private InputCtrlButton leftButton;
    private InputCtrlButton rightButton;

    private float speed = 110;
    private bool inAir = true;

    private StageGoDown stage;

    private bool disableInput;

    private GoDownFloor floorOn;

    private float orignColliderSizeY;
    private float orignColliderOffsetY;

    private bool leftOrRight;
    public void Init(StageGoDown s, bool leftOrRight)
    {
        stage = s;
        this.leftOrRight = leftOrRight;
        // The original collider height and offset are saved here so Respawn can undo the shrink
        // made by Die.
        this.orignColliderSizeY = GetComponent<BoxCollider2D>().size.y;
        this.orignColliderOffsetY = GetComponent<BoxCollider2D>().offset.y;
    }

    void Start()
    {
        animPlayer.Add("die", dieAnim, dieAnimDuration, TransparentRamp.None);
        animPlayer.Add("run", runAnim, runAnimDuration, TransparentRamp.None);
        animPlayer.Add("stand", standAnim, standAnimDuration, TransparentRamp.None);
        animPlayer.Add("jump", jumpAnim, jumpAnimDuration, TransparentRamp.None);

        // Index 0 feeds leftButton and index 1 feeds rightButton for this figure's side.
        this.leftButton = GameMain.inst.inputCtrl.GetButton(this.leftOrRight, 0);
        this.rightButton = GameMain.inst.inputCtrl.GetButton(this.leftOrRight, 1);

        var sp = GetComponent<SpriteRenderer>();
        sp.color = StageUtils.leftRightColor[this.leftOrRight ? 0 : 1];
    }

    void FixedUpdate()
    {
        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        animPlayer.OnUpdate(spriteRenderer);
        if (die)
        {
            // A dead figure takes no input but keeps riding the floor it was on.
            if (stage.IsStart() && floorOn != null)
            {
                this.transform.position += new Vector3(0, floorOn.speed * Time.fixedDeltaTime, 0);
            }

            return;
        }

        if (floorOn == null)
        {
            animPlayer.Play("jump");
            // In the air, right wins over left when both are held.
            if (stage.IsStart() && this.rightButton.pressed)
            {
                rig.velocity = new Vector3(this.speed, rig.velocity.y, 0);
                spriteRenderer.flipX = false;
            }
            else if (stage.IsStart() && this.leftButton.pressed)
            {
                rig.velocity = new Vector3(-this.speed, rig.velocity.y, 0);
                spriteRenderer.flipX = true;
            }
            else if (stage.IsStart())
            {
                // With no button held, the horizontal speed drops to 20% with its sign kept: 110
                // becomes 22, and any x of 0 or below becomes −22.
                rig.velocity = new Vector2(rig.velocity.x > 0 ? this.speed * 0.2f : -this.speed * 0.2f, rig.velocity.y);
            }
        }
        else
        {
            if (stage.IsStart())
            {
                // The figure moves by the same per-step amount as the floor's own FixedUpdate, so
                // the two rise together.
                this.transform.position += new Vector3(0, floorOn.speed * Time.fixedDeltaTime, 0);
            }

            if (stage.IsStart() && this.rightButton.pressed)
            {
                rig.velocity = new Vector2(this.speed, rig.velocity.y);
                spriteRenderer.flipX = false;
                animPlayer.Play("run");
            }
            else if (stage.IsStart() && this.leftButton.pressed)
            {
                rig.velocity = new Vector2(-this.speed, rig.velocity.y);
                spriteRenderer.flipX = true;
                animPlayer.Play("run");
            }
            else
            {
                // This branch is also taken before the stage starts, so the figure stands still.
                animPlayer.Play("stand");
                rig.velocity = new Vector2(0, rig.velocity.y);
            }

            // The push is added after input: holding right on MoveLeft gives 110 − 20 = 90, and
            // standing still gives −20.
            if (stage.IsStart() && floorOn.type == GoDownFloor.Type.MoveLeft)
            {
                rig.velocity += new Vector2(-20, 0);
            }
            else if (stage.IsStart() && floorOn.type == GoDownFloor.Type.MoveRight)
            {
                rig.velocity += new Vector2(20, 0);
            }
            else if (stage.IsStart() && floorOn.type == GoDownFloor.Type.JumpUp)
            {
                // The bounce adds 180 only while vertical speed is near zero, then scales
                // horizontal speed by 1.5, so running right at 110 becomes 165.
                if (Mathf.Abs(rig.velocity.y) < 1f)
                {
                    rig.velocity += new Vector2(0, 180);
                    rig.velocity = new Vector2(rig.velocity.x * 1.5f, rig.velocity.y);
                }
            }
        }

        // Facing follows the final velocity after floor effects; speeds of 1 or less leave it
        // unchanged.
        if (Mathf.Abs(rig.velocity.x) > 1f)
        {
            if (rig.velocity.x > 0 && spriteRenderer.flipX == true)
            {
                spriteRenderer.flipX = false;
            }

            if (rig.velocity.x < 0 && spriteRenderer.flipX == false)
            {
                spriteRenderer.flipX = true;
            }
        }
    }

    public void Respawn(Vector3 pos)
    {
        die = false;
        transform.position = pos;
        this.floorOn = null;
        animPlayer.Play("jump");

        GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<BoxCollider2D>().size.x, orignColliderSizeY);
        GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x, orignColliderOffsetY);
    }

    public void Die()
    {
        SoundCtrl.instance.PlayDie();
        animPlayer.Play("die", 1, true);
        die = true;
		GameObject blood = Object.Instantiate(bloodEffect);
        StageUtils.SetLayer(this.leftOrRight, blood);
		blood.transform.parent = this.transform;
		blood.transform.localPosition = new Vector3(0, 10f, -0.1f);
        this.GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<BoxCollider2D>().size.x, 1f);
        this.GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x, 0.5f);
        
		// 死亡回数
		Achivement.AddManDieCount();
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // A trap kills the figure and calls SetLose at once; the die flag blocks repeats from
        // further contacts.
        if (coll.gameObject.tag == "Trap")
        {
            if (!die)
            {
                Die();
                stage.SetLose();
            }
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Floor")
        {
            // The figure counts as standing only when it is above the floor's position minus 1.
            // Touching a floor from below or beside clears floorOn instead.
            if (this.transform.position.y > coll.collider.transform.position.y - 1f)
            {
                inAir = false;
                floorOn = coll.gameObject.GetComponent<GoDownFloor>();
            }
            else
            {
                disableInput = true;
                floorOn = null;
            }
        }
        else if (coll.gameObject.tag == "Wall")
        {
            disableInput = true;
            floorOn = null;
        }
    }

    void OnCollisionExit2D(Collision2D coll)
    {
        // Leaving any collider clears floorOn; while floor contact remains, the next stay callback
        // sets it again.
        if (coll.gameObject.tag == "Floor")
        {
            inAir = true;
        }
        disableInput = false;
        floorOn = null;
    }
}
