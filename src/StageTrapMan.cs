/*
 * Runs a platform stage in one half of the screen. Blocks rise from below the bottom edge,
 * alternating between the left and right walls, and the top border, tagged Trap, kills the man on
 * contact. Init sets the border tags, the difficulty speed and the timer callback, and Start
 * builds three opening blocks and places the man on them. Update adds a block each time the
 * previous one has risen its own height. Respawn drops the man above the newest block, leaving the
 * existing blocks in place.
 */
using UnityEngine;

public class StageTrapMan : MonoBehaviour, IStage, ISetLose {
  bool leftOrRight;
  [HideInInspector]
  public Camera stageCamera;
  public GameObject manType;
  public GameObject[] blocksSet;
  public Texture topTrapTexture;
  public PhysicsMaterial2D phyMat;

  TrapMan man;
  GameStageBorder stageBorder = new GameStageBorder();
  /// <summary>
  /// The most recently created block. Respawn places the man relative to its position.
  /// </summary>
  TrapBlock newBlock;
  /// <summary>
  /// Rise distance left before the next block. Each new block adds its own height, so consecutive
  /// blocks follow each other with no gap.
  /// </summary>
  float genDis;
  bool isOver;
  int diffcult;
  UnityEngine.UI.Text topText, bottomText;
  float speed;
  GameTimer gameTimer;
  /// <summary>
  /// The wall the next block attaches to: 0 is left, and 1 is right, mirrored by a -1 x scale. It
  /// flips after every block.
  /// </summary>
  int curType;

  [HideInInspector]
  public bool isStartGame;
  
  public float top { get { return stageBorder.top; } }
  public float left { get { return stageBorder.left; } }
  public float right { get { return stageBorder.right; } }
  public float bottom { get { return stageBorder.bottom; } }

  public bool IsOver() {
    return isOver;
  }
  /// <summary>
  /// Stops the timer and cancels any slow-down in GameMain straight away, but isOver only turns
  /// true 0.5 seconds later.
  /// </summary>
  public void SetLose() {
    gameTimer.Stop();
    GameMain.inst.CancalSlowDown();
    Invoke("_SetLoseLater", 0.5f);
  }

  void _SetLoseLater() {
    isOver = true;
  }

  public bool IsStart() {
    return isStartGame;
  }
  
  public GameTimer GetTimer() {
    return this.gameTimer;
  }

  public InputCtrlMode GetInputCtrlMode() {
    InputCtrlMode mode = new InputCtrlMode();
    mode.type = InputCtrlType.TwoButton;
    mode.button0ImageIdx = 0;
    mode.button1ImageIdx = 1;
    return mode;
  }
  
  /// <summary>
  /// Speed is 20 plus 1.2 per level, capped at level 10, which gives 32. The broadcast updates the
  /// speed of blocks already present.
  /// </summary>
  void UpgradeDiffcult(int diffcultAdd) {
    diffcult += diffcultAdd;
    if (diffcult > 10) {
      diffcult = 10; 
    }
    speed = 20 + diffcult * 1.2f;
    BroadcastMessage("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
  }

  public IStage Init(bool leftOrRight, UnityEngine.Camera ca, UnityEngine.UI.Text topText, UnityEngine.UI.Text bottomText, int diffcult, GameTimer timer) {
    this.stageCamera = ca;
    this.leftOrRight = leftOrRight;
    this.topText = topText;
    this.bottomText = bottomText;

    this.bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

    stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
    // The bottom collider is off so blocks can rise in from below. The top border tagged Trap is
    // what kills TrapMan, and the sides are tagged Wall.
    stageBorder.bottomBorder.tag = "Wall";
    stageBorder.bottomBorder.GetComponent<BoxCollider2D>().enabled = false;

    stageBorder.topBorder.tag = "Trap";
    stageBorder.leftBorder.tag = "Wall";
    stageBorder.rightBorder.tag = "Wall";

    GameStageBorder.SetCameraSize(ca);

    this.gameTimer = timer;

    UpgradeDiffcult(diffcult);
    timer.onUpgrade = this.UpgradeDiffcult;

    // Reset here, before Start runs, so the opening blocks begin on the left wall.
    genDis = 0;
    curType = 0;
    bottomText.text = string.Empty;
    return this;
  }
  /// <summary>
  /// Relies on Init having run first, because the opening blocks take speed and curType from it.
  /// </summary>
  void Start () {
    GameObject manObject = GameObject.Instantiate(manType);
    StageUtils.SetLayerUntouch(leftOrRight, manObject);
    manObject.transform.parent = this.transform;
    manObject.transform.position = _FirstCreate();
    man = manObject.GetComponent<TrapMan>();
    man.Init(this, leftOrRight);
  }

  public void StartGame() {
    this.isStartGame = true;
  }

  public void StopGame() {
    this.isStartGame = false;
  }

  /// <summary>
  /// Stacks three copies of the first prefab upward from the bottom edge, alternating walls. It
  /// returns the man's spawn point: 70 above the bottom and 20 inside the third block's wall. With
  /// curType 0 the blocks go left, right, left, so the man starts at left + 20. The lowest block
  /// becomes newBlock, and because genDis is still 0, the next Update adds a block below it
  /// straight away.
  /// </summary>
  Vector2 _FirstCreate() {
    float start = bottom;

    float spawnY = 0;
    float spawnX = 0;
    GameObject firstBlock = GameObject.Instantiate(blocksSet[0]);
    firstBlock.name = "TrapBlock";
    firstBlock.transform.parent = this.transform;
    firstBlock.GetComponent<TrapBlock>().Init(this, speed, leftOrRight);

    if(curType == 0) {
      firstBlock.transform.position = new Vector3(left, start, 0);
    } else {
      firstBlock.transform.position = new Vector3(right, start, 0);
      firstBlock.transform.localScale = new Vector3(-1, 1, 1);
    }
    curType = 1 - curType;
    spawnY = start + 70;
    start += firstBlock.GetComponent<TrapBlock>().height;

    newBlock = firstBlock.GetComponent<TrapBlock>();

    GameObject secondBlock = GameObject.Instantiate(blocksSet[0]);
    secondBlock.name = "TrapBlock";
    secondBlock.transform.parent = this.transform;
    secondBlock.GetComponent<TrapBlock>().Init(this, speed, leftOrRight);

    if(curType == 0) {
      secondBlock.transform.position = new Vector3(left, start, 0);
    } else {
      secondBlock.transform.position = new Vector3(right, start, 0);
      secondBlock.transform.localScale = new Vector3(-1, 1, 1);
    }
    curType = 1 - curType;
    
    start += secondBlock.GetComponent<TrapBlock>().height;

    GameObject thirdBlock = GameObject.Instantiate(blocksSet[0]);
    thirdBlock.name = "TrapBlock";
    thirdBlock.transform.parent = this.transform;
    thirdBlock.GetComponent<TrapBlock>().Init(this, speed, leftOrRight);

    if(curType == 0) {
      thirdBlock.transform.position = new Vector3(left, start, 0);
      spawnX = left + 20;
    } else {
      thirdBlock.transform.position = new Vector3(right, start, 0);
      thirdBlock.transform.localScale = new Vector3(-1, 1, 1);
      spawnX = right - 20;
    }
    curType = 1 - curType;

    return new Vector2(spawnX, spawnY);
  }

  /// <summary>
  /// Picks a random prefab and places it its own height below the bottom edge. It returns that
  /// height so Update waits until the block has risen that far; a height of 60 at speed 20 means
  /// the next block comes 3 seconds later.
  /// </summary>
  float _CreateBlock() {
    int n = Random.Range(0, blocksSet.Length);
    GameObject go = GameObject.Instantiate(blocksSet[n]);
    go.name = "TrapBlock";
    go.transform.parent = this.transform;
    go.GetComponent<TrapBlock>().Init(this, speed, leftOrRight);
    if(curType == 0) {
      go.transform.position = new Vector3(left, bottom - go.GetComponent<TrapBlock>().height, 0);
    } else {
      go.transform.position = new Vector3(right, bottom - go.GetComponent<TrapBlock>().height, 0);
      go.transform.localScale = new Vector3(-1, 1, 1);
    }
    curType = 1 - curType;
    newBlock = go.GetComponent<TrapBlock>();
    StageUtils.SetLayer(leftOrRight, go);
    return go.GetComponent<TrapBlock>().height;
  }

  void Update () {
    if (StageUtils.IsStageStop(this)) {
      return;
    }

    genDis -= speed * Time.deltaTime;
    // genDis may be negative when the height is added, so any overshoot carries over.
    if (genDis < 0) {
      genDis += _CreateBlock();
    }
  }
  
  /// <summary>
  /// The man is placed 100 above the newest block's position. curType has already flipped after
  /// that block, so the man lands 20 inside the wall that block is attached to.
  /// </summary>
  public void Respawn() {
    this.isOver = false;
    CancelInvoke();
    gameTimer.Resume();
    if(curType == 0) {
      man.Respawn(new Vector3(right - 20, this.newBlock.transform.position.y + 100));
    } else {
      man.Respawn(new Vector3(left + 20, this.newBlock.transform.position.y + 100));
    }
  }
}
