/*
 * A tile that flips face-up when the stage calls Appear, then counts down while its colour shifts
 * from white toward red (mode 0) or orange (other modes), and flips back when pressed. If the
 * countdown runs out first, the tile spawns a times-up effect, hides itself and calls the stage's
 * SetLose. Update handles the flip animations before anything else and returns after them, so the
 * countdown only ticks once the tile is fully face-up and the stage reports it has started. Reset
 * returns the tile to its face-down starting state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//点中
//时间到，直接lose
public class HitGrid : MonoBehaviour, IPointerDownHandler  {
    public ISetLose stage;
    private bool appear = false;
    private bool inAppear = false;
    private bool inDisppear = false;
    /// <summary>
    /// Replaced on every Appear: 8 s in mode 0, otherwise the time passed in.
    /// </summary>
    private float upDuration = 10f;
    private float timer = 0f;
    private int mode;
    public GameObject timesUpEffect;
    public GameObject timesUpYellowEffect;
    private GameObject effectGO;

    void Start()
    {
        transform.eulerAngles = new Vector3(0f, 180f, 0f);
    }

    void Update()
    {
        if(inAppear){
            float eulerAngles = transform.eulerAngles.y;
            // At 720 degrees per second, a full 180 degree flip takes 0.25 s.
            eulerAngles = Mathf.MoveTowards (eulerAngles, 0f, Time.deltaTime * 720);
            transform.eulerAngles = new Vector3(0f, eulerAngles, 0f);
            if(eulerAngles <= 0.001f){
                inAppear = false;
            }
            return;
        }

        if(inDisppear){
            float eulerAngles = transform.eulerAngles.y;
            eulerAngles = Mathf.MoveTowards (eulerAngles, 180f, Time.deltaTime * 720);
            transform.eulerAngles = new Vector3(0f, eulerAngles, 0f);
            if(eulerAngles > 179.99f){
                inDisppear = false;
            }
            return;
        }

        if(stage == null || !((IStage)stage).IsStart()){
            return;
        }
        if(appear){
            timer -= Time.deltaTime;
            Color lerpColor;
            if(mode == 0){
                // Color.Lerp clamps t, so the tile stays white while timer is above upDuration -
                // 0.25. In mode 0 it stays white until 7.75 s remain, then reaches pure red at 0.
                lerpColor = Color.Lerp(Color.red, Color.white, timer / ( upDuration - 0.25f));
            }
            else{
                lerpColor = Color.Lerp(new Color(1,0.6666667f,0), Color.white, timer / ( upDuration - 0.25f));
            }
            GetComponent<Quad>().material.color = lerpColor;

            if(timer < 0){
                appear = false;
                // Destroying any earlier effect first keeps at most one effect child on the tile.
                if(effectGO != null){
                    Object.DestroyImmediate(effectGO);
                }
                effectGO = Object.Instantiate(mode == 0 ? timesUpEffect: timesUpYellowEffect);
                effectGO.transform.parent = transform;
                effectGO.transform.localPosition = new Vector3(0,0,-0.1f);
                effectGO.layer = gameObject.layer;
                GetComponent<Renderer>().enabled=false;
                SoundCtrl.instance.PlaySquish();
                stage.SetLose();
            }
        }
    }
    public bool IsAppear(){
        // A tile still flipping back counts as busy, so the stage does not pick it again mid-flip.
        return appear || inDisppear;
    }
    public void Reset(){
        transform.eulerAngles = new Vector3(0f, 180f, 0f);
        appear = false;
        inDisppear = false;
        inAppear = false;
        if( effectGO != null){
            Object.DestroyImmediate(effectGO);
        }
        timer = upDuration + 0.25f;

        GetComponent<Renderer>().enabled = true;
    }

    public void Appear(int appearMode,float time){
        // A tile that is already up is left alone, so its running countdown is not restarted.
        if(appear){
            return;
        }
        Color c = Color.white;
        GetComponent<Quad>().material.color = c;
        inDisppear = false;
        appear = true;
        inAppear = true;
        mode = appearMode;
        if(mode == 0){
            upDuration = 8f;
        }else{
            upDuration = time;
        }
        timer = upDuration;
    }

    public void OnPointerDown (PointerEventData data)
    {
        // Only an up tile reacts; a tap starts the flip back, which never reaches the lose path.
        if(appear){
            appear = false;
            inDisppear = true;
            SoundCtrl.instance.PlayTap();
        }
    }
}
