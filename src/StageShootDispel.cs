/*
 * Runs a column-clearing stage. Rows of stones appear above the top and slide down, and the
 * player's ship moves one column at a time along the bottom and drops bombs. `lines` holds the
 * rows top to bottom. Every Update passes each row its index, and the row slides toward
 * `GetLinePos` of that index. A row that fills up or runs out of stones detonates after 0.2 s and
 * leaves the list, and the rows below slide up. The round is lost when the bottom row comes within
 * one cell of the ship. Difficulty from the `GameTimer` shortens the time between new rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StageShootDispel : MonoBehaviour, IStage
{
    /// <summary>
    /// One row of the field. `grids` is indexed by column, and a null entry is an empty cell. Cells
    /// are classified by GameObject name: "Stone" or "Bomb".
    /// </summary>
    public class Line
    {
        public GameObject container;
        public bool active = false;
        public GameObject[] grids = new GameObject[gridCount];
        public float activeTimer = 0.2f;

        /// <summary>
        /// Returns false once the row's container is destroyed, telling the caller to unlink the
        /// node.
        /// </summary>
        public bool Update(int lineNo, StageShootDispel stage)
        {
            // grow
            {
                float destY = stage.GetLinePos(lineNo);
                // Slides at 150 units per second toward the slot for its current index, so
                // inserting or removing rows above it moves it smoothly.
                if (Mathf.Abs(container.transform.position.y - destY) > 0.01f)
                {
                    float curY = container.transform.position.y;
                    curY = Mathf.MoveTowards(curY, destY, Time.deltaTime * growthSpeed);
                    container.transform.position = new Vector3(container.transform.position.x, curY, 0);
                }
            }

            int gridNum = 0;
            int stoneNum = 0;
            for (int i = 0; i < gridCount; i++)
            {
                if (grids[i] != null)
                {
                    gridNum++;
                    if (grids[i].name == "Stone")
                    {
                        stoneNum++;
                    }
                }
            }

            // active
            if (gridNum == gridCount || stoneNum == 0)
            {
                active = true;

                for (int i = 0; i < gridCount; i++)
                {
                    if (grids[i] != null && grids[i].name == "Bomb")
                    {
                        grids[i].GetComponent<DispelBomb>().Active();
                    }
                }
            }

            // destroy to remove
            if (gridNum == 0)
            {
                // An empty row just disappears, with no explosions.
                GameObject.DestroyImmediate(container);
                return false;
            }

            // active
            if (active)
            {
                // Once active, the row stays active even if its cells change. After 0.2 s every
                // remaining cell explodes and the row is removed.
                activeTimer -= Time.deltaTime;
                if (activeTimer < 0)
                {
                    for (int i = 0; i < gridCount; i++)
                    {
                        if (grids[i] != null)
                        {
                            stage.CreateExplode(grids[i].transform.position);
                        }
                    }
                    GameObject.DestroyImmediate(container);
                    return false;
                }
            }
            
            return true;
        }
    }
    /// <summary>
    /// Ship speed in units per second.
    /// </summary>
    float myShipSpeed = 600;
    /// <summary>
    /// `GetGridX` and the start column 6 are written for exactly 13 columns.
    /// </summary>
    public const int gridCount = 13;
    const float growthSpeed = 150f;

    bool leftOrRight;
    Camera stageCamera;
    [HideInInspector]
    public float gridSize;

    public GameObject[] stoneType;
    public GameObject playerType;
    public GameObject explodeEffect;
    public GameObject bombType;
    public GameObject aimLineType;

    GameObject playerShip;
    Quad aimLine;
    bool isOver;

    int diffcult = 0;

    /// <summary>
    /// Borders come from `stageBorder`, which Init sets up.
    /// </summary>
    public float top { get { return stageBorder.top; } }
    public float left { get { return stageBorder.left; } }
    public float right { get { return stageBorder.right; } }
    public float bottom { get { return stageBorder.bottom; } }

    [HideInInspector]
    public LinkedList<Line> lines = new LinkedList<Line>();
    
    Text topText;
    Text bottomText;
    
	/// <summary>
	/// `shootCDTimer` throttles bombs (0.3 s). `pressMoveCDTimer` throttles moves using
	/// `pressMoveCD`, which Init computes.
	/// </summary>
	float shootCDTimer = 0;
	float pressMoveCD = 0;

	float pressMoveCDTimer = 0;

    GameStageBorder stageBorder = new GameStageBorder();

    /// <summary>
    /// Centre y of the slot for row `lineNo`. Example: top=200, gridSize=20 gives row 0 at 190 and
    /// row 2 at 150.
    /// </summary>
    public float GetLinePos(int lineNo)
    {
        return top - lineNo * gridSize - gridSize / 2;
    }

    public bool IsStart()
    {
        return isStartGame;
    }

    public bool IsOver()
    {
        return isOver;
    }

    public GameTimer GetTimer()
    {
        return gameTimer;
    }

    float growthDuration = 0;
    float growthTimer = 0;

    /// <summary>
    /// One entry is drawn uniformly, so 3 empty cells has a 10/28 chance and 6 has a 1/28 chance.
    /// </summary>
    int[] emptyCellDraws = { 1, 1, 2, 2, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4, 4, 5, 5, 6 };

    GameTimer gameTimer;
    
    public void CreateExplode(Vector2 position)
    {
        GameObject go = GameObject.Instantiate(explodeEffect);
        StageUtils.SetLayer(leftOrRight, go);
        go.transform.parent = this.transform;
        go.transform.position = new Vector3(position.x, position.y, -0.01f);
    }
    
    /// <summary>
    /// By default the loss lands 0.5 s later through Invoke, which Respawn's CancelInvoke can still
    /// cancel.
    /// </summary>
    public void SetLose(bool atOnce = false)
    {
        if (atOnce)
        {
            isOver = true;
        }
        else
        {
            Invoke("_SetLoseDelay", 0.5f);
        }
    }
    void _SetLoseDelay()
    {
        isOver = true;
    }

    /// <summary>
    /// Makes a square cell from a random stone prefab, turned by a random multiple of 30 degrees.
    /// The name "Stone" is what `Line.Update` counts.
    /// </summary>
    GameObject _CreateStoneGrid(GameObject container, float xOffset, float yOffset)
    {
        int antiType = UnityEngine.Random.Range(0, 2);

        GameObject go = GameObject.Instantiate(stoneType[UnityEngine.Random.Range(0, stoneType.Length)]);
        go.transform.parent = container.transform;
        go.transform.name = "Stone";
        go.GetComponent<Quad>().width = gridSize;
        go.GetComponent<Quad>().height = gridSize;
        go.transform.localPosition = new Vector3(xOffset, yOffset, 0);
        go.transform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 12) * 30);
        StageUtils.SetLayerUntouch(leftOrRight, go);

        return go;
    }

    /// <summary>
    /// Fills `gridCount - emptyCells` random columns, for example 10 stones when 3 empty cells are
    /// drawn.
    /// </summary>
    Line _CreateLine(float posY)
    {
        Line ret = new Line();
        ret.container = new GameObject();
        ret.container.transform.position = new Vector3(left, posY + gridSize / 2, 0);
        ret.container.transform.name = "Line";
        ret.container.transform.parent = this.transform;

        int emptyCells = emptyCellDraws[UnityEngine.Random.Range(0, emptyCellDraws.Length)];
        int stoneCount = gridCount - emptyCells;

        bool[] mask = new bool[gridCount];

        // create stone grids
        for (; stoneCount > 0; stoneCount--)
        {
            // A taken slot gets one reroll, then steps right with wraparound to the next free
            // column. With at most 12 stones there is always a free column, so the loop ends.
            int nextSlot = UnityEngine.Random.Range(0, gridCount);
            if (mask[nextSlot])
            {
                nextSlot = UnityEngine.Random.Range(0, gridCount);
            }
            for (; mask[nextSlot];)
            {
                nextSlot = (nextSlot + 1) % gridCount;
            }
            mask[nextSlot] = true;

            // The x offset is the column centre relative to the container, which sits at `left`.
            ret.grids[nextSlot] = _CreateStoneGrid(ret.container, nextSlot*gridSize+gridSize/2, 0);
        }

        return ret;
    }

    /// <summary>
    /// Centre x of a column. Example: left=0, gridSize=20 puts column 6 at 130.
    /// </summary>
    float GetPosX(int gridX)
    {
        return left + gridX * gridSize + gridSize / 2;
    }

    /// <summary>
    /// Difficulty adds up and is capped at 10. The row interval is 5 s at 0 and 3.5 s at 10.
    /// </summary>
    void UpgradeDiffcult(int diffcultAdd)
    {
        diffcult += diffcultAdd;
        if (diffcult > 10)
            diffcult = 10;

        growthDuration = 5f - diffcult * 0.15f;
    }

    /// <summary>
    /// Must run before Update. Sets up the borders and cell size, wires difficulty upgrades from
    /// the timer, and builds the ship and its aim line.
    /// </summary>
    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
    {
        stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

        // create game stage rects
        {
            stageBorder.Init(transform, StageUtils.GetLayerUntouch(leftOrRight), ca.backgroundColor);
            GameStageBorder.SetCameraSize(ca);
        }

        this.gameTimer = timer;
        
        // diffcult
        {
            UpgradeDiffcult(diffcult);
            timer.onUpgrade = UpgradeDiffcult;
        }

        // The stage width divided into 13 square cells.
        gridSize = (right - left) / gridCount;
		// The time to cross one cell plus 0.1 s. For example, gridSize 20 gives about 0.133 s, so
		// a held button cannot queue a move before the previous one lands.
		pressMoveCD = gridSize / myShipSpeed + 0.1f;

        playerShip = GameObject.Instantiate(playerType);
        // The ship starts in the middle column, 16 units above the bottom.
        int initPos = 6;
        curGrid = 6;
        dstGrid = -1;
        Vector3 initPlayerPos = new Vector3();
        initPlayerPos.x = GetPosX(initPos);
        initPlayerPos.y = bottom + 16;
        initPlayerPos.z = 0;
        playerShip.transform.name = "PlayerShip";
        playerShip.transform.position = initPlayerPos;
        playerShip.transform.parent = this.transform;
        StageUtils.SetLayerUntouch(leftOrRight, playerShip);
        playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];

        GameObject aimLineObj = Instantiate(aimLineType);
        aimLineObj.transform.name = "AimLine";
        aimLineObj.transform.parent = playerShip.transform;
        StageUtils.SetLayerUntouch(leftOrRight, aimLineObj);
        aimLine = aimLineObj.GetComponent<Quad>();
        // The line runs from the ship to one cell past the top. Its local centre sits at half the
        // length, so it extends upward from the ship.
        float length = top - playerShip.transform.position.y + gridSize;
        aimLine.width = 1;
        aimLine.height = length;
        aimLine.transform.localPosition = new Vector3(0, length / 2, 0.5f);

        return this;
    }

    void Start()
    {

    }

    /// <summary>
    /// Appends an empty row at the bottom, with its container at `y`. The row has no cells until
    /// its caller fills them.
    /// </summary>
    public Line AddNewLineLast(float y)
    {
        Line ret = new Line();
        ret.container = new GameObject();
        ret.container.transform.position = new Vector3(left, y, 0);
        ret.container.transform.name = "Line";
        ret.container.transform.parent = this.transform;

        lines.AddLast(ret);

        return ret;
    }

    void _CreateLineAuto()
    {
        // `posY` works out to `top`, so the container starts half a cell above the stage and
        // slides down one cell into slot 0. Example: top=200, gridSize=20 starts it at 210 and
        // settles it at 190.
        float posY = GetLinePos(0) + gridSize / 2;

        Line nextLine = _CreateLine(posY);
        lines.AddFirst(nextLine);
    }

    // private
    bool isStartGame;
    bool tipsShown;
    bool tipsInShow = false;

    /// <summary>
    /// Tips appear only on the first start. For their 2.5 s no new rows are added.
    /// </summary>
    public void StartGame()
    {
        isStartGame = true;
        growthTimer = 0;

        if (!tipsShown)
        {
            tipsInShow = true;
            StageUtils.ShowTips(this, leftOrRight);
            Invoke("_TipsHide", 2.5f);
        }
        tipsShown = true;
    }
    void _TipsHide()
    {
        tipsInShow = false;
    }

    public void StopGame()
    {
        isStartGame = false;
    }

     /// <summary>
     /// Holding a button repeats its handler every frame. The move and bomb cooldowns turn that
     /// into repeated steps and drops.
     /// </summary>
     public InputCtrlMode GetInputCtrlMode()
    {
        InputCtrlMode ret = new InputCtrlMode();
        ret.type = InputCtrlType.ThreeButton;
        ret.button0ImageIdx = 0;
        ret.button1ImageIdx = 5;
        ret.button2ImageIdx = 1;
        ret.onButton0Down = _OnLeftButtonClick;
        ret.onButton1Down = _OnBombButtonClick;
        ret.onButton2Down = _OnRightButtonClick;
        ret.onButton0Press = _OnLeftButtonClick;
        ret.onButton1Press = _OnBombButtonClick;
        ret.onButton2Press = _OnRightButtonClick;
        return ret;
    }

    /// <summary>
    /// Returns the column whose centre is nearest `x`. Example: left=0, gridSize=20: x=135
    /// truncates to 6, and 130 is nearer than 150, so 6; x=145 also truncates to 6, but 150 is
    /// nearer, so 7.
    /// </summary>
    int GetGridX(float x)
    {
        int _gridX = (int)((x - left - gridSize/2) / gridSize);

        // special grid
        if (_gridX == 12)
            return _gridX;

        if (Mathf.Abs(GetPosX(_gridX) - x) < Mathf.Abs(GetPosX(_gridX+1) - x))
            return _gridX;
        else
            return _gridX+1;
    }

    /// <summary>
    /// Walks from the bottom row upward to the first row with an occupied cell in the ship's
    /// column. The line ends there, or at `top` when no such row exists. It is resized only when
    /// the length changes by more than 0.01.
    /// </summary>
    void _UpdateAimLine()
    {
        LinkedListNode<Line> node = lines.Last;
        LinkedListNode<Line> prevNode = null;
        int gridX = GetGridX(aimLine.transform.position.x);

        bool aimed = false;
        float aimY = 0;
        while (node != null)
        {
            if (node.Value.grids[gridX] != null)
            {
                aimed = true;
                aimY = node.Value.container.transform.position.y;
                break;
            }
            prevNode = node;
            node = node.Previous;
        }
        if (!aimed)
        {
            aimY = top;
        }
        
        float newLength = aimY - playerShip.transform.position.y + gridSize;
        if (Mathf.Abs(aimLine.height - newLength) > 0.01f)
        {
            aimLine.width = 1;
            aimLine.height = newLength;
            aimLine.transform.localPosition = new Vector3(0, newLength / 2, 0.5f);
            aimLine.Resize();
        }
    }

    void Update()
    {
        if (StageUtils.IsStageStop(this))
            return;

        // Once the ship is destroyed on a loss, the whole stage stops updating, including row
        // growth.
        if (playerShip == null)
            return;
        
        {
            if (shootCDTimer > 0)
            {
                shootCDTimer -= Time.deltaTime;
                if (shootCDTimer < 0)
                    shootCDTimer = 0;
            }

			if (pressMoveCDTimer > 0)
			{
				pressMoveCDTimer -= Time.deltaTime;
				if (pressMoveCDTimer < 0)
					pressMoveCDTimer = 0;
			}
        }

        if (!tipsInShow)
        {
            growthTimer -= Time.deltaTime;
            if (growthTimer <= 0)
            {
                // very dirty here (:-(())

                float timer = growthDuration;
                // The fewer rows on screen, the faster new ones arrive: 0.5 s up to 3 rows, 2 s up
                // to 6, then the difficulty interval.
                if (lines.Count <= 3)
                {
                    timer = 0.5f;
                }
                else if (lines.Count <= 6)
                {
                    timer = 2f;
                }
                else
                {
                    timer = growthDuration;
                }
                
                growthTimer = timer;
                _CreateLineAuto();
            }
        }


        // move
        if (dstGrid >= 0)
        {
            float curx = playerShip.transform.position.x;
            float dstx = GetPosX(dstGrid);
            curx = Mathf.MoveTowards(curx, dstx, Time.deltaTime * myShipSpeed);
            if (Mathf.Abs(curx - dstx) < 0.01f)
            {
                curx = dstx;
                curGrid = dstGrid;
                dstGrid = -1;
            }
            playerShip.transform.position = new Vector3(curx, playerShip.transform.position.y, 0);
        }

        // update lines
        LinkedListNode<Line> node = lines.First;
        // The index grows only for surviving rows, so rows below a removed one get smaller indices
        // and slide up. `Next` is read before the node is removed.
        int lineNo = 0;
        while (node != null)
        {
            if (node.Value.Update(lineNo, this))
            {
                lineNo++;
                node = node.Next;
            }
            else
            {
                var tempNode = node;
                node = node.Next;
                lines.Remove(tempNode);
            }
        }

        LinkedListNode<Line> tail = lines.Last;
        if (tail != null)
        {
            // The loss test uses the bottom row's container y minus one cell against the ship's y.
            // Because the ship is destroyed, the next frame's null check halts Update.
            if (tail.Value.container.transform.position.y - gridSize < playerShip.transform.position.y)
            {
                SetLose();
                CreateExplode(playerShip.transform.position);
                SoundCtrl.instance.PlayExp();
                GameObject.DestroyObject(playerShip);
            }
        }

        _UpdateAimLine();
    }

    /// <summary>
    /// `curGrid` is the column the ship rests in. `dstGrid` is the column it is moving to, or -1
    /// while it is still.
    /// </summary>
    int curGrid;
    int dstGrid;

    /// <summary>
    /// Refused while moving, while stopped, or within 0.3 s of the last drop. The bomb appears 16
    /// units above the ship in its current column.
    /// </summary>
    void _OnBombButtonClick()
    {
		if (dstGrid >= 0)
			return;
        if (StageUtils.IsStageStop(this))
            return;

		if (shootCDTimer > 0)
			return;

        if (playerShip != null)
        {
            GameObject go = GameObject.Instantiate(bombType);
            go.transform.parent = this.transform;
            go.transform.name = "Bomb";
            go.GetComponent<Quad>().width = gridSize;
            go.GetComponent<Quad>().height = gridSize;
            go.GetComponent<DispelBomb>().Init(this, curGrid);
            go.transform.position = new Vector3(GetPosX(curGrid), playerShip.transform.position.y + 16, 0);
            StageUtils.SetLayerUntouch(leftOrRight, go);

            shootCDTimer = 0.3f;
        }
    }

    void _OnLeftButtonClick()
    {
		if (pressMoveCDTimer > 0)
			return;
        if (StageUtils.IsStageStop(this))
            return;

        if (dstGrid >= 0)
            return;

        // Column 0 is the left edge; each press moves exactly one column.
        if (curGrid == 0)
            return;

        dstGrid = curGrid - 1;
		pressMoveCDTimer = pressMoveCD;
    }

    void _OnRightButtonClick()
    {
        if (pressMoveCDTimer > 0)
            return;
        if (StageUtils.IsStageStop(this))
            return;

        if (dstGrid >= 0)
            return;

        // Column 12 is the right edge.
        if (curGrid == gridCount-1)
            return;

        dstGrid = curGrid + 1;
        pressMoveCDTimer = pressMoveCD;
    }
    
    /// <summary>
    /// Clears the rows and rebuilds the ship in the middle column. Difficulty and the row timer
    /// carry over. The ship setup below repeats Init's and must be kept in step with it.
    /// </summary>
    public void Respawn()
    {
        // destroy lines
        for (int i = 0; i < transform.childCount; i++)
        {
            // Rows are found by the container name "Line" that `_CreateLine` and `AddNewLineLast`
            // give them.
            if (transform.GetChild(i).name == "Line")
                GameObject.DestroyObject(transform.GetChild(i).gameObject);
        }
        lines.Clear();
        // destroy player
        if (playerShip != null)
            GameObject.DestroyObject(playerShip);
        isOver = false;

        // Cancels any pending _SetLoseDelay or _TipsHide so that a delayed loss cannot end the new
        // round; the tips are taken as hidden, so rows grow again.
        this.CancelInvoke();
        tipsInShow = false;
        gameTimer.Resume();
        
        // recreate player
        playerShip = GameObject.Instantiate(playerType);
        int initPos = 6;
        curGrid = 6;
        dstGrid = -1;
        Vector3 initPlayerPos = new Vector3();
        initPlayerPos.x = GetPosX(initPos);
        initPlayerPos.y = bottom + 16;
        initPlayerPos.z = 0;
        playerShip.transform.name = "PlayerShip";
        playerShip.transform.position = initPlayerPos;
        playerShip.transform.parent = this.transform;
        StageUtils.SetLayerUntouch(leftOrRight, playerShip);
        playerShip.GetComponent<SpriteRenderer>().color = StageUtils.leftRightColor[leftOrRight ? 0 : 1];

        GameObject aimLineObj = Instantiate(aimLineType);
        aimLineObj.transform.name = "AimLine";
        aimLineObj.transform.parent = playerShip.transform;
        StageUtils.SetLayerUntouch(leftOrRight, aimLineObj);
        aimLine = aimLineObj.GetComponent<Quad>();
        float length = top - playerShip.transform.position.y + gridSize;
        aimLine.width = 1;
        aimLine.height = length;
        aimLine.transform.localPosition = new Vector3(0, length / 2, 0.5f);
    }
}
