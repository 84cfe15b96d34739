/*
 * Drives the character in the gravity-flip stage. It picks the run, jump or die animation from
 * vertical speed, flips gravity on request with a cooldown, and dies on touching anything tagged
 * Trap. The stage calls Init, then OnStartGame or OnStopGame to free or freeze the body,
 * SetGravity on taps, and Respawn after a loss. A trap hit reports the loss through SetLose.
 */
using UnityEngine;

public class GravityMan : MonoBehaviour {

	public Sprite[] runAnim; public float runAnimDuration;
	public Sprite[] jumpAnim; public float jumpAnimDuration;
	public Sprite[] dieAnim; public float dieAnimDuration;
	
	AnimPlayer animPlayer = new AnimPlayer ();
	public GameObject bloodEffect = null;
	InputCtrlButton leftButton;
	InputCtrlButton rightButton;
	
	ISetLose stage;
	bool disableInput = false;
	bool leftOrRight;

	bool curGravityDir = true;

	public bool die { get; private set; }
	
	/// <summary>
	/// Seconds between flips. While cdTimer is above zero, SetGravity is ignored and the sprite
	/// stays darkened.
	/// </summary>
	float cd = 0.3f;
	float y0timer = 0;
	float top, bottom;
	float cdTimer = 0;
	Color orignColor;
	float scale = 1;
	bool toRightOrLeft;
	float height;

	public void Init(ISetLose s, bool leftOrRight, float top, float bottom, bool toRightOrLeft) {
		stage = s;
		this.top = top;
		this.bottom = bottom;
		this.leftOrRight = leftOrRight;
		this.toRightOrLeft = toRightOrLeft;

		scale = transform.localScale.x;

		// The collider height sets how far SetGravity moves the body toward the new floor.
		height = GetComponent<BoxCollider2D> ().bounds.size.y;
	}

	void Start () {
		animPlayer.Add("die", dieAnim, dieAnimDuration);
		animPlayer.Add("run", runAnim, runAnimDuration);
		animPlayer.Add("jump", jumpAnim, jumpAnimDuration);

	
		SpriteRenderer sp = GetComponent<SpriteRenderer> ();
		sp.color = StageUtils.leftRightColor [leftOrRight ? 0 : 1];
	
		animPlayer.Play ("run");
		curGravityDir = true;


		if(toRightOrLeft) {
			GetComponent<SpriteRenderer> ().flipX = true;
		}

		orignColor = sp.color;
	}
	
	/// <summary>
	/// With turn false, the current direction is applied again without flipping. The sign comes
	/// from curGravityDir and the size is kept, so a gravity scale of 2 becomes -2 while pointing
	/// up. A negative y scale turns the sprite upside down.
	/// </summary>
	public void SetGravity(bool turn) {
		if (cdTimer > 0)
			return;
		cdTimer = cd;
		SpriteRenderer sp = GetComponent<SpriteRenderer> ();
		sp.color = orignColor * 0.8f;
		SoundCtrl.instance.PlayTap ();
		
		if (turn) {
			curGravityDir = !curGravityDir;
		}
		
		Rigidbody2D rb = GetComponent<Rigidbody2D> ();
		rb.gravityScale = (curGravityDir ? 1 : -1) * Mathf.Abs (rb.gravityScale);
		transform.localScale = new Vector3 (scale, curGravityDir ? scale : -scale, 1);
		
		// The body is moved height + 0.5 toward the new floor and given a vertical speed of 80
		// that way.
		if (curGravityDir) {
			transform.position += new Vector3 (0, -height - 0.5f, 0);
			rb.velocity = new Vector2 (0, -80);
		} else {
			transform.position += new Vector3 (0, height + 0.5f, 0);
			rb.velocity = new Vector2 (0, 80);
		}
	}
	public void OnStopGame() {
		GetComponent<BoxCollider2D> ().enabled = false;
		Rigidbody2D rb = GetComponent<Rigidbody2D> ();
		rb.constraints = RigidbodyConstraints2D.FreezeAll;
	}
	
	public void OnStartGame() {
		GetComponent<BoxCollider2D> ().enabled = true;
		Rigidbody2D rb = GetComponent<Rigidbody2D> ();
		rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
	}
	
	void Update () {
		if (StageUtils.IsStageStop ((IStage)stage)) {
			return;
		}


		Rigidbody2D rb = GetComponent<Rigidbody2D> ();
		SpriteRenderer sp = GetComponent<SpriteRenderer> ();
		
		// This countdown runs only while the stage runs. Reaching zero restores the side colour
		// saved in Start.
		if (cdTimer > 0) {
			cdTimer -= Time.deltaTime;
			if(cdTimer < 0) {
				cdTimer = 0;
				sp.color = orignColor;
			}
		}
		
		animPlayer.OnUpdate (sp);
		
		if (die)
			return;
		
		// Run plays only after 0.05 s of near-zero vertical speed, so a brief still reading
		// doesn't swap animations.
		if (Mathf.Abs(rb.velocity.y) > 0.01f) {
			animPlayer.Play("jump");
			y0timer = 0;
		} else {
			y0timer += Time.deltaTime;
			if(y0timer > 0.05f) {
				animPlayer.Play("run");
			}
		}
	}

	public void Die() {
		SoundCtrl.instance.PlayDie ();
		animPlayer.Play ("die", 1, true);
		die = true;
		// The blood effect becomes a child on the side's layer. Disabling this renderer leaves
		// only the effect drawn.
		var blood = Instantiate (bloodEffect);
		StageUtils.SetLayer (leftOrRight, blood);
		blood.transform.parent = transform;
		blood.transform.localPosition = new Vector3 (0, 10, -0.1f);

		GetComponent<Renderer>().enabled = false;

		Achivement.AddManDieCount ();
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
		// The die check keeps repeated trap contacts from reporting the loss more than once.
		if(coll.gameObject.tag == "Trap") {
			if(!die) {
				Die();
				stage.SetLose ();
			}
		}
	}

	/// <summary>
	/// Gravity points down again as at Start, and the renderer is shown again.
	/// </summary>
	public void Respawn(Vector3 pos) {
		GetComponent<Renderer>().enabled = true;
		animPlayer.Play ("run");
		curGravityDir = true;
		
		Rigidbody2D rb = GetComponent<Rigidbody2D> ();
		rb.gravityScale = (curGravityDir ? 1 : -1) * Mathf.Abs (rb.gravityScale);
		transform.localScale = new Vector3 (scale, curGravityDir ? scale : -scale, 1);

		die = false;
		transform.position = pos;

	}
}
