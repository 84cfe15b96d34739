/*
 * Moves a trap sideways at a set speed, optionally spinning it, and destroys it once it passes x =
 * ±500. It does nothing while the stage reports it is stopped.
 */
using UnityEngine;

public class BallDropTrap : MonoBehaviour {

    [HideInInspector]
    public float speed;

    [HideInInspector]
    public float rotateSpeed;

    private IStage stage;
    private bool toRightOrLeft;
    private int rotateDir;

    void Start () {
	}

    private void MB_UpgradeDiffcult(float newSpeed)
    {
        speed = newSpeed;
    }

    public void Init(IStage stage, float speed, bool toRightOrLeft, int rotateDir = 0)
    {
        this.stage = stage;
        this.speed = speed;
        this.toRightOrLeft = toRightOrLeft;
        this.rotateDir = rotateDir;
        if (rotateDir != 0)
        {
            // Spin rate is speed / π × 2, negated when moving right; speed 10 gives about 6.37
            // degrees per second, times rotateDir.
            this.rotateSpeed = speed / Mathf.PI * 2f * (toRightOrLeft ? -1 : 1);
        }

        for (int i = 0; i < transform.childCount; ++i)
        {
            // Children take the parent layer so the whole trap is on the same layer as its root
            // object.
            transform.GetChild(i).gameObject.layer = gameObject.layer;
        }
    }

	void Update () {
        if (StageUtils.IsStageStop(stage))
        {
            return;
        }

        if (rotateDir != 0 && Mathf.Abs(rotateSpeed) > 0f)
        {
            transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * rotateDir * rotateSpeed);
        }

        if (toRightOrLeft)
        {
            transform.position += new Vector3(Time.deltaTime * speed, 0, 0);
        }
        else
        {
            transform.position -= new Vector3(Time.deltaTime * speed, 0, 0);
        }

        if ((toRightOrLeft && transform.position.x > 500f) || (!toRightOrLeft && transform.position.x < -500f))
        {
            DestroyObject(gameObject);
        }
	}
}
