/*
 * Runs a vertical shooter in one half of the screen, picked by leftOrRight. Init builds the
 * border, applies the starting difficulty, hooks the timer's upgrade callback and spawns the
 * player ship. StartGame then starts automatic firing. After a first-time tip pause, Update spawns
 * a row of enemies and stones each time 30.8 units of distance have scrolled by. Spawned objects
 * are parented under this stage and receive it in their Init, and speed changes reach them through
 * MB_UpgradeDiffcult broadcasts. SetLose stops the timer and marks the stage over, and Respawn
 * clears the hazards and rebuilds the ship.
 */
using UnityEngine;

public class StageSpace : MonoBehaviour, IStage {
  bool leftOrRight;
  Camera stageCamera;
  public GameObject[] stoneType;
  public GameObject playerType, enemyType, bulletType;
  public GameObject explodeEffect;
  GameObject playerShip;
  /// <summary>
  /// Supplies the top, left, right and bottom edges used for spawning, for clamping the ship and
  /// for despawning stones. Its colliders are switched off in Init, so it only marks bounds.
  /// </summary>
  GameStageBorder stageBorder = new GameStageBorder();
  bool isOver;
  int diffcult;
  UnityEngine.UI.Text topText, bottomText;
  GameTimer gameTimer;
  float enemySpeed;
  bool tipsShown;
  bool tipsInShow;
  bool isStartGame;
  public bool useButton = true;

  /// <summary>
  /// Units per second the ship moves while a button is held. The touch path ignores it and moves by
  /// the raw drag delta.
  /// </summary>
  float myShipSpeed = 160.0f;

	public float top { get { return stageBorder.top; } }
	public float left { get { return stageBorder.left; } }
	public float right { get { return stageBorder.right; } }
	public float bottom { get { return stageBorder.bottom; } }

  public void CreateExplode(Vector2 position) {
    GameObject go = GameObject.Instantiate(explodeEffect);
    StageUtils.SetLayer(leftOrRight, go);
    go.transform.parent = this.transform;
    // A z of -0.01 puts the effect just in front of sprites placed at z 0.
    go.transform.position = new Vector3(position.x, position.y, -0.01f);
  }
  
  /// <summary>
  /// With atOnce false, the timer stops now but isOver only turns true 0.5 seconds later through
  /// _SetLoseDelay. Stone uses this delayed path when it hits the ship.
  /// </summary>
  public void SetLose(bool atOnce) {
    if (atOnce) {
      isOver = true;
      gameTimer.Stop();
    } else {
      Invoke("_SetLoseDelay", 0.5f);
      gameTimer.Stop();
    }
  }
  void _SetLoseDelay() {
    isOver = true;
  }

  public float GetBottom() {
    return this.bottom;
  }

  public bool IsStart() {
    return isStartGame;
  }
  public bool IsOver() {
    return isOver;
  }
  
  public GameTimer GetTimer() {
    return this.gameTimer;
  }

  /// <summary>
  /// Spawns one row above the top edge across 12 equal lanes. For example, with left -160 and right
  /// 160 each lane is about 26.7 wide, and lane 0 is centred at about -146.7. Enemies and stones
  /// share indexLine, so stones only land in lanes the enemies left free.
  /// </summary>
  void _CreateEnemy() {
    int count = 12;

    float width = ( this.right - this.left ) / count; 
    float start = this.left + width/2.0f; 

    bool[] indexLine = new bool[count];
    int enemyCount, stoneCount;
    
    // A roll from 0 to 99 picks the enemy count band, and each difficulty level widens the lower
    // bands by half a point. Integer Random.Range excludes its max, so Range(3, 5) gives 3 or 4.
    // At difficulty 10 the bands end at 10, 30 and 80, so a roll of 8 gives 3 or 4 enemies and a
    // roll of 80 gives none.
    enemyCount = Random.Range(0, 100);
    if (enemyCount < 5 + diffcult * 0.5) {
      enemyCount = Random.Range(3, 5);
    } else if (enemyCount < 25 + diffcult * 0.5 ) {
      enemyCount = Random.Range(2, 4);
    } else if (enemyCount < 75 + diffcult * 0.5 ) {
      enemyCount = Random.Range(1, 3);
    } else {
      enemyCount = 0;
    }

    // A taken lane gets up to two re-rolls. If it is still taken, this object is skipped, so a row
    // can hold fewer than enemyCount.
    for (int i = 0; i < enemyCount; ++i) {
      int index = Random.Range(0, count);
      if (indexLine[index] == true) {
        index = Random.Range(0, count);
      }
      if (indexLine[index] == true) {
        index = Random.Range(0, count);
      }
      if (indexLine[index] == true) {
        continue;
      }
      GameObject go = GameObject.Instantiate(enemyType);
      go.transform.parent = this.transform;
      go.name = "EnemyShip";
      // Placed 20 units above the top edge so the object enters from beyond the visible bounds.
      go.transform.position = new Vector3(start + width * index, this.top + 20, 0);
      go.GetComponent<EnemyShip>().Init(this, enemySpeed);
      go.transform.localScale *= 1.2f;
      
      StageUtils.SetLayerUntouch(leftOrRight, go);
      indexLine[index] = true;
    }

    // Stone bands are 10, 20 and 70 plus 1.5 per level. At difficulty 10 they become 25, 35 and
    // 85, so a roll of 85 or more gives a row with no stones.
    stoneCount = Random.Range(0, 100);
    if (stoneCount < 10 + diffcult * 1.5) {
      stoneCount = Random.Range(3, 5);
    } else if (stoneCount < 20 + diffcult * 1.5 ) {
      stoneCount = Random.Range(2, 4);
    } else if (stoneCount < 70 + diffcult * 1.5 ) {
      stoneCount = Random.Range(1, 3);
    } else {
      stoneCount = 0;
    }

    for (int i = 0; i < stoneCount; ++i) {
      int index = Random.Range(0, count);
      if (indexLine[index] == true) {
        index = Random.Range(0, count);
      }
      if (indexLine[index] == true) {
        index = Random.Range(0, count);
      }
      if (indexLine[index] == true) {
        continue;
      }
      // Each stone takes a random prefab from stoneType.
      GameObject go = GameObject.Instantiate(stoneType[Random.Range(0, stoneType.Length)]);
      go.transform.parent = this.transform;
      go.name = "Stone";
      go.transform.localScale *= 1.2f;
      go.transform.position = new Vector3(start + width*index, this.top + 20, 0);
      go.GetComponent<Stone>().Init(this, enemySpeed);
      StageUtils.SetLayerUntouch(leftOrRight, go);
      indexLine[index] = true;
    }



  }

  /// <summary>
  /// Runs every 0.25 seconds through InvokeRepeating once StartGame is called. It does nothing
  /// after the ship is destroyed, and otherwise puts the bullet 16 units above the ship.
  /// </summary>
  void _Fire() {
    if (playerShip == null) {
      return;
    }
    GameObject go = GameObject.Instantiate(bulletType);
    go.transform.parent = this.transform;
    go.name = "Bullet"; 
    go.transform.position = playerShip.transform.position + new Vector3(0, 16, 0);
    StageUtils.SetLayerUntouch(leftOrRight, go);
    go.GetComponent<Bullet>().Init(this);
  }

  /// <summary>
  /// Distance left before the next row. Update lowers it by enemySpeed per second and adds 30.8
  /// after each row.
  /// </summary>
  float genDis;

	/// <summary>
	/// Adds to the difficulty, caps it at 10 and recomputes speed as 17.5 plus 2 per level, a range
	/// of 17.5 to 37.5. For example, a level of 8 plus 3 gives 11, which is clamped to 10, so the
	/// speed is 37.5.
	/// </summary>
	void UpgradeDiffcult(int diffcultAdd) {
    diffcult +=diffcultAdd;
    if (diffcult > 10) {
      diffcult = 10; 
    }
    enemySpeed = 17.5f + diffcult * 2;
    // DontRequireReceiver lets children without an MB_UpgradeDiffcult handler be skipped without
    // error.
    BroadcastMessage("MB_UpgradeDiffcult", enemySpeed, SendMessageOptions.DontRequireReceiver);
  }

  public IStage Init(bool leftOrRight,UnityEngine.Camera ca, UnityEngine.UI.Text topText, UnityEngine.UI.Text bottomText, int diffcult, GameTimer timer) {
    this.stageCamera = ca;
    this.leftOrRight = leftOrRight;
    this.topText = topText;
    this.bottomText = bottomText;

    this.bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

    stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
    GameStageBorder.SetCameraSize(ca);


    // With the border colliders off, nothing bounces off the edges. The ship is kept inside by
    // clamping in the input handlers instead.
    this.stageBorder.topBorder.GetComponent<BoxCollider2D>().enabled = false;
    this.stageBorder.bottomBorder.GetComponent<BoxCollider2D>().enabled = false;
    this.stageBorder.leftBorder.GetComponent<BoxCollider2D>().enabled = false;
    this.stageBorder.rightBorder.GetComponent<BoxCollider2D>().enabled = false;

    this.gameTimer = timer;

    // Sets the starting difficulty through the same path later upgrades use, so enemySpeed is
    // ready before anything spawns. Assigning onUpgrade replaces any earlier callback on this
    // timer.
    UpgradeDiffcult(diffcult);
    timer.onUpgrade = this.UpgradeDiffcult;

    this.playerShip = GameObject.Instantiate(playerType);
    Vector3 v = new Vector3();
    v.x = 0;
    // The ship starts at x 0, 16 units above the bottom edge. Respawn repeats this same placement.
    v.y = stageBorder.bottom + 16;
    v.z = 0;
    playerShip.name = "PlayerShip";
    playerShip.transform.position = v;
    playerShip.transform.parent = this.transform;
    this.playerShip.transform.localScale *= 1.2f;
    StageUtils.SetLayer(leftOrRight, playerShip);
    // Index 0 colours the left side's ship and index 1 the right side's.
    playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
    return this;
  }


  /// <summary>
  /// Zeroing genDis makes the first row spawn on the next Update that is not held back. Firing
  /// begins after 2.75 seconds. Tips show only on the first StartGame, and while they are up Update
  /// holds row spawning for 2.5 seconds.
  /// </summary>
  public void StartGame() {
    genDis = 0;
    InvokeRepeating("_Fire", 2.75f, 0.25f);
    isStartGame = true;
    if(tipsShown == false) {
      tipsInShow = true;
      StageUtils.ShowTips(this, leftOrRight);
      Invoke("_TipsHide", 2.5f);
    }
    tipsShown = true;
  }
  void _TipsHide() {
    tipsInShow = false;
  }
  
  /// <summary>
  /// Stops the automatic fire. Clearing isStartGame also freezes Stone objects, because their
  /// Update checks IsStart.
  /// </summary>
  public void StopGame() {
    CancelInvoke("_CreateEnemy");
    CancelInvoke("_Fire");
    isStartGame = false;
  }


  /// <summary>
  /// useButton chooses between hold-to-move buttons and horizontal drag. Both sets of callbacks are
  /// filled either way: button 0 moves left and button 1 moves right.
  /// </summary>
  public InputCtrlMode GetInputCtrlMode() {
    InputCtrlMode mode = new InputCtrlMode();
    if (useButton) {
      mode.type = InputCtrlType.TwoButton;
    } else {
      mode.type = InputCtrlType.TouchMoveRL;
    }
    mode.onTouchMoveRL = _OnTouchMove;
    mode.button0ImageIdx = 0;
    mode.button1ImageIdx = 1;
    mode.onButton0Press = _OnLeftButtonPressed;
    mode.onButton1Press = _OnRightButtonPressed;
    return mode;
  }
  /// <summary>
  /// At enemySpeed 17.5 the 30.8 spacing takes about 1.76 seconds, so a new row appears roughly
  /// that often. At 37.5 a row appears about every 0.82 seconds.
  /// </summary>
  void Update () {
    if (StageUtils.IsStageStop(this)) {
      return;
    }

    if (!tipsInShow) {
      genDis -= enemySpeed * Time.deltaTime;

      if (genDis < 0) {
        _CreateEnemy();   
        // Adding instead of resetting keeps any overshoot, so the spacing stays at 30.8 even when
        // frame times vary.
        genDis += 30.8f;
      }

    }
  }

  void _OnLeftButtonPressed() {
    if (StageUtils.IsStageStop(this)) {
      return;
    }
    if (playerShip == null) {
      return;
    }
    // Moves by speed times frame time, then clamps x to 16 units inside each edge. At 160 units
    // per second and a 1/60 second frame, each step is about 2.67 units.
    Vector3 v = playerShip.transform.position + new Vector3(-Time.deltaTime * myShipSpeed, 0, 0);
    v.x = Mathf.Clamp(v.x, left + 16, right - 16);
    playerShip.transform.position = v;
  }
  void _OnRightButtonPressed() {
    if (StageUtils.IsStageStop(this)) {
      return;
    }
    if (playerShip == null) {
      return;
    }
    Vector3 v = playerShip.transform.position + new Vector3(Time.deltaTime * myShipSpeed, 0, 0);
    v.x = Mathf.Clamp(v.x, left + 16, right - 16);
    playerShip.transform.position = v;
  }

  void _OnTouchMove(float deltaX) {
    if (StageUtils.IsStageStop(this)) {
      return;
    }
    if (playerShip == null) {
      return;
    }
    float mm = 1.0f;
    // deltaX is applied one to one in world units, with the same 16-unit margin as the buttons.
    Vector3 v = playerShip.transform.position + new Vector3(deltaX * mm, 0, 0);
    v.x = Mathf.Clamp(v.x, left + 16, right - 16);
    playerShip.transform.position = v;
  }
  

  /// <summary>
  /// Destroys only children named EnemyShip or Stone, so bullets and explosion effects remain. It
  /// then clears isOver, cancels every pending Invoke (including fire and the delayed lose),
  /// resumes the timer and builds a new ship the same way Init does. Firing only restarts when
  /// StartGame is called again.
  /// </summary>
  public void Respawn() {
    for (int i = 0; i < transform.childCount; ++i) {
      if (transform.GetChild(i).name == "EnemyShip" || transform.GetChild(i).name == "Stone") {
        GameObject.DestroyObject(transform.GetChild(i).gameObject);
      }
    }
    if (this.playerShip != null) {
      GameObject.DestroyObject(this.playerShip);
    }


    this.isOver = false;
    CancelInvoke();
    gameTimer.Resume();

    this.playerShip = GameObject.Instantiate(playerType);
    Vector3 v = new Vector3();
    v.x = 0;
    v.y = stageBorder.bottom + 16;
    v.z = 0;
    playerShip.name = "PlayerShip";
    playerShip.transform.position = v;
    playerShip.transform.parent = this.transform;
    this.playerShip.transform.localScale *= 1.2f;
    StageUtils.SetLayer(leftOrRight, playerShip);
    playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
  }
}
