/*
 * Drives one on-screen character that performs fall, grab and dodge actions while a button is
 * held. Start registers each animation and state, and links states with timed automatic moves and
 * named events. Button methods set held flags and fire events; Update advances the sprite
 * animation, resizes the collider to the current frame and, while alive, ticks the state machine.
 * The state callbacks move the character along fixed offsets from the spawn position. Hitting a
 * Trap kills it and reports the loss to the stage, and Respawn restores it.
 */
using UnityEngine;

public class ActMan : MonoBehaviour {

    public Sprite[] standAnim;
    public float standAnimDuration = 1f;
    public Sprite[] dieAnim;
    public float dieAnimDuration = 0.6f;
    public Sprite[] fallDownAnim;
    public Sprite[] fallUpAnim;
    public Sprite[] grabUpAnim;
    public Sprite[] grabDownAnim;
    public Sprite[] dodgeStartAnim;
    public Sprite[] dodgeBackAnim;
    public GameObject bloodEffect;

    /// <summary>
    /// Advanced in Update even after death, so the die animation keeps playing once the state
    /// machine has stopped.
    /// </summary>
    private AnimPlayer animPlayer = new AnimPlayer();
    private StateMachine<string, string> states = new StateMachine<string, string>();
    private StageActMan stage;
    private bool leftOrRight;
    private Sprite curSprite;
    /// <summary>
    /// Shared length of every start and end action, both as animation duration and as
    /// automatic-transition delay; only the held states use the longer 6 second limit.
    /// </summary>
    private float actDuration = 0.25f;
    private float actTimer;
    /// <summary>
    /// Captured in Start and used as the base for every action offset and for Respawn, so all
    /// motion is relative to the spawn point, not to the previous frame.
    /// </summary>
    private Vector3 orignPos;
    private bool fallButtonPressed;
    private bool grabButtonPressed;
    private bool dodgeButtonPressed;
    /// <summary>
    /// Last x position before the wobble begins, so the shake centres on where the character stood.
    /// </summary>
    float stayX;
    private float orignGravityScale;

    public bool die { get; private set; }

	public void Init (StageActMan s, bool leftOrRight, Color color) {
        stage = s;
        this.leftOrRight = leftOrRight;
        StageUtils.SetLayer(leftOrRight, gameObject);
        GetComponent<SpriteRenderer>().color = color;
	}

    void Start()
    {
        animPlayer.Add("die", dieAnim, dieAnimDuration);
        animPlayer.Add("stand", standAnim, standAnimDuration);
        animPlayer.Add("fallUp", fallUpAnim, actDuration);
        animPlayer.Add("fallDown", fallDownAnim, actDuration);
        animPlayer.Add("grabUp", grabUpAnim, actDuration);
        animPlayer.Add("grabDown", grabDownAnim, actDuration);
        animPlayer.Add("dodgeStart", dodgeStartAnim, actDuration);
        animPlayer.Add("dodgeBack", dodgeBackAnim, actDuration);

        states.AddState("stand", null, Trigger_Stand);
        states.AddState("fallDown", State_ActStartOrEnd, Trigger_Act);
        states.AddState("falling", State_ActStay);
        states.AddState("fallUp", State_ActStartOrEnd, Trigger_Act);
        states.AddState("grabUp", State_ActStartOrEnd, Trigger_Act);
        states.AddState("grabing", State_ActStay);
        states.AddState("grabDown", State_ActStartOrEnd, Trigger_Act);
        states.AddState("dodgeStart", State_ActStartOrEnd, Trigger_Act);
        states.AddState("dodging", State_ActStay);
        states.AddState("dodgeBack", State_ActStartOrEnd, Trigger_Act);
        states.AddState("die", null, null);

        // Each act runs start, held, end: for example fallDown lasts 0.25 s, falling up to 6 s,
        // then fallUp 0.25 s back to stand.
        states.SetStateAutoNext("fallDown", "falling", actDuration);
        states.SetStateAutoNext("falling", "fallUp", 6f);
        states.SetStateAutoNext("fallUp", "stand", actDuration);
        states.SetStateAutoNext("grabUp", "grabing", actDuration);
        states.SetStateAutoNext("grabing", "grabDown", 6f);
        states.SetStateAutoNext("grabDown", "stand", actDuration);
        states.SetStateAutoNext("dodgeStart", "dodging", actDuration);
        states.SetStateAutoNext("dodging", "dodgeBack", 6f);
        states.SetStateAutoNext("dodgeBack", "stand", actDuration);
        states.AddEvent("stand", "fall", "fallDown");
        states.AddEvent("stand", "grab", "grabUp");
        states.AddEvent("stand", "dodge", "dodgeStart");
        // Cancel events exist only on the held states; releasing during a start state is handled
        // by the cleared flag in State_ActStay instead.
        states.AddEvent("falling", "cancelFall", "fallUp");
        states.AddEvent("grabing", "cancelGrab", "grabDown");
        states.AddEvent("dodging", "cancelDodge", "dodgeBack");


        states.SetCurState("stand", true);

        orignPos = transform.position;
        orignGravityScale = GetComponent<Rigidbody2D>().gravityScale;
    }

    #region trigger
    void Trigger_Stand(string old, string enter, string e)
    {
        animPlayer.Play("stand", -1);
    }

    void Trigger_Act(string old, string enter, string e)
    {
        // The animation name equals the entered state name, so each act state must have a matching
        // animPlayer entry from Start.
        animPlayer.Play(enter, 1, true);
        // Restarted on each act state entry so the offset ramp in State_ActStartOrEnd begins from
        // zero for both the start and the end half.
        actTimer = 0f;
    }
    #endregion

    #region state
    /// <summary>
    /// Animates the transition offsets and always returns the current state name. With actDuration
    /// 0.25 the ramp runs from actTimer 0.05 to 0.15; Mathf.Lerp clamps, so at 0.1 s the offset is
    /// 7.5, before 0.05 it is 0 and after 0.15 it is 15. Start states add the offset, end states
    /// use 15 minus it, so the motion reverses exactly. The fall states have no branch and leave
    /// the position untouched.
    /// </summary>
    string State_ActStartOrEnd()
    {
        if (states.curState == "grabUp")
        {
            actTimer += Time.deltaTime;
            float duration = actDuration;
            float t = Mathf.Lerp(0, 15f, (actTimer - 0.2f * duration) / (0.4f * duration));
            transform.position = orignPos + new Vector3(0f, t, 0f);
        }
        else if (states.curState == "grabDown")
        {
            actTimer += Time.deltaTime;
            float duration = actDuration;
            float t = Mathf.Lerp(0, 15f, (actTimer - 0.2f * duration) / (0.4f * duration));
            transform.position = orignPos + new Vector3(0f, 15f - t, 0f);
        }
        else if (states.curState == "dodgeStart")
        {
            actTimer += Time.deltaTime;
            float duration = actDuration;
            float t = Mathf.Lerp(0, 15f, (actTimer - 0.2f * duration) / (0.4f * duration));
            // During the same 0.05 to 0.15 s window the dodge is lifted by 7 units, then dropped
            // back once the sideways move is done.
            bool inRamp = actTimer >= 0.2f * duration && actTimer <= 0.6f * duration;
            transform.position = orignPos + new Vector3(t, inRamp ? 7 : 0, 0f);
        }
        else if (states.curState == "dodgeBack")
        {
            actTimer += Time.deltaTime;
            float duration = actDuration;
            float t = Mathf.Lerp(0, 15f, (actTimer - 0.2f * duration) / (0.4f * duration));
            bool inRamp = actTimer >= 0.2f * duration && actTimer <= 0.6f * duration;
            transform.position = orignPos + new Vector3(15f - t, inRamp ? 7 : 0, 0f);
        }

        return states.curState;
    }

    /// <summary>
    /// Returns the matching end state as soon as its button is no longer held, so a release during
    /// the start animation still ends the act the moment the held state is reached.
    /// </summary>
    string State_ActStay()
    {
        if (states.curState == "falling" && !fallButtonPressed)
        {
            return "fallUp";
        }
        else if (states.curState == "grabing" && !grabButtonPressed)
        {
            return "grabDown";
        }
        else if (states.curState == "dodging" && !dodgeButtonPressed)
        {
            return "dodgeBack";
        }
        else if (states.leftTime < 1f)
        {
            // 약간 흔들린다
            float x = Mathf.PingPong(Time.time, 0.1f) / 0.1f - 0.5f;
            transform.position = new Vector3(stayX + x * 3f, transform.position.y, transform.position.z);
        }
        else
        {
            stayX = transform.position.x;
        }
        return states.curState;
    }
    #endregion

    #region action
    public void FallButtonUp()
    {
        // The flag is cleared before the die check so it tracks the real button state even while
        // dead.
        fallButtonPressed = false;
        if (die)
            return;
        states.TriggerEvent("cancelFall");
    }

    public void GrabButtonUp()
    {
        grabButtonPressed = false;
        if (die)
            return;
        states.TriggerEvent("cancelGrab");
    }

    public void DodgeButtonUp()
    {
        dodgeButtonPressed = false;
        if (die)
            return;
        states.TriggerEvent("cancelDodge");
    }

    public void FallButtonClick()
    {
        fallButtonPressed = true;
        if (die)
            return;
        states.TriggerEvent("fall");
    }

    public void GrabButtonClick()
    {
        grabButtonPressed = true;
        if (die)
            return;
        states.TriggerEvent("grab");
    }

    public void DodgeButtonClick()
    {
        dodgeButtonPressed = true;
        if (die)
            return;
        states.TriggerEvent("dodge");
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Treats a near-zero time scale as paused and freezes animation and collider updates too.
        if (Time.timeScale < 0.01)
            return;
        var spriteRenderer = GetComponent<SpriteRenderer>();
        animPlayer.OnUpdate(spriteRenderer);

        if (curSprite != GetComponent<SpriteRenderer>().sprite)
        {
            curSprite = GetComponent<SpriteRenderer>().sprite;
            if (curSprite != null)
            {
                // Collider follows the frame size in world units; a 64 by 128 pixel frame at 32
                // pixels per unit gives a 2 by 4 box, offset up by 2 so it extends upward from the
                // transform origin.
                float width = curSprite.rect.width / curSprite.pixelsPerUnit;
                float height = curSprite.rect.height / curSprite.pixelsPerUnit;
                var box = GetComponent<BoxCollider2D>();
                box.size = new Vector2(width, height);
                box.offset = new Vector2(0f, height / 2f);
            }
        }

        if (die)
            return;

        states.OnUpdate();
	}

    public void Die()
    {
        // Sound only plays during a running round that has not yet been marked over.
        if (stage.IsStart() && !stage.IsOver())
            SoundCtrl.instance.PlayDie();
        states.SetCurState("die", true);
        animPlayer.Play("die", 1, true);
        die = true;

        var effect = GameObject.Instantiate(bloodEffect);
        StageUtils.SetLayer(leftOrRight, effect);
        effect.transform.parent = transform;
        effect.transform.localPosition = new Vector3(0f, 10f, -0.1f);

        // The body drops quickly on death; Respawn restores the scale saved in Start.
        GetComponent<Rigidbody2D>().gravityScale = 10f;

        Achivement.AddManDieCount();
    }
    

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Trap")
        {
            if (!die)
            {
                // A Trap is destroyed on contact whether or not the character is already dead, but
                // only the first hit while alive kills and reports the loss.
                DestroyObject(coll.gameObject);
                Die();
                stage.SetLose();
            }
            else
            {
                DestroyObject(coll.gameObject);
            }
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {

    }

    void OnCollisionExit2D(Collision2D coll)
    {

    }

    public void Respawn()
    {
        die = false;
        GetComponent<Rigidbody2D>().gravityScale = orignGravityScale;

        transform.position = orignPos;
        // State is reset last so the stand animation starts from the spawn position.
        states.SetCurState("stand", true);
    }
}
