/*
 * Holds a ball in place until the round starts, then frees it to move vertically. Touching a Trap
 * hides it, freezes it, reports the loss through ISetLose, plays a crash sound and spawns an
 * effect; Respawn undoes each of these.
 */
using UnityEngine;

public class BallDrop : MonoBehaviour
{
    private ISetLose stage;
    private bool leftOrRight;
    private bool collision;
    public GameObject collisionEffect;
    private Vector3 orignPos;
    private GameObject effect;

    public void Init(ISetLose s, bool leftOrRight)
    {
        stage = s;
        this.leftOrRight = leftOrRight;
    }

    void Awake()
    {
        var rigidbody = GetComponent<Rigidbody2D>();
        // Both axes are frozen from creation so the ball cannot move before OnGameStart releases
        // the vertical axis.
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
    }

    void Start()
    {
        // Index 0 of the colour table is used for the left side and index 1 for the right.
        GetComponent<Quad>().material.color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];

        orignPos = transform.position;
    }

    public void OnGameStart()
    {
        var rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
    }

    public void OnGameStop()
    {
        var rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Trap")
        {
            // Guards against reporting the loss or spawning more effects if further Trap contacts
            // arrive before Respawn.
            if (!collision)
            {
                collision = true;
                GetComponent<Renderer>().enabled = false;
                // Disabling the collider stops further contacts; the ball stays hidden and frozen
                // in place.
                GetComponent<Collider2D>().enabled = false;
                stage.SetLose();

                var rigidbody = GetComponent<Rigidbody2D>();
                rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY;

                SoundCtrl.instance.PlayCrash();

                effect = GameObject.Instantiate(collisionEffect);
                StageUtils.SetLayer(leftOrRight, effect);
                effect.transform.parent = transform;
                effect.transform.localPosition = new Vector3(0f, 0f, -0.1f);

                Achivement.AddBallCrashCount();
            }
        }
    }

    public void Respawn()
    {
        collision = false;
        if (effect)
        {
            // Immediate destruction removes the effect before the ball is shown again in the same
            // call.
            GameObject.DestroyImmediate(effect);
        }
        transform.position = orignPos;
        GetComponent<Renderer>().enabled = true;
        GetComponent<Collider2D>().enabled = true;
        var rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionX;
        // Clears any fall speed left from the previous round so the ball starts from rest.
        rigidbody.velocity = Vector2.zero;
    }
}
