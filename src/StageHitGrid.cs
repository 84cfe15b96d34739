/*
 * Tap stage. Init lays out a grid of HitGrid tiles, and Update flips random batches of them
 * face-up: on a timer in mode 0, or whenever every tile is down in other modes. A tile left up too
 * long calls SetLose, which stops the game timer and marks the stage over 0.3 s later. Respawn
 * cancels that, resumes the timer and resets every tile. Difficulty from the GameTimer upgrade
 * callback shortens the spawn interval or the tile lifetime.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageHitGrid : MonoBehaviour, IStage, ISetLose {

    public int mode;
    private bool leftOrRight = false;
    private Camera stageCamera;
    public int count;
    public GameObject gridType;
    private List<HitGrid> grids = new List<HitGrid>();
    private bool isOver = false;

    private int diffcult = 0;

    private Text topText;
    private Text bottomText;
    private bool isStartGame = false;

    private GameTimer gameTimer;

    private int genCounter;
    private float genTimer;
    private float genDuration;

    /// <summary>
    /// Set at once by SetLose, so Update stops spawning during the 0.3 s before isOver turns true.
    /// </summary>
    private bool _setLose;
    public void SetLose(){
        _setLose = true;
        gameTimer.Stop();
        GameMain.inst.CancalSlowDown();
        Invoke("_SetLoseLater", 0.3f);
    }

    void _SetLoseLater(){
        isOver = true;
    }

    public bool IsStart(){
        return isStartGame;
    }

    public GameTimer GetTimer(){
        return gameTimer;
    }

    public bool IsOver(){
        return isOver;
    }
    public void StartGame(){
        isStartGame = true;
    }
    public void StopGame(){
        isStartGame = false;
    }

    public IStage Init(bool leftOrRight,Camera ca,Text topText,Text bottomText,int diffcult,GameTimer timer){
        this.stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;

        bottomText.text = StageUtils.LoadCtrlDesc(this, leftOrRight);

        GameStageBorder.SetCameraSizeFixSizeNoButton(ca, 320, 350, 140f, 60);

        //创建格子
        int halfWidth = 150;
        int halfHeight = 170;
        float gap = 5;
        // 300 / count is integer division. With count 5, len is 55, each cell step is 60 and
        // rowCount is (int)(340 / 60) = 5.
        float len = (halfWidth * 2 /count - gap);

        int rowCount = (int)((halfHeight * 2) /(len + gap));

        for(int i=0;i<rowCount;i++){
            for(int j=0;j<count;j++){
                float x = -halfWidth + j * (len + gap) + len/2;
                float y = halfHeight - i * (len + gap) - len/2;

                GameObject c = Instantiate(gridType);
                c.transform.parent = transform;
                c.transform.position = new Vector3(x, y, 0);
                c.GetComponent<Quad>().width=len;
                c.GetComponent<Quad>().height=len;
                // The collider radius is 0.6 of the side, a little larger than half the tile
                // width.
                c.GetComponent<CircleCollider2D>().radius = len * 0.6f;
                grids.Add(c.GetComponent<HitGrid>());
                c.GetComponent<HitGrid>().stage = this;

                StageUtils.SetLayer(leftOrRight, c);
            }
        }

        this.gameTimer = timer;
        UpgradeDiffcult(diffcult);
        // Later upgrades from the timer add to the current difficulty rather than replacing it.
        timer.onUpgrade = UpgradeDiffcult;
        return this;
    }


    private void UpgradeDiffcult(int diffcultAdd){
        this.diffcult += diffcultAdd;
        if(this.diffcult>10){
            this.diffcult = 10;
        }


        if(mode == 0){
            // In mode 0 this is the spawn interval, from 1 s at difficulty 0 down to 0.6 s at 10.
            // In other modes it is the tile lifetime passed to Appear, from 4 s down to 2 s.
            genDuration = 1f - this.diffcult * 0.04f;
        }else{
            genDuration = 4f - this.diffcult * 0.2f;
        }
    }

    public InputCtrlMode GetInputCtrlMode()
    {
        return new InputCtrlMode()
        {
            type = InputCtrlType.NoManaged,
        };
    }

    void _SelectGrid(){
        int batchSize = 0;
        if(mode == 0){
            // The upper bound of Range is exclusive, so this gives 3 or 4. genCounter 0 also
            // passes this test, so the first batch has 3 or 4 tiles. Counters 6 and 12 give 2 or
            // 3; counters 9 and 18 give 3 or 4.
            if(genCounter % 9 == 0){
                batchSize = Random.Range(3,5);
            }else if(genCounter == 0 || genCounter % 6 == 0){
                batchSize = Random.Range(2,4);
            }else{
                batchSize = Random.Range(1,3);
            }
        }else{
            // Every fourth batch after the first has 3 to 5 tiles; the rest have 2 or 3.
            if(genCounter != 0 && (genCounter % (4) == 0 )){
                batchSize = Random.Range(3,6);           
            }else{
                batchSize = Random.Range(2,4);
            }
        }
        genCounter++;

        for(int i=0;i<batchSize;i++){
            // Up to four random picks look for a tile that is down. If the fourth is still up, the
            // slot is skipped, so a batch can come out smaller.
            int index = Random.Range(0, grids.Count);
            if(grids[index].IsAppear()){
                index = Random.Range(0, grids.Count);
            }
            if(grids[index].IsAppear()){
                index = Random.Range(0, grids.Count);
            }
            if(grids[index].IsAppear()){
                index = Random.Range(0, grids.Count);
            }
            if(grids[index].IsAppear()){
                continue;
            }
            grids[index].Appear(mode, genDuration);
        }

    }

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
        if(StageUtils.IsStageStop(this)){
            return;
        }
        if(_setLose)
        {
            return;
        }

        // Non-zero modes wait until every tile, including any still flipping back, is down before
        // the next batch.
        if(mode != 0){
            bool allClear = true;
            for(int i=0;i<grids.Count;i++){
                if(grids[i].IsAppear()){
                    allClear = false;
                }
            }
            if(allClear){
                _SelectGrid();
            }
        }else if(mode == 0){

            genTimer -= Time.deltaTime;
            // genTimer starts at 0, so the first batch appears on the first running frame.
            if(genTimer < 0){
                _SelectGrid();
                genTimer = genDuration;
            }
        }
    }

    public void Respawn(){
        isOver = false;
        _setLose = false;
        gameTimer.Resume();
        genTimer = genDuration;
        // Cancels a pending _SetLoseLater, so a respawn within 0.3 s of losing is not followed by
        // isOver turning true.
        CancelInvoke();

        for(int i=0;i<grids.Count;i++){
            grids[i].Reset();
        }

    }
}
