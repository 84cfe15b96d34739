/*
 * Runs a shape-tracing stage for one half of a split screen. ShapeData holds a closed outline of
 * unit-scale points read from XML text assets. ShapeView scales that outline into screen pixels on
 * one half, draws it with Vectrosity lines, hit-tests touches against its edges and records which
 * vertices the trace has passed. StageShape drives each round: Init picks a starting shape,
 * StartGame builds the view, and Update runs a wait countdown and then a draw countdown while
 * passing touches to the view. Lifting the finger, leaving the outline, holding still or running
 * out of time fails the stage, and a finished shape waits until the opposite StageShape has
 * finished as many.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.EventSystems;
using Vectrosity;
using Random = UnityEngine.Random;


/// <summary>
/// The points are expected around the origin at roughly unit radius, because ShapeView multiplies
/// them by a screen radius and adds a center. XmlSerializer reads and writes the public list.
/// </summary>
public class ShapeData
{
    public List<Vector2> points = new List<Vector2>();

    /// <summary>
    /// Writes this outline as XML to a fixed absolute path and replaces any file already there with
    /// that name.
    /// </summary>
    public void Save(string shapeName)
    {
        string filePath = "C:\\Work\\Code\\U3D\\BrainSplit\\Assets\\GameRes\\Data\\Shape\\" + shapeName + ".xml";
        StreamWriter sw = File.CreateText(filePath);
        XmlSerializer xs = new XmlSerializer(typeof(ShapeData));
        xs.Serialize(sw, this);
        sw.Close();
    }

    /// <summary>
    /// Any failure, such as a null asset or malformed XML, is logged and returns null instead of
    /// throwing.
    /// </summary>
    public static ShapeData Load(TextAsset ta)
    {
        try
        {

            MemoryStream ms = new MemoryStream(ta.bytes);

            XmlSerializer xs = new XmlSerializer(typeof(ShapeData));
            ShapeData sd = (ShapeData)xs.Deserialize(ms);
            ms.Close();
            return sd;
        }
        catch (Exception e)
        {
            Debug.LogError("Load shape failed" + e.Message);
            return null;
        }
    }
    /// <summary>
    /// A missing resource leaves ta null; reading its bytes then throws, and the catch turns that
    /// into a logged null result.
    /// </summary>
    public static ShapeData Load(string shapeName)
    {

        try
        {
            string filePath = "Data\\Shape\\" + shapeName;

            TextAsset ta = Resources.Load<TextAsset>(filePath);



            MemoryStream ms = new MemoryStream(ta.bytes);

            XmlSerializer xs = new XmlSerializer(typeof(ShapeData));
            ShapeData sd = (ShapeData)xs.Deserialize(ms);
            ms.Close();
            return sd;
        }
        catch (Exception e)
        {
            Debug.LogError("Load " + shapeName + " failed" + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Fills the outline with 60 points spaced 6 degrees apart on the unit circle, counterclockwise
    /// from (1,0). The first point is not repeated at the end, because the closing edge is handled
    /// by the view.
    /// </summary>
    public void __Circle()
    {
        points.Clear();

        int vcount = 60;

        for (int i = 0; i < vcount; i++)
        {
            float rate = 2.0f * Mathf.PI / vcount * i;
            Vector2 p = Vector2.zero;
            p.x = Mathf.Cos(rate);
            p.y = Mathf.Sin(rate);
            points.Add(p);

        }
    }
}

/// <summary>
/// Owns the lines and materials for a single shape. InitShape must run before any trace call, and
/// pointsInScreen and pointsTrace share the outline's indexing.
/// </summary>
public class ShapeView
{

    /// <summary>
    /// InitShape sets this to 1.5 line widths; it is the pick tolerance for touches.
    /// </summary>
    public float touchKeepDistance;

    public float segmentDis;

    private float lineWidth;

    private ShapeData shapeData;

    VectorLine line;

    VectorLine traceLine ;
    VectorLine traceLineRed;

    Material shapeLineMaterial;

    Material shapeTraceMaterial;

    Material shapeTraceRedMaterial;

    List<Vector2> pointsInScreen = new List<Vector2>();

    /// <summary>
    /// Holds one flag per outline vertex, set when a pick lands near that vertex; FinishTrace needs
    /// all of them set.
    /// </summary>
    List<bool> pointsTrace = new List<bool>();

    private static bool _endCapInit = false;
    /// <summary>
    /// End caps are registered once per run, with the static flag, because they are shared by name
    /// across every ShapeView; they keep copies of the materials, as each ShapeView destroys its own.
    /// </summary>
    private static void _InitEndCap(Material m1 , Material m2)
    {
        if (!_endCapInit)
        {

            Texture2D ttHead = Resources.Load<Texture2D>("Texture/TraceEnd");
            Texture2D ttTail = Resources.Load<Texture2D>("Texture/TraceBegin");

            VectorLine.SetEndCap("RoundedEnd", EndCap.Both, new Material(m1), 0, ttTail, ttHead);
            VectorLine.SetEndCap("RedRoundedEnd", EndCap.Both, new Material(m2), 0, ttTail, ttHead);
            _endCapInit = true;
        }
    }
    /// <summary>
    /// Example on a 1920x1080 screen, left side: center (480, 540), radius min(480, 540) * 0.55 =
    /// 264, line width 1080/25 = 43 by integer division, and touch distance 64.5.
    /// </summary>
    public void InitShape(ShapeData data, bool left)
    {
        ClearTrace();
        ClearShape();

        shapeData = data;

        int screenW = Screen.width;
        int screenH = Screen.height;

        // The left stage centers on the first quarter of the screen width and the right stage on
        // the third quarter.
        Vector2 center = new Vector3(left ? screenW * 0.25f : screenW * 0.75f, screenH / 2);

        float minRadius = Mathf.Min(screenW / 4, screenH / 2) * 0.55f;
        for (int i = 0; i < shapeData.points.Count; i++)
        {
            pointsInScreen.Add(shapeData.points[i] * minRadius + center);
            pointsTrace.Add(false);
        }


        lineWidth = screenH / 25;
        touchKeepDistance = lineWidth * 1.5f;

        shapeLineMaterial = new Material(Shader.Find("BrainSplit/ShapeLine"));

		shapeTraceMaterial = new Material(Shader.Find("BrainSplit/ShapeTrace"));
		shapeTraceRedMaterial = new Material(Shader.Find("BrainSplit/ShapeTrace"));

		line = new VectorLine("Shape", pointsInScreen, shapeLineMaterial, lineWidth,
                        LineType.Continuous, Joins.Weld);
        shapeLineMaterial.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        shapeTraceMaterial.color = Color.white;
		shapeTraceRedMaterial.color = Color.red;
		// Adds one more point equal to the first, so the drawn outline closes on its start.
		line.Resize(line.points2.Count + 1);
        line.points2[line.points2.Count - 1] = pointsInScreen[0];
        line.Draw();
    }

    /// <summary>
    /// Frees the outline and the three materials made by InitShape. InitShape, StopGame, _NewShape
    /// and OnDestroy all call ClearTrace just before this.
    /// </summary>
    public void ClearShape()
    {
        VectorLine.Destroy(ref line);
        line = null;
        GameObject.DestroyImmediate(shapeLineMaterial);
        GameObject.DestroyImmediate(shapeTraceMaterial);
        GameObject.DestroyImmediate(shapeTraceRedMaterial);
    }
    ///开始绘制，检查是否碰到了路径点，如果是返回
    public bool BeginTrace(Vector2 touchPoint)
    {
        ClearTrace();
        PickResult pick = TouchPick(touchPoint);

        if (!pick.isOnShape)
        {
            return false;
        }

        // A vertex is marked only when the touch is within the vertex radius. Starting on an edge
        // away from any vertex still begins the trace.
        if (pick.traceVertex >= 0)
        {
            pointsTrace[pick.traceVertex] = true;
        }

        // The trace starts at the snapped point on the outline rather than the raw touch, and it
        // is 3.5 line widths wide.
        traceLine = new VectorLine("Trace", new Vector2[] { pick.point }, shapeTraceMaterial, lineWidth * 3.5f,
                        LineType.Continuous, Joins.Fill);

		// End caps are set up the first time any view begins a trace.
		_InitEndCap(shapeTraceMaterial, shapeTraceRedMaterial);

        traceLine.endCap = "RoundedEnd";
        traceLine.capLength = lineWidth;
        traceLine.Draw();

        return true;
    }

    /// <summary>
    /// Swaps the white trace for a red copy with the same points. The white line is destroyed, so
    /// only the red one stays until ClearTrace.
    /// </summary>
    public void ChangeTraceColor()
    {
        if (traceLine != null && traceLine.points2.Count > 0)
        {
            traceLineRed = new VectorLine("TraceRed", traceLine.points2, shapeTraceRedMaterial, lineWidth * 3.5f,
                            LineType.Continuous, Joins.Fill);

            traceLineRed.endCap = "RedRoundedEnd";
            traceLineRed.capLength = lineWidth;
            traceLineRed.Draw();
        }
        if (traceLine != null)
        {
            VectorLine.Destroy(ref traceLine);
            traceLine = null;
        }
    }
    //看看碰撞了没有，如果碰到了就加一个点，没碰到就返回false
    public bool AddTrace(Vector2 touchPoint)
    {

        PickResult pick = TouchPick(touchPoint);

        if (!pick.isOnShape)
        {
            return false;
        }

        if (pick.traceVertex >= 0)
        {
            pointsTrace[pick.traceVertex] = true;
        }

        // traceLine must exist here, so AddTrace works only after a successful BeginTrace.
        Vector2 last = traceLine.points2[traceLine.points2.Count -1];

        // A point is appended only when it is more than half a line width from the last one, about
        // 21.5 pixels at width 43. Smaller moves still count as on the shape but add no point.
        if ((pick.point - last).sqrMagnitude > 0.25f * lineWidth * lineWidth)
        {

            traceLine.Resize(traceLine.points2.Count + 1);
            traceLine.points2[traceLine.points2.Count - 1] = pick.point;
            traceLine.Draw();

        }


        return true;
    }

    /// <summary>
    /// Also resets every vertex flag, so each new trace has to visit all vertices again.
    /// </summary>
    public void ClearTrace()
    {

        if (traceLine != null)
        {
            VectorLine.Destroy(ref traceLine);
            traceLine = null;
        }

        if (traceLineRed != null)
        {
            VectorLine.Destroy(ref traceLineRed);
            traceLineRed = null;
        }

        for (int i = 0; i < pointsTrace.Count; i++)
        {
            pointsTrace[i] = false;
        }
    }

    //返回true成功，返回false对应shape对象应该重置
    public bool FinishTrace()
    {
        //未收集完备
		for (int i = 0; i < pointsTrace.Count; i++)
		{
			if (!pointsTrace[i])
			{
                return false;
            }
		}

        ///点数少于部分
		if (traceLine.points2.Count < 10)
		{
			return false;
		}

        //起始点不靠近终点
        Vector2 first = traceLine.points2[0];
        Vector2 last = traceLine.points2[traceLine.points2.Count - 1];

        // The two ends must be within twice touchKeepDistance, for example under 129 pixels when
        // that distance is 64.5. On success the trace is removed and the outline turns green.
        if ((first - last).sqrMagnitude < 4 * touchKeepDistance * touchKeepDistance)
        {
            ClearTrace();

			shapeLineMaterial.color = Color.green;
            return true;
        }
        return false;
    }
    //求点到两点点线段的距离
    static float Pnt2SegmentDist(Vector2 C, Vector2 A, Vector2 B, out bool inSegment,out Vector2 D, float outDis)
    {

        Vector2 vAB = B - A;
        Vector2 vAC = C - A;
        

        float angelCos = Vector2.Dot(vAB, vAC);
        float len2 =  vAB.sqrMagnitude;
        float k = angelCos / len2;
        
        float r1 = outDis * outDis / len2;
        if (k < -r1)
        {
            inSegment = false;
            D = A;
            return (A - C).magnitude;
        }
        else if (k > 1 + r1)
        {
            inSegment = false;
            D = B;
            return (B - C).magnitude;
        }
        else
        {
            inSegment = true;
            D = vAB * k + A;
            return (D - C).magnitude;
        }


    }
    /// <summary>
    /// Closest-point version: a projection before A or past B clamps to that endpoint and reports
    /// not in the segment. The distance returned is always from C to D.
    /// </summary>
    static float Pnt2SegmentDist(Vector2 C, Vector2 A, Vector2 B, out bool inSegment, out Vector2 D)
    {

        Vector2 vAB = B - A;
        Vector2 vAC = C - A;


        float angelCos = Vector2.Dot(vAB, vAC);
        float len2 = vAB.sqrMagnitude;
        float k = angelCos / len2;


        if (k < 0)
        {
            inSegment = false;
            D = A;
            return (A - C).magnitude;
        }
        else if (k > 1)
        {
            inSegment = false;
            D = B;
            return (B - C).magnitude;
        }
        else
        {
            inSegment = true;
            D = vAB * k + A;
            return (D - C).magnitude;
        }


    }


    //拾取
    public PickResult TouchPick(Vector2 touchPosition)
    {
        ///拾取1
        PickResult pick;
        pick = new PickResult();
        pick.isOnShape = false;
        pick.point = Vector2.zero;

        pick.traceVertex = -1;

        float dis1 = 9999999f;

        int vert1 = -1;
        ///找到最近的路径点
        for (int i = 0; i < pointsInScreen.Count; i++)
        {
            Vector2 dis = touchPosition - pointsInScreen[i];
            float sdis = dis.sqrMagnitude;

            if (sdis < dis1)
            {
                vert1 = i;
                dis1 = sdis;
            }

        }
        ///如果点击位置完全接近路径点，路径点改为1.5倍半径

        if (dis1 < touchKeepDistance * touchKeepDistance * 2)
        {
            pick.traceVertex = vert1;
        }

        ///找到点击位置最接近的路径点线段，如果点击线段在半径内，拾取结果改为当前线段


        float dis2 = 9999;
        Vector2 bestPoint =  Vector2.zero;
        for (int i = 0; i < pointsInScreen.Count ; i++)
        {
            Vector2 start = pointsInScreen[i];
            Vector2 end = i == pointsInScreen.Count - 1 ? pointsInScreen[0] : pointsInScreen[i + 1];

            bool inSegment;
            Vector2 out1;

            float dtmp = Pnt2SegmentDist(touchPosition, start, end,out inSegment,out out1);

            if (dtmp < dis2)
            {
                dis2 = dtmp;
                bestPoint = out1;
            }
        }

        if (dis2 < touchKeepDistance)
        {
            pick.isOnShape = true;
            pick.point = bestPoint;

        }
        return pick;
    }

    /// <summary>
    /// Returns the index of the nearest vertex within touchKeepDistance, or -1. The loop stops
    /// before the last vertex, so that index is never returned.
    /// </summary>
    public int TouchPick_2(Vector2 touchPosition)
    {
        float dis1 = 9999999f;

        int vert1 = -1;
        ///找到最近的路径点
        for (int i = 0; i < pointsInScreen.Count - 1; i++)
        {
            Vector2 dis = touchPosition - pointsInScreen[i];
            float sdis = dis.sqrMagnitude;

            if (sdis < dis1)
            {
                vert1 = i;
                dis1 = sdis;
            }

        }

        if (dis1 < touchKeepDistance * touchKeepDistance)
        {
            return vert1;
        }
        return -1;

    }

    ///拾取，按线段
    public PickResult TouchPick_1(Vector2 touchPosition)
    {
        ///拾取1
        PickResult pick;
        pick = new PickResult();
        pick.isOnShape = false;
        pick.point = Vector2.zero;

        pick.traceVertex = -1;

        float dis1 = 9999999f;

        int vert1 = -1;
        ///找到最近的路径点
        for (int i = 0; i < pointsInScreen.Count; i++)
        {
            Vector2 dis = touchPosition - pointsInScreen[i];
            float sdis = dis.sqrMagnitude;

            if (sdis < dis1)
            {
                vert1 = i;
                dis1 = sdis;
            }
            
        }
        ///如果点击位置完全接近路径点，路径点改为1.5倍半径
    
        if (dis1 < touchKeepDistance * touchKeepDistance * 1.5f)
        {
            pick.traceVertex = vert1;
        }

        ///找到点击位置最接近的路径点线段，如果点击线段在半径内，拾取结果改为当前线段


        Vector2 vert1Pos = pointsInScreen[vert1];

        int vert2;
        Vector2 vert2Pos;

        // Neighbors wrap around: vertex 0's previous vertex is the last one, and the last vertex's
        // next is 0.
        if (vert1 == 0)
        {
            vert2 = pointsInScreen.Count - 1;
            vert2Pos = pointsInScreen[pointsInScreen.Count - 1];
        }
        else
        {
            vert2 = vert1 - 1;
            vert2Pos = pointsInScreen[vert1 - 1];
        }

        int vert3;
        Vector2 vert3Pos;

        if (vert1 == pointsInScreen.Count - 1)
        {
            vert3 = 0;
            vert3Pos = pointsInScreen[0];
        }
        else
        {
            vert3 = vert1 + 1;
            vert3Pos = pointsInScreen[vert1 + 1];
        }

        pick.vertex1 = vert1;
        bool inSegment1, inSegment2;
        Vector2 p1, p2;
        Vector2 bestPoint =  Vector2.zero;
        float bestDis;

        
        float dis2 = Pnt2SegmentDist(touchPosition, vert1Pos, vert2Pos, out inSegment1,out p1, touchKeepDistance);
        float dis3 = Pnt2SegmentDist(touchPosition, vert1Pos, vert3Pos, out inSegment2,out p2, touchKeepDistance);

        
        // When the projection falls inside both edges, the nearer edge wins; otherwise whichever
        // edge contains it is used.
        if (inSegment1 && inSegment2)
        {
            if (dis2 < dis3)
            {
                bestPoint = p1;
                bestDis = dis2;
                pick.vertex2 = vert2;
            }
            else
            {
                bestPoint = p2;
                bestDis = dis3;
                pick.vertex2 = vert3;
            }
        }
        else if (inSegment1)
        {
            bestPoint = p1;
            bestDis = dis2;
            pick.vertex2 = vert2;
        }
        else if (inSegment2)
        {
            bestPoint = p2;
            bestDis = dis3;
            pick.vertex2 = vert3;
        }
        else
        {
            // Neither edge contains the projection, so this sentinel keeps isOnShape false.
            bestDis = 9999;
        }

        if (bestDis < touchKeepDistance)
        {
            pick.isOnShape = true;
            pick.point = bestPoint;

        }
        return pick;
    }
}

/// <summary>
/// Controls one side's tracing and pairs with the StageShape on the other half through oppStage,
/// which it compares against by completed-shape count.
/// </summary>
public class StageShape : MonoBehaviour, IStage
{
    

    /// <summary>
    /// This is both the pause before the next shape and the cap on this side's wait once the
    /// opponent starts drawing.
    /// </summary>
    private const float completeOneAndWaitNextTime = 1.0f;

    public bool hardMode;
    private bool leftOrRight;
    private Camera stageCamera;
    public TextAsset[] shapeAssetEasy;
    public TextAsset[] shapeAssetHard;

    TextAsset[] shapes;
    //对应shape对象
    private ShapeData shapeData;
    ShapeView shapeView;

    //对端场景
    StageShape oppStage;

    /// <summary>
    /// -1 means no finger is being tracked.
    /// </summary>
    int fingerId = -1;

    bool isOver = false;

    Text topText;
    Text bottomText;

    bool beginTrace = false;

    //为了防止双方同时完成此标记完成表示当前图形完成且等待对方完成
    bool completeOneAndWaitOpp;
    //完成当前图形等待时切换新图形，等待时不响应鼠标和触摸
    bool waitNext = false;

    bool drawFail = false;

    /// <summary>
    /// Set after a shape is finished, so that the next lift of the tracked finger, or its
    /// disappearance, is not treated as a failed cancel. It is cleared after one use and when a new
    /// shape loads.
    /// </summary>
    bool allowCancel = false;


    Vector2 lastPosition;

    //绘制时间计时器
    float curTimer = 0;
    /// <summary>
    /// drawTime is the time allowed for one trace and shrinks as shapes are finished; waitTime is
    /// the time allowed to start a trace; stopTime is how long a finger may rest before failing.
    /// </summary>
    float drawTime = 0;
    float waitTime = 0;
    float stopTime;
    float curStopTimer;

    GameTimer gameTimer;

    bool isStartGame;

    int curShape;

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

    public InputCtrlMode GetInputCtrlMode()
    {
        return new InputCtrlMode();
    }

    int completeShape;

    /// <summary>
    /// True once this side has finished at least shapeNo shapes; the opposite side calls this with
    /// its own count.
    /// </summary>
    public bool IsCompleteShape(int shapeNo)
    {
        if (completeShape < shapeNo)
        {
            return false;
        }
        return true;
    }

    //是否有一笔绘制中
    public bool IsBegin()
    {
        return beginTrace;
    }

    // Use this for initialization
    public IStage Init(bool leftOrRight, Camera ca, Text topText, Text bottomText, int diffcult, GameTimer timer)
    {
        GameMain.inst.disableslowDown = true;
        stageCamera = ca;
        this.leftOrRight = leftOrRight;
        this.topText = topText;
        this.bottomText = bottomText;
        if (leftOrRight)
        {
            oppStage = GameMain.inst.rightStageGO.GetComponent<StageShape>();
        }
        else
        {
            oppStage = GameMain.inst.leftStageGO.GetComponent<StageShape>();
        }
        this.gameTimer = timer;
        gameTimer.SetManualMode();
        timer.timeAsScore = false;
		bottomText.text = Lang.Get("DrawShape");

        waitTime = 6.0f;
        stopTime = 0.75f;

        if (hardMode)
        {
            shapes = shapeAssetHard;
        }
        else
        {
            shapes = shapeAssetEasy;
        }
        // The first trace gets the timer's full duration.
        drawTime = gameTimer.duration;

        curShape = 0;
        completeShape = 0;
        // The left side keeps an even index and the right side an odd one, so with two or more
        // shapes the halves start on different ones. For example, with 5 shapes a right-side roll
        // of 4 becomes 5 and wraps to 1.
        curShape = Random.Range(0, shapes.Length);
        if (leftOrRight&& curShape % 2 == 1)
        {
            curShape++;
            if (curShape >= shapes.Length)
            {
                curShape = 0;
            }
        }else if (!leftOrRight && curShape % 2 == 0)
        {
            curShape++;
            if (curShape >= shapes.Length)
            {
                // Wrapping goes to index 1, the first odd one; with only one shape that is index 0.
                curShape = 1 % shapes.Length;
            }
        }
        return this;
    }

    /// <summary>
    /// Needs Init first for shapes, curShape and leftOrRight. It builds the view and starts the
    /// wait countdown.
    /// </summary>
    public void StartGame()
    {
        ///绘制第一个图形
        

        shapeData = ShapeData.Load(shapes[curShape]);

        shapeView = new ShapeView();
        shapeView.InitShape(shapeData, leftOrRight);
        beginTrace = false;

        //等待绘制计时器
        curTimer = waitTime;

        isStartGame = true;
        waitNext = false;
    }

    /// <summary>
    /// Assumes StartGame has already created shapeView.
    /// </summary>
    public void StopGame()
    {
        isStartGame = false;

        shapeView.ClearTrace();
        shapeView.ClearShape();
    }
    /// <summary>
    /// Counts the shape and shortens the next drawTime to 0.75 of the timer duration after one
    /// shape, 0.5 after two and 0.333 after that; a 12-second duration gives 9, 6 and then about 4
    /// seconds.
    /// </summary>
    void _DrawComplete()
    {
		topText.text = Lang.Get("CompleteOne");
        gameTimer.Upgrade();
        gameTimer.AddScore();

        completeShape++;
        switch (completeShape)
        {
            case 0:
                drawTime = gameTimer.duration;
                break;
            case 1:
                drawTime = gameTimer.duration * 0.75f ;
                break;
            case 2:
                drawTime = gameTimer.duration * 0.5f ;
                break;

            default:
                drawTime = gameTimer.duration * 0.333f;
                break;
        }


        fingerId = -1;
        beginTrace = false;

        allowCancel = true;
        // Update holds this side here until the opponent catches up, and allowCancel absorbs the
        // lift that ends the finished trace.
        completeOneAndWaitOpp = true;

    }

    
    ///切换到下一张图形
    void _NewShape()
    {
        // Advances cyclically through the list. This runs through Invoke after the pause, replaces
        // the old view and starts a new wait countdown.
        curShape = (curShape + 1) % shapes.Length;
        shapeData = null;
        shapeData = ShapeData.Load(shapes[curShape]);
        shapeView.ClearTrace();
        shapeView.ClearShape();
        shapeView = new ShapeView();
        shapeView.InitShape(shapeData, leftOrRight);
        beginTrace = false;
        //等待绘制计时器
        curTimer = waitTime;
        waitNext = false;
        completeOneAndWaitOpp = false;

        fingerId = -1;
        beginTrace = false;

        allowCancel = false;
    }

    /// <summary>
    /// drawFail freezes Update, the reason is shown and the trace turns red. isOver is set 0.8
    /// seconds later through Invoke, so the red trace stays visible until then.
    /// </summary>
    void _DrawFail(string loseMsgKey)
    {
        beginTrace = false;
        drawFail = true;
        curTimer = waitTime;
        fingerId = -1;
        topText.text = Lang.Get(loseMsgKey);
        shapeView.ChangeTraceColor();
        Invoke("_SetLose" , 0.8f);
    }

    /// <summary>
    /// Only the outline and materials are freed here; the trace lines remain until a later
    /// ClearTrace.
    /// </summary>
    void _SetLose()
    {
        isOver = true;
        shapeView.ClearShape();
    }

    /// <summary>
    /// Left accepts x up to half the screen width and right accepts x from there on, so a touch
    /// exactly on the midline counts for both sides.
    /// </summary>
    bool _IsInStage(Vector2 pos)
    {
        if (leftOrRight)
        {
            return pos.x <= Screen.width / 2;
        }
        return pos.x >= Screen.width / 2;
    }
    // Update is called once per frame
    void Update()
    {
        // The checks run in this order: stage stopped, failed, pausing between shapes, waiting for
        // the opponent. Only after all of them does a countdown run and input get read.
        if (StageUtils.IsStageStop(this))
        {
            return;
        }

        if (drawFail)
        {
            return;
        }

        if (waitNext)
        {
            return;
        }



        // With no opponent, the next shape follows after the pause; otherwise this side waits
        // until the opponent's completed count reaches its own.
        if (completeOneAndWaitOpp)
        {
            if (oppStage == null)
            {
                completeOneAndWaitOpp = false;
                waitNext = true;
                Invoke("_NewShape", completeOneAndWaitNextTime);

            }
            else
            {
                if (oppStage.IsCompleteShape(completeShape))
                {
                    completeOneAndWaitOpp = false;
                    waitNext = true;
                    Invoke("_NewShape", completeOneAndWaitNextTime);
                }
            }

            return;
        }

        if (!beginTrace)
        {
            curTimer -= Time.deltaTime;

            if (curTimer <= 0)
            {
                _DrawFail("DrawShapeLose_TimeOut");
                return;
            }

            // Once the opponent has started tracing, this side's remaining wait is cut to one
            // second; for example, 4.2 seconds left becomes 1.
            if (oppStage != null && oppStage.IsBegin() && curTimer > completeOneAndWaitNextTime)
            {
                curTimer = completeOneAndWaitNextTime;
            }
            topText.text = Lang.Get("DrawShapeWait") + "<color=red>" + StageUtils.TimeToStr(curTimer) + "</color>";
        }
        else
        {

            curTimer -= Time.deltaTime;

            if (curTimer <= 0)
            {
                _DrawFail("DrawShapeLose_TimeOut");
                return;
            }
            // The draw countdown turns red when it falls below about 4 seconds.
            if (curTimer > 3.999f)
            {
				topText.text = Lang.Get("DrawShapeDrawing") + StageUtils.TimeToStr(curTimer);
            }
            else
            {
				topText.text = Lang.Get("DrawShapeDrawing") + "<color=red>" + StageUtils.TimeToStr(curTimer) + "</color>";
            }
            
        }




        // Input is read only on frames where the countdown has not run out.
        _TouchCtrl();
    }

    private void _TouchCtrl()
    {
        // The whole frame of touch handling is skipped while the pointer is over a UI object.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        Touch touch;

        if (!beginTrace)
        {
            // A trace starts only from a Began touch on this side's half that lands on the
            // outline. The first such touch wins, and its fingerId is tracked from then on.
            for (int i = 0; i < Input.touchCount; i++)
            {
                touch = Input.GetTouch(i);

                if (touch.phase == TouchPhase.Began)
                {
                    /// 判断启动位置，左上屏在左侧启动，右下屏在右侧启动
                    if (_IsInStage(touch.position))
                    {
                        if (shapeView.BeginTrace(touch.position))
                        {
                            beginTrace = true;
                            // The draw countdown replaces the wait countdown from here on.
                            curTimer = drawTime;
                            fingerId = touch.fingerId;
                            break;
                        }

                    }
                }
            }

        }
        else
        {
            bool find = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                touch = Input.GetTouch(i);

                // Touches from any other finger are ignored during a trace.
                if (touch.fingerId == fingerId)
                {
                    find = true;
                    // Lifting the tracked finger fails the stage unless allowCancel was set by a
                    // shape just finished.
                    if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                    {
                        curStopTimer = 0;
                        fingerId = -1;
                        beginTrace = false;
                        if (allowCancel)
                        {
                            allowCancel = false;
                        }
                        else
                        {
                            _DrawFail("DrawShapeLose_Cancel");
                        }

                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        if (!shapeView.AddTrace(touch.position))
                        {
                            curStopTimer = 0;
                            _DrawFail("DrawShapeLose_ShapeOut");
                        }
                        else
                        {
                            // A move of under one pixel adds to the stop timer the same way a
                            // stationary frame does, but only the Stationary branch checks it
                            // against stopTime.
                            if ((lastPosition - touch.position).SqrMagnitude() < 1)
                            {
                                curStopTimer += Time.deltaTime;
                            }
                            else
                            {
                                curStopTimer = 0;
                            }

                            lastPosition = touch.position;


                            // Completion is checked after every move that stays on the outline.
                            if (shapeView.FinishTrace())
                            {
                                _DrawComplete();
                            }
                        }
                    }
                    else if (touch.phase == TouchPhase.Stationary)
                    {
                        curStopTimer += Time.deltaTime;

                        // Resting longer than stopTime, 0.75 seconds, fails the trace.
                        if (curStopTimer > stopTime)
                        {
                            _DrawFail("DrawShapeLose_Stop");
                        }
                    }
                }


            }

            // If the tracked finger is missing from this frame's touches, it is handled like a
            // lift.
            if (!find)
            {
                if (allowCancel)
                {
                    allowCancel = false;
                }
                else
                {
                    _DrawFail("DrawShapeLose_Cancel");
                }
            }
        }
    }

    /// <summary>
    /// Mouse counterpart of _TouchCtrl: pressing the button starts, holding it extends and
    /// releasing it ends the trace. It tracks no finger id and checks the stop limit while the
    /// button is held.
    /// </summary>
    private void _MouseCtrl()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (!_IsInStage(Input.mousePosition))
        {
            return;
        }



        if (Input.GetMouseButtonDown(0))
        {
            if (shapeView.BeginTrace(Input.mousePosition))
            {
                curTimer = drawTime;
                beginTrace = true;
            }
        }
        else if (Input.GetMouseButton(0) && beginTrace)
        {
            if (!shapeView.AddTrace(Input.mousePosition))
            {
                _DrawFail("DrawShapeLose_ShapeOut");
            }
            else
            {
                if ((lastPosition - new Vector2(Input.mousePosition.x, Input.mousePosition.y)).SqrMagnitude() < 1)
                {
                    curStopTimer += Time.deltaTime;

                    if (curStopTimer > stopTime)
                    {
                        _DrawFail("DrawShapeLose_Stop");
                    }
                }
                else
                {
                    curStopTimer = 0;
                }

                lastPosition = Input.mousePosition;


                if (shapeView.FinishTrace())
                {
                    _DrawComplete();
                }
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (allowCancel)
            {
                allowCancel = false;
                beginTrace = false;
            }
            else
            {
                _DrawFail("DrawShapeLose_Cancel");
            }

        }
    }


    /// <summary>
    /// Frees the lines and materials when the stage object is destroyed, if a view was ever built.
    /// </summary>
    void OnDestroy()
    {
        if (shapeView != null)
        {
            shapeView.ClearTrace();
            shapeView.ClearShape();
        }
    }

	/// <summary>
	/// Clears the failure and any pending _SetLose or _NewShape call, then reopens input.
	/// allowCancel is left true, so the first lift after respawn does not fail. curTimer still
	/// holds waitTime from _DrawFail, so play resumes with a full wait countdown.
	/// </summary>
	public void Respawn()
	{
        isOver = false;
        CancelInvoke();

        fingerId = -1;
        beginTrace = false;
        waitNext = true;
        allowCancel = true;
        topText.text = string.Empty;
        drawFail = false;
        completeOneAndWaitOpp = false;
        waitNext = false;
    }


}
