/*
 * Runs a tap-to-shoot stage: enemies spawn above the top at a difficulty-set interval and are
 * given a speed and a y just above the red line, each tap fires from a limited bullet supply, and
 * AddBullet grants more with a floating text. Difficulty comes from Init and later from the
 * timer's onUpgrade callback. The stage is over once bullets run out with none in flight, or 0.5 s
 * after SetLose; Respawn clears enemies, texts and bullets and resumes the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageShooter : MonoBehaviour, IStage, ISetLose
{
	private bool leftOrRight;
	private Camera stageCamera;

	public bool lineOrRotate;
	public TextMesh riskText;
	private GameStageBorder stageBorder = new GameStageBorder();

	public Transform bulletsNode;
	public Shooter shooter;

	public GameObject enemyType;
	public GameObject bulletAddTextType;
	public GameObject aimLineType;
	public GameObject line;
	
	private float loseTimer;
	private float genTimer;
	
	private bool isOver;
	private int diffcult;
	
	private Text topText;
	private Text bottomText;

	private float speed;
	private GameTimer gameTimer;
	private float genDuration;
	
	// ------ IStage ---------
	public float top { get { return stageBorder.top; } }
	public float left { get { return stageBorder.left; } }
	public float right { get { return stageBorder.right; } }
	public float bottom { get { return stageBorder.bottom; } }
	
	public bool IsOver()
	{
		return isOver;
	}

	[HideInInspector]
	public bool isStartGame;

	/// <summary>
	/// The timer stops at once, but the stage reports over only 0.5 s later.
	/// </summary>
	public void SetLose()
	{
		gameTimer.Stop();
		Invoke("_SetLoseLater", 0.5f);
	}
	
	private void _SetLoseLater()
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
		var ctrl = new InputCtrlMode() { type = InputCtrlType.Tap, onTap = OnTap };
		return ctrl;
	}
	
	/// <summary>
	/// Difficulty accumulates and is capped at 10. In line mode level 4 gives enemy speed 15.2,
	/// shooter speed 155 and a spawn every 50/15.2 ≈ 3.3 s; otherwise level 0 gives 10, 100 and 5
	/// s. The new speed is broadcast to child objects, with no error if none handle it.
	/// </summary>
	private void UpgradeDiffcult(int diffcultAdd)
	{
		diffcult += diffcultAdd;
		if(diffcult > 10)
		{
			diffcult = 10;
		}
		if(lineOrRotate)
		{
			speed = (12f + diffcult * 0.8f);
			shooter.speed = 125f + diffcult * 7.5f;
		}
		else
		{
			speed = (10f + diffcult * 0.5f);
			shooter.speed = 100f + diffcult * 7.5f;
		}
		genDuration = 50f / speed;
		BroadcastMessage("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
	}

	public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
	{
		stageCamera = ca;
		this.leftOrRight = leftOrRight;
		
		this.topText = topText;
		this.bottomText = bottomText;
		bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);
		
		stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
		GameStageBorder.SetCameraSize(ca);
		
		gameTimer = timer;
		UpgradeDiffcult(diffcult);
		timer.onUpgrade = UpgradeDiffcult;
		// Zero makes the first spawn happen on the first running frame.
		genTimer = 0;
		
		// Border colliders are turned off, so nothing collides with the stage edges.
		stageBorder.leftBorder.GetComponent<BoxCollider2D>().enabled = false;
		stageBorder.rightBorder.GetComponent<BoxCollider2D>().enabled = false;
		stageBorder.topBorder.GetComponent<BoxCollider2D>().enabled = false;
		stageBorder.bottomBorder.GetComponent<BoxCollider2D>().enabled = false;
		
		riskText.transform.position = new Vector3(0, bottom + 30, 0);
		// The red line sits 24 above the bottom and spans the stage width minus 30.
		line.transform.position = new Vector3(0, bottom + 24, 0);
		line.GetComponent<Quad>().width = right - left - 30;
		StageUtils.SetLayer(leftOrRight, line);
		StageUtils.SetLayer(leftOrRight, riskText.gameObject);
		
		shooter.transform.position = new Vector3(0, bottom, 0);
		
		GameObject aimLine = Instantiate(aimLineType);
		aimLine.transform.name = "AimLine";
		aimLine.transform.parent = shooter.transform;
		StageUtils.SetLayerUntouch(leftOrRight, aimLine);
		var quad = aimLine.GetComponent<Quad>();
		quad.width = 1f;
		// The aim line is 90% of the stage height; raising its centre by half that plus 18 makes
		// it start 18 units above the shooter.
		quad.height = (top - bottom) * 0.9f;
		quad.transform.localPosition = new Vector3(0, quad.height / 2 + 18f, -0.9f);
		
		// Shooter movement stays 15 units inside each side.
		shooter.Init(this, leftOrRight, left + 15, right - 15, bulletsNode, lineOrRotate);
		StageUtils.SetLayer(leftOrRight, shooter.gameObject);
		
		return this;
	}

	public void StartGame()
	{
		isStartGame = true;
	}
	
	public void StopGame()
	{
		isStartGame = false;
	}

	void Start()
	{
		line.GetComponent<Quad>().material.color = new Color(1, 0, 0, 0.75f);
		
		// Copies one horizontal inset onto the other so the centred text is symmetric; which side
		// is copied depends on leftOrRight.
		if(leftOrRight)
		{
			topText.alignment = TextAnchor.MiddleCenter;
			
			topText.GetComponent<RectTransform>().offsetMin = new Vector2(-topText.GetComponent<RectTransform>().offsetMax.x, topText.GetComponent<RectTransform>().offsetMin.y);
		}
		else
		{
			topText.alignment = TextAnchor.MiddleCenter;
			topText.GetComponent<RectTransform>().offsetMax = new Vector2(-topText.GetComponent<RectTransform>().offsetMin.x, topText.GetComponent<RectTransform>().offsetMax.y);
		}
	}
	
	void Update()
	{
		// The bullet count is redrawn even while the stage is stopped, in red at 3 or fewer.
		string t;
		if(shooter.bulletCount <= 3)
			t = "<color=red>" + shooter.bulletCount.ToString("D2") + "</color>";
		else
			t = "<color=#ffaa00ff>" + shooter.bulletCount.ToString("D2") + "</color>";
		topText.text = Lang.Get("Bullet") + " : " + t;
		
		if(StageUtils.IsStageStop(this))
			return;
		
		// Losing needs no bullets left and none in flight for over 0.5 s in a row; any frame with
		// a bullet resets the wait.
		if(shooter.bulletCount <= 0 && bulletsNode.childCount == 0)
		{
			loseTimer += Time.deltaTime;
			if(loseTimer > 0.5f)
			{
				isOver = true;
				gameTimer.Stop();
			}
		}
		else
		{
			loseTimer = 0;
		}
		
		genTimer -= Time.deltaTime;
		if(genTimer < 0)
		{
			_CreateEnemy();
			genTimer = genDuration;
		}
	}
	
	private void _CreateEnemy()
	{
		// 85% of spawns are one enemy anywhere within a 25-unit margin; the rest are a pair, one
		// left of x = −30 and one right of x = 30, leaving the centre clear. Each enemy gets 1
		// (70%) or 2 as its fourth argument.
		if(Random.Range(0, 100) < 85)
		{
			GameObject enemy = Instantiate(enemyType);
			enemy.transform.parent = transform;
			enemy.transform.name = "Enemy";
	
			float x = Random.Range(left + 25, right - 25);
			enemy.transform.position = new Vector3(x, top + 8, 0);
			StageUtils.SetLayer2(leftOrRight, enemy);
			enemy.GetComponent<ShooterEnemy>().Init(this, speed, leftOrRight, Random.Range(0,100) < 70 ? 1 : 2, line.transform.position.y + 8);
		}
		else
		{
			GameObject enemyL = Instantiate(enemyType);
			enemyL.transform.parent = transform;
			enemyL.transform.name = "Enemy";
			
			float xl = Random.Range(left + 25 , -30);
			enemyL.transform.position = new Vector3(xl, top + 8, 0);
			StageUtils.SetLayer2(leftOrRight, enemyL);
			enemyL.GetComponent<ShooterEnemy>().Init(this, speed, leftOrRight, Random.Range(0,100) < 70 ? 1 : 2, line.transform.position.y + 8);
			
			GameObject enemyR = Instantiate(enemyType);
			enemyR.transform.parent = transform;
			enemyR.transform.name = "Enemy";
			
			float xr = Random.Range(30, right - 25);
			enemyR.transform.position = new Vector3(xr, top + 8, 0);
			StageUtils.SetLayer2(leftOrRight, enemyR);
			enemyR.GetComponent<ShooterEnemy>().Init(this, speed, leftOrRight, Random.Range(0,100) < 70 ? 1 : 2, line.transform.position.y + 8);
		}
	}
	
	/// <summary>
	/// Life 2 grants 2 bullets, or 4 as a 30% double; any other life grants 1, or 2 doubled. The
	/// text turns green when doubled.
	/// </summary>
	public void AddBullet(int life, Vector3 pos)
	{
		int addCount = 0;
		bool isDouble = false;
		if(life == 2)
		{
			int r = Random.Range(0, 100);
			if( r < 30)
			{
				addCount = 4;
				isDouble = true;
			}
			else
			{
				addCount = 2;
			}
		}
		else
		{
			int r = Random.Range(0, 100);
			if( r < 30)
			{
				addCount = 2;
				isDouble = true;
			}
			else
			{
				addCount = 1;
			}
		}
		shooter.bulletCount += addCount;
		
		GameObject text = Instantiate(bulletAddTextType);
		StageUtils.SetLayer(leftOrRight, text);
		text.name = "AddText";
		text.transform.parent = transform;
		text.transform.position = pos + new Vector3(0, 0, -3);
		string append = isDouble ? "(" + Lang.Get("Double") + ") " : " ";
		
		text.GetComponent<TextMesh>().text = Lang.Get("Bullet") + append + "+" + addCount;
		text.GetComponent<TextMesh>().color = isDouble ? Color.green : new Color(1f, 0.6666667f, 0f);
	}
	
	private void OnTap(float x, float y)
	{
		if(StageUtils.IsStageStop(this))
			return;

		shooter.Shoot();
	}
	
	public void Respawn()
	{
		shooter.Respawn();

		// Destruction is deferred to the end of the frame, so child indices stay valid while
		// looping.
		for(int i = 0;i < transform.childCount;++i)
		{
			if(transform.GetChild(i).name == "Enemy" || transform.GetChild(i).name == "AddText")
				DestroyObject(transform.GetChild(i).gameObject);
		}

		for(int i = 0;i < bulletsNode.childCount;++i)
		{
			DestroyObject(bulletsNode.GetChild(i).gameObject);
		}
		isOver = false;
		// Cancels a pending _SetLoseLater so the respawned stage is not marked over.
		CancelInvoke();
		gameTimer.Resume();
	}
}
