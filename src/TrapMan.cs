/*
 * Controls the player character in StageTrapMan. FixedUpdate updates the animation, reads the two
 * side buttons and carries the man along with the TrapFloor he stands on by adding that floor's
 * speed to his position. The collision callbacks set floorOn based on whether the man is above the
 * floor's transform. Touching anything tagged Trap calls Die and then the stage's SetLose. Init
 * saves the collider's original height and offset, which Respawn restores.
 */
using UnityEngine;

public class TrapMan : MonoBehaviour {
  public Sprite[] runAnim;
  public float runAnimDuration;
  public Sprite[] standAnim;
  public float standAnimDuration;
  public Sprite[] jumpAnim;
  public float jumpAnimDuration;
  public Sprite[] dieAnim;
  public float dieAnimDuration;
  public GameObject bloodEffect;

  AnimPlayer animPlayer = new AnimPlayer();
  InputCtrlButton leftButton;
  InputCtrlButton rightButton;
  float speed = 125;
  StageTrapMan stage;
  bool disableInput;
  bool inAir = true;
  TrapFloor floorOn;
  float orignColliderSizeY;
  float orignColliderOffsetY;
  bool leftOrRight;

  public bool die {
    get;
    private set;
  }
  
  public void Init(StageTrapMan s, bool leftOrRight) {
    stage = s;
    this.leftOrRight = leftOrRight;
    this.orignColliderSizeY = GetComponent<BoxCollider2D>().size.y;
    this.orignColliderOffsetY = GetComponent<BoxCollider2D>().offset.y;
  }

  void Start () {
    animPlayer.Add("die", dieAnim, dieAnimDuration);
    animPlayer.Add("run", runAnim, runAnimDuration);
    animPlayer.Add("stand", standAnim, standAnimDuration);
    animPlayer.Add("jump", jumpAnim, jumpAnimDuration);

    // Button 0 moves left and button 1 moves right, matching the stage's two-button input mode.
    leftButton = GameMain.inst.inputCtrl.GetButton(leftOrRight, 0);
    rightButton = GameMain.inst.inputCtrl.GetButton(leftOrRight, 1);
    SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();

    spRenderer.color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
  }

  void FixedUpdate() {
    Rigidbody2D rig = GetComponent<Rigidbody2D>();
    SpriteRenderer spRend = GetComponent<SpriteRenderer>();

    animPlayer.OnUpdate(spRend);
    // While dead, the body keeps riding the last floor so it rises with that block.
    if (die) {
      if (stage.IsStart()) {
        if (floorOn) {
          this.transform.position += new Vector3(0, floorOn.speed * Time.fixedDeltaTime, 0);
        }
      }

      return;
    } 
    // In the air, horizontal velocity is forced to 20 percent of speed (25 units per second) in
    // the current direction. A velocity of zero or less becomes -25.
    if (floorOn == null) {
      animPlayer.Play("jump");
      if (stage.IsStart()) {
        rig.velocity = new Vector2(rig.velocity.x > 0 ? speed * 0.2f : -speed * 0.2f , rig.velocity.y);
      }
    
    } else {
      if (stage.IsStart()) {
        // Moves with the floor directly, by the floor's speed times the fixed step, rather than
        // through physics.
        this.transform.position += new Vector3(0, floorOn.speed * Time.fixedDeltaTime, 0);
      }
      // Right wins when both buttons are held.
      if (stage.IsStart() && rightButton.pressed ) {
        rig.velocity = new Vector2(speed, rig.velocity.y );
        spRend.flipX = false;
        animPlayer.Play("run");
      } else if (stage.IsStart() && leftButton.pressed) {
        rig.velocity = new Vector2(-speed, rig.velocity.y);
        spRend.flipX = true;
        animPlayer.Play("run");
      } else {
        rig.velocity = new Vector2(0, rig.velocity.y);
        animPlayer.Play("stand");
      }
    }
    // Keeps the sprite facing the direction of travel even when velocity comes from physics.
    // Speeds of 1 or less are ignored.
    if (Mathf.Abs(rig.velocity.x) > 1) {
      if (rig.velocity.x > 0 && spRend.flipX == true) {
        spRend.flipX = false;
      }
      if (rig.velocity.x< 0 && spRend.flipX == false) {
        spRend.flipX = true;
      } 
    }

    
  }

  /// <summary>
  /// Clears floorOn so the next contacts decide the floor again, and restores the collider height
  /// and offset saved in Init.
  /// </summary>
  public void Respawn( Vector3 pos) {
    this.die = false;
    transform.position = pos;
    this.floorOn = null;
    animPlayer.Play("jump");
    GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<BoxCollider2D>().size.x, orignColliderSizeY);
    GetComponent<BoxCollider2D>().offset = new Vector2(GetComponent<BoxCollider2D>().offset.x , orignColliderOffsetY);
  }

  public void Die() {
    SoundCtrl.instance.PlayDie();
    animPlayer.Play("die", 1, true);
    die = true;

    GameObject go = GameObject.Instantiate(bloodEffect);
    StageUtils.SetLayer(leftOrRight, go);
    go.transform.parent = this.transform;
    // The blood effect is parented to the man, 10 units up and slightly in front.
    go.transform.localPosition = new Vector3(0, 10, -0.1f);
    Achivement.AddManDieCount();

  } 

  void OnCollisionEnter2D(Collision2D coll) {
    // The die check stops repeat lose calls when several Trap contacts happen.
    if (coll.gameObject.tag == "Trap" && !die) {
      Die();
      stage.SetLose();
    }

  }
  void OnCollisionStay2D(Collision2D coll) {
    if (coll.gameObject.tag == "Floor") {
      // Counts as standing only when the man is higher than the floor's transform minus 1. Contact
      // from below or the side clears floorOn instead.
      if (this.transform.position.y > coll.collider.transform.position.y - 1) {
        inAir = false;
        floorOn = coll.gameObject.GetComponent<TrapFloor>();
      } else {
        disableInput = true;
        floorOn = null;
      }
    }
  }
  /// <summary>
  /// Any contact that ends clears floorOn, even with a wall. OnCollisionStay2D sets it again on the
  /// next step if a floor is still touched.
  /// </summary>
  void OnCollisionExit2D(Collision2D coll) {
    if (coll.gameObject.tag == "Floor") {
      inAir = true;
    }
    disableInput = false;
    floorOn = null;

  }

}
