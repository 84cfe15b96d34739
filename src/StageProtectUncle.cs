/*
 * Runs one side's stage in which enemies appear just outside the stage edges and head in at a
 * speed set by difficulty, around a figure placed at the stage's mid-height. Init stores the
 * camera, texts and timer, applies the starting difficulty, routes later timer upgrades back into
 * the difficulty step, turns off the border colliders and places the figure. Update counts down a
 * spawn timer while the stage is running and spawns a batch of one or two enemies each time it
 * runs out. SetLose stops the shared timer; Respawn resumes it and removes every child named
 * Enemy.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageProtectUncle : MonoBehaviour, IStage, ISetLose
{
    private GameStageBorder stageBorder = new GameStageBorder();
    private bool leftOrRight;
    private Camera stageCamera;
    public float top { get { return stageBorder.top; } }
    public float left { get { return stageBorder.left; } }
    public float right { get { return stageBorder.right; } }
    public float bottom { get { return stageBorder.bottom; } }
   
    public bool lineOrRotate = false;

    public GameObject enemyType;
    public GameObject uncle;

    private float loseTimer;

    private float genTimer;

    private bool isOver;
    private int diffcult = 0;

    private Text topText ;

    private Text bottomText;

    private float speed;

    private GameTimer gameTimer;

    private float genDuration;
    [HideInInspector]
    public bool isStartGame;

    public bool IsOver()
    {
        return isOver;
    }

    public void SetLose()
    {
        isOver = true;
        gameTimer.Stop();
    }

    void _SetLoseLater()
    {
        isOver = true;
    }

    public bool IsStart()
    {
        return isStartGame;
    }

    public GameTimer GetTimer()
    {
        return gameTimer;
    }

    public InputCtrlMode GetInputCtrlMode()
    {
        return new InputCtrlMode() { type = InputCtrlType.NoManaged };
    }

    /// <summary>
    /// Difficulty adds up and is capped at 10, so speed runs from 10 to 15 and the spawn interval
    /// from 1.8 to 1.3 seconds; for example, difficulty 4 gives speed 12 and an interval of 1.6.
    /// The new speed is broadcast to this object and its children, and no receiver is required.
    /// </summary>
    void UpgradeDiffcult(int diffcultAdd)
    {
        diffcult+= diffcultAdd;

        if (diffcult > 10)
        {
            diffcult = 10;
        }
        speed = 10 + diffcult * 0.5f;
        genDuration = 1.8f - diffcult * 0.05f;
        BroadcastMessage("MB_UpgradeDiffcult", speed,  SendMessageOptions.DontRequireReceiver);
    }
    // Use this for initialization
    public IStage Init(bool leftOrRight , Camera ca, Text topText, Text bottomText,int diffcult, GameTimer timer)
    {
        stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);   
        this.gameTimer = timer;
        UpgradeDiffcult(diffcult);
        // From here on, each timer upgrade calls back into UpgradeDiffcult with its increment.
        timer.onUpgrade = UpgradeDiffcult;


        genTimer = 0;

        stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
        // The borders are still created and drawn, but none of their four 2D colliders take part
        // in physics.
        stageBorder.topBorder.GetComponent<BoxCollider2D>().enabled = false;
        stageBorder.bottomBorder.GetComponent<BoxCollider2D>().enabled = false;
        stageBorder.leftBorder.GetComponent<BoxCollider2D>().enabled = false;
        stageBorder.rightBorder.GetComponent<BoxCollider2D>().enabled = false;
        GameStageBorder.SetCameraSize(ca);

        // The figure sits at x 0, halfway between top and bottom, with z 0.1.
        uncle.transform.position = new Vector3(0, (stageBorder.top + stageBorder.bottom) * 0.5f, 0.1f);
        StageUtils.SetLayer(leftOrRight, uncle);


        // This blanks the control description written a few steps earlier; Start then fills in the
        // tap hint.
        bottomText.text =   string.Empty;
        return this;

    }

	public void StartGame()
	{
        isStartGame = true;
        GameMain.inst.ShowDesc(leftOrRight, Lang.Get("TipProtectUncle"), 3f);
        
    }

	public void StopGame()
	{
        isStartGame = false;
        
	}
	void Start () {

        bottomText.text = Lang.Get("ProtectUncleTapEnemy");
    }

    void Update()
    {

        if (StageUtils.IsStageStop(this))
        {
            return;
        }



        // genTimer starts at 0, so the first batch spawns on the first frame the stage is running.
        genTimer -= Time.deltaTime;


        if (genTimer < 0)
        {
            _CreateEnemy();
            genTimer = genDuration;
        }
    }

    private void _CreateEnemy()
    {
        // The integer Random.Range excludes its upper bound, so each batch has 1 or 2 enemies.
        int count = Random.Range(1, 3);
        for (int i = 0; i < count; i++)
        {
            GameObject enemy = Instantiate(enemyType);
            enemy.transform.parent = transform;
            enemy.name = "Enemy";

            // Edge 0 is above the top, 1 below the bottom, 2 left of the left edge and 3 right of
            // the right edge, each 8 units outside.
            int edge = Random.Range(0, 4);

            float x = 0;
            float y = 0;
            switch (edge)
            {
                case 0:
                    x = Random.Range(left, right);
                    y = top + 8;
                    break;
                case 1:
                    x = Random.Range(left, right);
                    y = bottom - 8;
                    break;
                case 2:
                    y = Random.Range(bottom , top);
                    x = left - 8;
                    break;
                case 3:
                    y = Random.Range(bottom , top);
                    x = right + 8;
                    break;
            }
            enemy.transform.position = new Vector3(x, y, 0);
            StageUtils.SetLayer2(leftOrRight, enemy);
            // The last argument is 3 or 2, each with about even odds.
            enemy.GetComponent<ProtectEnemy>().Init(this, speed, leftOrRight, Random.Range(0, 100) < 50 ? 3 : 2);

        }
    }

	public void Respawn()
	{
        isOver = false;
        // This drops any Invoke calls still pending on this component.
        CancelInvoke();
        gameTimer.Resume();

        // Destruction is deferred to the end of the frame, so childCount and the indices stay
        // stable while the loop runs.
        for (int i = 0; i < transform.childCount; ++i)
		{
			 GameObject child = transform.GetChild(i).gameObject;
			if (child.name == "Enemy")
			{
                DestroyObject(child);
            }
        }
	}

}
