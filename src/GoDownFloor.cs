/*
 * While the stage has started, each physics step moves the floor up by speed units per second. The
 * floor is destroyed once it rises above stage.top minus 4. Init must run first, because both
 * updates read stage.
 */
using UnityEngine;


public class GoDownFloor : MonoBehaviour {
	public enum Type {
		Normal,
		MoveLeft,
		MoveRight,
		JumpUp,
		None,
		s,
	}

	public Type type;

    private StageGoDown stage;

    public float speed;

    private bool destroy;

	void MB_UpgradeDiffcult(float newSpeed)
	{
		this.speed = newSpeed;
	}

    public void Init(StageGoDown stage, float speed)
    {
        this.speed = speed;
        this.stage = stage;
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (stage.IsStart())
        {
            this.transform.position += new Vector3(0, this.speed * Time.fixedDeltaTime, 0);
        }
    }

    void Update()
    {
        if (this.transform.position.y > stage.top - 4)
        {
            Destroy(gameObject);
        }
    }
}
