/*
 * Runs a dodging stage in which the player's ship sits in one of gridCount lanes and shifts one
 * lane per button press while rows of stones scroll toward it. Init and Respawn lay out the lanes,
 * put the ship in the middle lane and spawn a first row. After that, Update spawns a new row each
 * time the scroll covers one gridSize. Each row's open lanes come from _GetNewState, which shifts
 * the open lanes of lastState sideways, and _CreateStone spawns stones for Block cells. upDownCtrl
 * turns the whole layout from vertical scrolling to horizontal.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageShipFly : MonoBehaviour, IStage {

    const float myShipSpeed = 400f;

    /// <summary>
    /// Selects the player side: it picks the layers and the ship colour index, 0 or 1.
    /// </summary>
    bool leftOrRight;
    Camera stageCamera;
    /// <summary>
    /// When true there are 9 horizontal lanes, stones enter past the right edge and the ship sits
    /// at the left; otherwise there are 7 columns, stones enter above the top and the ship sits at
    /// the bottom.
    /// </summary>
    public bool upDownCtrl;
    int gridCount;
    float gridSize;
    /// <summary>
    /// Lane states of the most recently spawned row, one per lane; _GetNewState derives the next
    /// row from it.
    /// </summary>
    int[] lastState;

    public GameObject playerType;
    public GameObject explodeEffect;
    public GameObject gridType;
    public Texture[] gridTex;

    GameStageBorder stageBorder = new GameStageBorder();
    public float top {
        get {
            return stageBorder.top;
        }
    }

    public float left {
        get {
            return stageBorder.left;
        }
    }

    public float right {
        get {
            return stageBorder.right;
        }
    }

    public float bottom {
        get {
            return stageBorder.bottom;
        }
    }

    GameObject playerShip;

    bool isOver;
    int diffcult;

    Text topText;
    Text bottomText;
    /// <summary>
    /// Scroll speed in units per second, shared with every stone and set by UpgradeDiffcult.
    /// </summary>
    float speed;

    int curGrid;
    /// <summary>
    /// Lane the ship is moving to, or -1 when idle; while it is set, button presses are ignored.
    /// </summary>
    int dstGrid;

    public float GetBottom() {
        return bottom;
    }

    [HideInInspector]
    public bool isStartGame;

    public bool IsStart() {
        return isStartGame;
    }

    /// <summary>
    /// Distance left to scroll before the next row spawns; it starts at gridSize, so consecutive
    /// rows touch.
    /// </summary>
    float genDis;
    GameTimer gameTimer;

    public bool IsOver() {
        return isOver;
    }

    public GameTimer GetTimer() {
        return gameTimer;
    }

    public void CreateExplode(Vector2 position) {
        GameObject effect = Instantiate(explodeEffect);
        StageUtils.SetLayer(leftOrRight, effect);
        effect.transform.parent = transform;
        effect.transform.position = new Vector3(position.x, position.y, -0.01f);
    }

    public void SetLose(bool atOnce = false) {
        if (atOnce) {
            isOver = true;
        } else {
            // The lose state lands 0.5s later; Respawn's CancelInvoke drops one still pending.
            Invoke("_SetLoseDelay", 0.5f);
        }
    }

    void _SetLoseDelay() {
        isOver = true;
    }

    /// <summary>
    /// Spawns one row at farEdge - gridSize; only Block cells get a stone, and each one is skipped
    /// with 15% chance, so rows can have extra gaps.
    /// </summary>
    void _CreateStone(float farEdge, int[] state) {
        // pos is the row's near edge and stones are centred at pos + gridSize/2; with farEdge =
        // top + gridSize the centre is top + gridSize/2, just past the border.
        float pos = farEdge - gridSize;

        for (int i = 0; i < gridCount; ++i) {
            if (state[i] == (int)GridState.Block) {

                if (Random.Range(0, 100) < 15) {
                    continue;
                }

                GameObject grid = Instantiate(gridType);
                grid.transform.parent = transform;
                grid.name = "Grid";
                grid.transform.position = upDownCtrl ? new Vector3(pos + gridSize / 2, GetPos(i), 1) : new Vector3(GetPos(i), pos + gridSize / 2, 1);
                grid.GetComponent<ShipFlyGrid>().Init(this, speed, upDownCtrl);
                grid.GetComponent<Quad>().width = gridSize;
                grid.GetComponent<Quad>().height = gridSize;
                grid.GetComponent<CircleCollider2D>().radius = gridSize * 0.4f;
                grid.GetComponent<Quad>().material.mainTexture = gridTex[Random.Range(0, gridTex.Length)];
                // The random texture and quarter-turn rotation only vary the look.
                grid.transform.eulerAngles = new Vector3(0, 0, Random.Range(0, 4) * 90);

                StageUtils.SetLayerUntouch(leftOrRight, grid);
            }
        }
    }

    /// <summary>
    /// Each open lane of lastState may drift to a neighbour whose lastState value is not None;
    /// cells not written keep the array default 0.
    /// </summary>
    int[] _GetNewState() {
        int[] state = new int[gridCount];

        for (int i = 0; i < gridCount; ++i) {
            if (lastState[i] == (int)GridState.Space) {

                bool leftOk = false;
                bool rightOk = false;

                if (i - 1 >= 0 && lastState[i - 1] != (int)GridState.None) {
                    leftOk = true;
                }

                if (i + 1 < gridCount && lastState[i + 1] != (int)GridState.None) {
                    rightOk = true;
                }

                float leftPer = 50;
                float rightPer = 50;

                // This biases drift toward the middle: with 7 lanes (half = 3), lane 1 gets
                // rightPer 60, lane 5 gets leftPer 60 and lane 3 stays 50/50.
                if (i < gridCount / 2) {
                    rightPer += (gridCount / 2 - i) * 5;
                }

                if (i > gridCount / 2) {
                    leftPer += (i - gridCount / 2) * 5; ;
                }

                bool canMoveLeftRight = false;

                // Both rolls can succeed, which splits one open lane into two; if neither succeeds
                // the lane stays open in place.
                if (leftOk) {
                    int v = Random.Range(0, 100);
                    if (v < leftPer) {
                        state[i - 1] = (int)GridState.Space;
                        state[i] = (int)GridState.None;
                        canMoveLeftRight = true;
                    }
                }

                if (rightOk) {
                    int v = Random.Range(0, 100);
                    if (v < rightPer) {
                        state[i + 1] = (int)GridState.Space;
                        state[i] = (int)GridState.None;
                        canMoveLeftRight = true;
                    }
                }

                if (!canMoveLeftRight) {
                    state[i] = (int)GridState.Space;
                }
            }
        }

        return state;
    }

    void _CreateStoneAuto() {
        float pos = upDownCtrl ? right + gridSize : top + gridSize;
        int[] state = _GetNewState();
        _CreateStone(pos, state);
        // The row just spawned becomes the base for the next one.
        lastState = state;
    }

    float GetPos(int grid) {
        if (upDownCtrl) {
            // With upDownCtrl, lanes count downward from top. Otherwise, with left -175 and
            // gridSize 50, lane 3 is at -175+150+25 = 0.
            return top - grid * gridSize - gridSize / 2f;
        } else {
            return left + grid * gridSize + gridSize / 2f;
        }
    }

    void UpgradeDiffcult(int diffcultAdd) {
        diffcult += diffcultAdd;
        if (diffcult > 10) {
            diffcult = 10;
        }

        // For example, difficulty 4 gives 55, and the cap of 10 gives at most 85; the broadcast
        // pushes the new speed to every existing stone.
        speed = 35 + diffcult * 5f;
        BroadcastMessage("MB_UpgradeDiffcult", speed, SendMessageOptions.DontRequireReceiver);
    }

    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer) {
        stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

        stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
        GameStageBorder.SetCameraSize(ca);

        this.gameTimer = timer;
        // This must run before the first _CreateStone below, which hands speed to the new stones.
        UpgradeDiffcult(diffcult);
        timer.onUpgrade = UpgradeDiffcult;

        if (!upDownCtrl) {
            gridCount = 7;
            // The lanes span exactly the border width (or height below).
            gridSize = (right - left) / gridCount;
        } else {
            gridCount = 9;
            gridSize = (top - bottom) / gridCount;
        }
        lastState = new int[gridCount];

        playerShip = Instantiate(playerType);
        // This is the middle lane: 3 of 7, or 4 of 9.
        curGrid = gridCount / 2;
        dstGrid = -1;
        var pos = new Vector3();
        playerShip.transform.name = "PlayerShip";
        playerShip.transform.parent = transform;

        if (!upDownCtrl) {
            pos.x = GetPos(curGrid);
            pos.y = bottom + 16;
            pos.z = 0;
        } else {
            pos.x = left + 16;
            pos.y = GetPos(curGrid);
            pos.z = 0;
            playerShip.transform.eulerAngles = new Vector3(0, 0, -90);
        }

        playerShip.transform.position = pos;
        playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
        StageUtils.SetLayer(leftOrRight, playerShip);

        // Only the ship's lane is marked Space, so the first open path starts under the ship.
        lastState[curGrid] = (int)GridState.Space;
        float firstPos = upDownCtrl ? right + gridSize : top + gridSize;
        _CreateStone(firstPos, lastState);

        genDis = gridSize;

        return this;
    }

    public void StartGame() {
        isStartGame = true;
    }

    public void StopGame() {
        isStartGame = false;
    }

    public InputCtrlMode GetInputCtrlMode() {
        var ctrl = new InputCtrlMode();
        ctrl.type = InputCtrlType.TwoButton;
        if (upDownCtrl) {
            ctrl.button0ImageIdx = 6;
            ctrl.button1ImageIdx = 7;
        } else {
            ctrl.button0ImageIdx = 0;
            ctrl.button1ImageIdx = 1;
        }
        // Button 0 lowers the lane index and button 1 raises it; with upDownCtrl, index 0 is the
        // top lane.
        ctrl.onButton0Down = _OnLeftButtonClick;
        ctrl.onButton1Down = _OnRightButtonClick;
        return ctrl;
    }

    void Update() {
        if (StageUtils.IsStageStop(this)) {
            return;
        }

        if (playerShip == null) {
            return;
        }

        // At speed 55 and gridSize 50 a row spawns about every 0.91s; adding gridSize back keeps
        // the remainder, so spacing doesn't drift.
        genDis -= Time.deltaTime * speed;
        if (genDis < 0) {
            genDis += gridSize;
            _CreateStoneAuto();
        }

        if (dstGrid >= 0) {
            float curPos = upDownCtrl ? playerShip.transform.position.y : playerShip.transform.position.x;
            var dstPos = GetPos(dstGrid);
            // The ship slides at 400 units/s, so a 50-unit lane change takes 0.125s.
            curPos = Mathf.MoveTowards(curPos, dstPos, Time.deltaTime * myShipSpeed);
            // curGrid is committed only on arrival, and clearing dstGrid re-enables input.
            if (Mathf.Abs(curPos - dstPos) < 0.01f) {
                curPos = dstPos;
                curGrid = dstGrid;
                dstGrid = -1;
            }
            playerShip.transform.position = upDownCtrl ? new Vector3(playerShip.transform.position.x, curPos, 0) : new Vector3(curPos, playerShip.transform.position.y, 0);
        }
    }

    // 左移一格
    void _OnLeftButtonClick() {
        if (StageUtils.IsStageStop(this)) {
            return;
        }

        if (dstGrid >= 0) { // 正在移动, 停止输入
            return;
        }

        // At the edge lane the press is ignored.
        if (curGrid == 0) { // 已到边沿
            return;
        }

        dstGrid = curGrid - 1;
    }

    // 右移一格
    void _OnRightButtonClick() {
        if (StageUtils.IsStageStop(this)) {
            return;
        }

        if (dstGrid >= 0) { // 正在移动, 停止输入
            return;
        }

        if (curGrid == gridCount - 1) { // 已到边沿
            return;
        }

        dstGrid = curGrid + 1;
    }

    public void Respawn() {
        // Only stones named "Grid" are removed. Destruction is deferred until after the frame, so
        // the child indices stay valid during the loop.
        for (int i = 0; i < transform.childCount; ++i) {
            if (transform.GetChild(i).name == "Grid") {
                DestroyObject(transform.GetChild(i).gameObject);
            }
        }

        if (playerShip != null) {
            DestroyObject(playerShip);
        }

        isOver = false;
        // Drops a pending _SetLoseDelay so the fresh ship isn't lost at once.
        CancelInvoke();
        gameTimer.Resume();

        // From here the layout repeats Init's ship placement and first row.
        lastState = new int[gridCount];
        playerShip = Instantiate(playerType);
        curGrid = gridCount / 2;
        dstGrid = -1;
        var pos = new Vector3();
        playerShip.transform.name = "PlayerShip";
        playerShip.transform.parent = transform;

        if (!upDownCtrl) {
            pos.x = GetPos(curGrid);
            pos.y = bottom + 16;
            pos.z = 0;
        } else {
            pos.x = left + 16;
            pos.y = GetPos(curGrid);
            pos.z = 0;
            playerShip.transform.eulerAngles = new Vector3(0, 0, -90);
        }

        playerShip.transform.position = pos;
        playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];
        StageUtils.SetLayer(leftOrRight, playerShip);

        lastState[curGrid] = (int)GridState.Space;
        float firstPos = upDownCtrl ? right + gridSize : top + gridSize;
        _CreateStone(firstPos, lastState);

        genDis = gridSize;
    }

}
