/*
 * Fits an orthographic camera to a world rectangle and builds a rectangular 2D arena. The static
 * camera methods choose an orthographic size so the world fills the screen strip left between a
 * bottom band and a top band. They then move the camera down so world y = 0 sits at the centre of
 * that strip. Init and InitSmall create four thin walls with BoxCollider2D on the outline, and
 * four wider background panels outside them whose colliders are disabled. All of these are
 * parented to a stage transform the caller supplies. After either init, the fields top, bottom,
 * left and right hold the inner faces of the walls, which bound the usable space.
 */
using UnityEngine;


/// <summary>
/// 舞台
/// </summary>
public class GameStageBorder {

    /// <summary>
    /// 舞台横
    /// </summary>
    public const float stageWidth = 360f;

    /// <summary>
    /// 舞台縦
    /// </summary>
    public const float stageHeight = 400f;

    /// <summary>
    /// 上の壁
    /// </summary>
	public GameObject topBorder;
	
    /// <summary>
    /// したのかべ
    /// </summary>
    public GameObject bottomBorder;

    /// <summary>
    /// 左のかべ
    /// </summary>
    public GameObject leftBorder;

    /// <summary>
    /// 右のかべ
    /// </summary>
    public GameObject rightBorder;

    /// <summary>
    /// 上の背景
    /// </summary>
    public GameObject topBackground;

    /// <summary>
    /// 下の背景
    /// </summary>
    public GameObject bottomBackground;

    /// <summary>
    /// 左の背景
    /// </summary>
    public GameObject leftBackground;

    /// <summary>
    /// 右の背景
    /// </summary>
    public GameObject rightBackground;

    /// <summary>
    /// 上
    /// </summary>
    public float top;

    /// <summary>
    /// 下
    /// </summary>
    public float bottom;

    /// <summary>
    /// 左
    /// </summary>
    public float left;

    /// <summary>
    /// 右
    /// </summary>
    public float right;

    /// <summary>
    /// ボーダーのサイズ
    /// </summary>
    public float borderSize;

    /// <summary>
    /// カメラを画面サイズによって変更
    /// </summary>
    /// <param name="ca"></param>
    /// <param name="gameWorldWidth"></param>
    /// <param name="gameWorldHeight"></param>
    public static void SetCameraSizeFixSize(Camera ca, float gameWorldWidth, float gameWorldHeight)
    {
        //下がスクリーンの下からのボタンの高さの比率
        float orignHeight = 175;
        // The bottom band is (175 + 30) / 1080 ≈ 0.190 of the screen height and the top band is
        // 100 / 1800 ≈ 0.056, so about 75% of the height remains for the world.
        float downPerFor = (orignHeight + 30) / 1080f;

        //上がスクリーンの上からのボタン気持ち比の高さの比率
        float upPerFor = 100f / 1800f;

        // The strip width is half the screen width, computed by integer division because
        // Screen.width is an int, so an odd width such as 1081 gives 540.
        float gameWorldHeightNew = Screen.height * (1 - downPerFor - upPerFor);
        float gameWorldWidthNew = Screen.width / 2;

        // If the world is taller for its width than the strip, height limits the fit; otherwise
        // width does. On a 1080×1920 screen with a 360×400 world the strip is about 540×1449
        // pixels; 400/360 ≈ 1.11 is not above 1449/540 ≈ 2.68, so the width branch runs.
        float orthographicSize;
        //幅優先
        if (gameWorldHeight / gameWorldWidth > (gameWorldHeightNew) / (gameWorldWidthNew))
        {   
            // Orthographic size is half the visible height in world units; scaling by
            // Screen.height over the strip height makes the world height fill the strip rather
            // than the whole screen.
            orthographicSize = gameWorldHeight * 0.5f * Screen.height / gameWorldHeightNew;
        }
        else
        {
            // Half the screen width shows gameWorldWidth units, so the full screen height shows
            // gameWorldWidth × Screen.height / (Screen.width / 2), halved for the size; with the
            // example numbers 360 × 0.5 × 1920 / 540 = 640.
            orthographicSize = gameWorldWidth * 0.5f * Screen.height / (Screen.width / 2);
        }

        // The strip centre lies (downPerFor − upPerFor) / 2 of the screen above the screen centre,
        // which is (downPerFor − upPerFor) × orthographicSize world units, since the view spans 2
        // × orthographicSize. Shifting the camera down by that amount puts world y = 0 at the
        // strip centre. Example: (0.190 − 0.056) × 640 ≈ 85.9, so the camera sits at y ≈ −85.9.
        float cameraY = -(downPerFor - upPerFor) * orthographicSize;

        ca.orthographicSize = orthographicSize;
        // x stays 0, so only the vertical offset changes, and every call overwrites any earlier
        // camera position.
        ca.transform.position = new Vector3(0, cameraY, -10);
    }

    /// <summary>
    /// This uses the same fit as SetCameraSizeFixSize, but both band heights are parameters
    /// measured against a 1080-pixel reference. With the defaults, bottom 120 gives 0.111 and top
    /// 60 gives 0.056, leaving about 83% of the screen height.
    /// </summary>
    public static void SetCameraSizeFixSizeNoButton(Camera ca, float gameWorldWidth, float gameWorldHeight, float bottom = 120, float top = 60)
    {
        //下がスクリーンの下からのボタンの高さの比率
        float downPerFor = bottom / 1080f;

        //上がスクリーンの上からのボタン気持ち比の高さの比率
        float upPerFor = top / 1080f;

        // If bottom + top reaches 1080, the strip height is zero or negative, and both the ratio
        // test and the height branch below divide by it.
        float gameWorldHeightNew = Screen.height * (1 - downPerFor - upPerFor);
        float gameWorldWidthNew = Screen.width / 2;

        float orthographicSize;
        //幅優先
        if (gameWorldHeight / gameWorldWidth > (gameWorldHeightNew) / (gameWorldWidthNew))
        {
            orthographicSize = gameWorldHeight * 0.5f * Screen.height / gameWorldHeightNew;
        }
        else
        {
            orthographicSize = gameWorldWidth * 0.5f * Screen.height / (Screen.width / 2);
        }

        // With the defaults on a 1080×1920 screen and a 360×400 world, the strip is about 540×1600
        // and the width branch gives 640. The camera y is then −(0.111 − 0.056) × 640 ≈ −35.6.
        float cameraY = -(downPerFor - upPerFor)*orthographicSize;

        ca.orthographicSize = orthographicSize;
        ca.transform.position = new Vector3(0, cameraY, -10);
    }

    /// <summary>
    /// The world dimensions are fixed here: the height comes from stageHeight (400) and the width
    /// is the literal 380. The bands match SetCameraSizeFixSize.
    /// </summary>
    public static void SetCameraSize(Camera ca)
    {
       //下がスクリーンの下からのボタンの高さの比率
        float orignHeight = 175;
        float downPerFor = (orignHeight + 30) / 1080f;

        //上がスクリーンの上からのボタン気持ち比の高さの比率
        float upPerFor = 100f / 1800f;

        // Here gameWorldHeight and gameWorldWidth hold the strip size in pixels, unlike the
        // world-unit parameters of the same names in the other two methods.
        float gameWorldHeight = Screen.height * (1 - downPerFor - upPerFor);
        float gameWorldWidth = Screen.width / 2;

        float orthographicSize;
        //幅優先
        if (GameStageBorder.stageHeight / 380 > (gameWorldHeight) / (gameWorldWidth))
        {
            // The height branch is taken on wide screens. On 1920×1080 the strip is about 960×815;
            // 400/380 ≈ 1.05 exceeds 815/960 ≈ 0.85, so the size is 400 × 0.5 × 1080 / 815 ≈ 265.
            orthographicSize = GameStageBorder.stageHeight * 0.5f * Screen.height / gameWorldHeight;
        }
        else
        {
            // On a 1080×1920 screen, 400/380 ≈ 1.05 is below 1449/540 ≈ 2.68, so this branch gives
            // 380 × 0.5 × 1920 / 540 ≈ 675.6.
            orthographicSize = 380 * 0.5f * Screen.height / (Screen.width / 2);
        }

        float cameraY = -(downPerFor - upPerFor) * orthographicSize;

        ca.orthographicSize = orthographicSize;
        ca.transform.position = new Vector3(0, cameraY, -10);
    }

    /// <summary>
    /// 舞台を初期化をする
    /// </summary>
    /// <param name="stage"></param>
    public void Init(Transform stage, int layer,Color bgColor)
    {
        //上
        var top = 200;

        //下
        var bottom = -200;

        //左
        var left = -180;

        //右
        var right = 180;

        // The outline is 360 × 400 centred on the origin, which matches stageWidth and
        // stageHeight. Walls are 4 units thick, and every object created here is placed at z = −1.
        borderSize = 4f;
        var zOff = -1f;

        // The locals top, bottom, left and right shadow these fields, hence the this. prefix. Each
        // wall is centred on the outline, so half its thickness comes off to give the inner faces:
        // top 200 − 2 = 198, bottom −198, left −178, right 178.
        this.top = top - this.borderSize / 2;
        this.bottom = bottom + this.borderSize / 2;
        this.left = left + this.borderSize / 2;
        this.right = right - this.borderSize / 2;

        //上の壁
        this.topBorder = new GameObject();
        // Position is set in world space before parenting, and assigning transform.parent later
        // keeps the world position. The walls therefore land at these coordinates whatever the
        // stage transform is.
        this.topBorder.transform.position = new Vector3(0, top, zOff);
        // With unit scale and zero rotation, the wall's own transform does not stretch the Quad's
        // width and height or the collider size.
        this.topBorder.transform.localScale = new Vector3(1, 1, 1);
        this.topBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var t = this.topBorder.AddComponent<Quad>();
        // Horizontal walls are the outline width plus one thickness, 360 + 4 = 364, so they reach
        // the outer edges of the side walls and close the corners.
        t.width = right - left + this.borderSize;
        t.height = this.borderSize;

        // The collider matches the drawn quad exactly, and with zero offset it is centred on the
        // object.
        var boxT = this.topBorder.AddComponent<BoxCollider2D>();
        boxT.offset = Vector2.zero;
        boxT.size = new Vector2(right - left + this.borderSize, this.borderSize);
         
        this.topBorder.layer = layer;
        this.topBorder.transform.parent = stage;
        this.topBorder.name = "Top";


        //したの壁
        this.bottomBorder = new GameObject();
        // The bottom wall mirrors the top one at y = −200, with the same 364 × 4 size.
        this.bottomBorder.transform.position = new Vector3(0, bottom, zOff);
        this.bottomBorder.transform.localScale = new Vector3(1, 1, 1);
        this.bottomBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var b = this.bottomBorder.AddComponent<Quad>();
        b.width = right - left + this.borderSize;
        b.height = this.borderSize;

        var boxB = this.bottomBorder.AddComponent<BoxCollider2D>();
        boxB.offset = Vector2.zero;
        boxB.size = new Vector2(right - left + this.borderSize, this.borderSize);

        this.bottomBorder.layer = layer;
        this.bottomBorder.transform.parent = stage;
        this.bottomBorder.name = "Bottom";

        //左の壁
        this.leftBorder = new GameObject();
        // Side walls sit at the vertical centre (200 + −200) / 2 = 0, computed in int arithmetic
        // because the locals are ints.
        this.leftBorder.transform.position = new Vector3(left, (top + bottom) / 2, zOff);
        this.leftBorder.transform.localScale = new Vector3(1, 1, 1);
        this.leftBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var l = this.leftBorder.AddComponent<Quad>();
        l.width = this.borderSize;
        // Side walls are exactly the outline height of 400 with no extra thickness, because the
        // horizontal walls already cover the corners.
        l.height = top - bottom;

        var boxL = this.leftBorder.AddComponent<BoxCollider2D>();
        boxL.offset = Vector2.zero;
        boxL.size = new Vector2(this.borderSize, top - bottom);

        this.leftBorder.layer = layer;
        this.leftBorder.transform.parent = stage;
        this.leftBorder.name = "Left";

        //右の壁
        this.rightBorder = new GameObject();
        this.rightBorder.transform.position = new Vector3(right, (top + bottom) / 2, zOff);
        this.rightBorder.transform.localScale = new Vector3(1, 1, 1);
        this.rightBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var r = this.rightBorder.AddComponent<Quad>();
        r.width = this.borderSize;
        r.height = top - bottom;

        var boxR = this.rightBorder.AddComponent<BoxCollider2D>();
        boxR.offset = Vector2.zero;
        boxR.size = new Vector2(this.borderSize, top - bottom);

        this.rightBorder.layer = layer;
        this.rightBorder.transform.parent = stage;
        this.rightBorder.name = "Right";

        //背景 : 上
        this.topBackground = new GameObject();
        // Each panel is 200 deep and its inner edge touches the wall's outer edge: the centre is
        // 200 + 2 + 100 = 302, so it spans y 202 to 402.
        this.topBackground.transform.position = new Vector3(0, top + (this.borderSize / 2) + 100, zOff);
        this.topBackground.transform.localScale = new Vector3(1, 1, 1);
        this.topBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var tb = this.topBackground.AddComponent<Quad>();
        // The width 364 + 200 = 564 spans x −282 to 282, running 100 past the outer edge of each
        // side wall.
        tb.width = right - left + this.borderSize + 200;
        tb.height = 200;
        // Only the background panels are tinted with bgColor; the walls get no colour set here.
        tb.material.color = bgColor;
        
        this.topBackground.layer = layer;
        this.topBackground.transform.parent = stage;
        this.topBackground.name = "BgTop";

        // The collider is added after parenting, sized to the panel and then disabled, so it takes
        // no part in collisions unless other code enables it.
        var boxTB = this.topBackground.AddComponent<BoxCollider2D>();
        boxTB.offset = Vector2.zero;
        boxTB.size = new Vector2(tb.width, tb.height);
        boxTB.enabled = false;

        //背景 : 下
        this.bottomBackground = new GameObject();
        // The bottom panel's centre is −200 − 2 − 100 = −302, so it spans y −402 to −202.
        this.bottomBackground.transform.position = new Vector3(0, bottom - (this.borderSize / 2) - 100, zOff);
        this.bottomBackground.transform.localScale = new Vector3(1, 1, 1);
        this.bottomBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var bb = this.bottomBackground.AddComponent<Quad>();
        bb.width = right - left + this.borderSize + 200;
        bb.height = 200;
        bb.material.color = bgColor;

        this.bottomBackground.layer = layer;
        this.bottomBackground.transform.parent = stage;
        this.bottomBackground.name = "BgBottom";

        var boxBB = this.bottomBackground.AddComponent<BoxCollider2D>();
        boxBB.offset = Vector2.zero;
        boxBB.size = new Vector2(bb.width, bb.height);
        boxBB.enabled = false;

        //背景 : 左
        this.leftBackground = new GameObject();
        // The left panel's centre is x −180 − 2 − 100 = −282, so it spans x −382 to −182, level
        // with the arena centre.
        this.leftBackground.transform.position = new Vector3(left - (this.borderSize / 2) - 100, (top + bottom) / 2, zOff);
        this.leftBackground.transform.localScale = new Vector3(1, 1, 1);
        this.leftBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var bl = this.leftBackground.AddComponent<Quad>();
        bl.width = 200;
        // Side panels are 400 + 4 + 200 = 604 tall, spanning y −302 to 302.
        bl.height = top - bottom + this.borderSize + 200;
        bl.material.color = bgColor;

        this.leftBackground.layer = layer;
        this.leftBackground.transform.parent = stage;
        this.leftBackground.name = "BgLeft";

        var boxBL = this.leftBackground.AddComponent<BoxCollider2D>();
        boxBL.offset = Vector2.zero;
        boxBL.size = new Vector2(bl.width, bl.height);
        boxBL.enabled = false;

        //背景 : 右
        this.rightBackground = new GameObject();
        // The right panel mirrors the left one: its centre is x 282 and it spans 182 to 382.
        this.rightBackground.transform.position = new Vector3(right + (this.borderSize / 2) + 100, (top + bottom) / 2, zOff);
        this.rightBackground.transform.localScale = new Vector3(1, 1, 1);
        this.rightBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var br = this.rightBackground.AddComponent<Quad>();
        br.width = 200;
        br.height = top - bottom + this.borderSize + 200;
        br.material.color = bgColor;

        this.rightBackground.layer = layer;
        this.rightBackground.transform.parent = stage;
        this.rightBackground.name = "BgRight";

        var boxBR = this.rightBackground.AddComponent<BoxCollider2D>();
        boxBR.offset = Vector2.zero;
        boxBR.size = new Vector2(br.width, br.height);
        boxBR.enabled = false;
    }

    /// <summary>
    /// Builds the same arena as Init with a shorter outline of 360 wide by 150 tall. The inner
    /// faces become top 73, bottom −73, left −178 and right 178. This height does not match
    /// stageHeight, which stays 400.
    /// </summary>
    public void InitSmall(Transform stage, int layer, Color bgColor)
    {
        //上
        var top = 75;

        //下
        var bottom = -75;

        //左
        var left = -180;

        //右
        var right = 180;

        borderSize = 4f;
        var zOff = -1f;

        this.top = top - this.borderSize / 2;
        this.bottom = bottom + this.borderSize / 2;
        this.left = left + this.borderSize / 2;
        this.right = right - this.borderSize / 2;

        //上の壁
        this.topBorder = new GameObject();
        this.topBorder.transform.position = new Vector3(0, top, zOff);
        this.topBorder.transform.localScale = new Vector3(1, 1, 1);
        this.topBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var t = this.topBorder.AddComponent<Quad>();
        t.width = right - left + this.borderSize;
        t.height = this.borderSize;

        var boxT = this.topBorder.AddComponent<BoxCollider2D>();
        boxT.offset = Vector2.zero;
        boxT.size = new Vector2(right - left + this.borderSize, this.borderSize);
         
        this.topBorder.layer = layer;
        this.topBorder.transform.parent = stage;
        this.topBorder.name = "Top";


        //したの壁
        this.bottomBorder = new GameObject();
        this.bottomBorder.transform.position = new Vector3(0, bottom, zOff);
        this.bottomBorder.transform.localScale = new Vector3(1, 1, 1);
        this.bottomBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var b = this.bottomBorder.AddComponent<Quad>();
        b.width = right - left + this.borderSize;
        b.height = this.borderSize;

        var boxB = this.bottomBorder.AddComponent<BoxCollider2D>();
        boxB.offset = Vector2.zero;
        boxB.size = new Vector2(right - left + this.borderSize, this.borderSize);

        this.bottomBorder.layer = layer;
        this.bottomBorder.transform.parent = stage;
        this.bottomBorder.name = "Bottom";

        //左の壁
        this.leftBorder = new GameObject();
        // Side walls are centred at (75 + −75) / 2 = 0 and are 150 tall.
        this.leftBorder.transform.position = new Vector3(left, (top + bottom) / 2, zOff);
        this.leftBorder.transform.localScale = new Vector3(1, 1, 1);
        this.leftBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var l = this.leftBorder.AddComponent<Quad>();
        l.width = this.borderSize;
        l.height = top - bottom;

        var boxL = this.leftBorder.AddComponent<BoxCollider2D>();
        boxL.offset = Vector2.zero;
        boxL.size = new Vector2(this.borderSize, top - bottom);

        this.leftBorder.layer = layer;
        this.leftBorder.transform.parent = stage;
        this.leftBorder.name = "Left";

        //右の壁
        this.rightBorder = new GameObject();
        this.rightBorder.transform.position = new Vector3(right, (top + bottom) / 2, zOff);
        this.rightBorder.transform.localScale = new Vector3(1, 1, 1);
        this.rightBorder.transform.localEulerAngles = new Vector3(0, 0, 0);

        var r = this.rightBorder.AddComponent<Quad>();
        r.width = this.borderSize;
        r.height = top - bottom;

        var boxR = this.rightBorder.AddComponent<BoxCollider2D>();
        boxR.offset = Vector2.zero;
        boxR.size = new Vector2(this.borderSize, top - bottom);

        this.rightBorder.layer = layer;
        this.rightBorder.transform.parent = stage;
        this.rightBorder.name = "Right";

        //背景 : 上
        this.topBackground = new GameObject();
        // The top panel's centre is 75 + 2 + 100 = 177, so it spans y 77 to 277.
        this.topBackground.transform.position = new Vector3(0, top + (this.borderSize / 2) + 100, zOff);
        this.topBackground.transform.localScale = new Vector3(1, 1, 1);
        this.topBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var tb = this.topBackground.AddComponent<Quad>();
        tb.width = right - left + this.borderSize + 200;
        tb.height = 200;
        tb.material.color = bgColor;
        
        this.topBackground.layer = layer;
        this.topBackground.transform.parent = stage;
        this.topBackground.name = "BgTop";

        var boxTB = this.topBackground.AddComponent<BoxCollider2D>();
        boxTB.offset = Vector2.zero;
        boxTB.size = new Vector2(tb.width, tb.height);
        boxTB.enabled = false;

        //背景 : 下
        this.bottomBackground = new GameObject();
        // The bottom panel's centre is −177, so it spans y −277 to −77.
        this.bottomBackground.transform.position = new Vector3(0, bottom - (this.borderSize / 2) - 100, zOff);
        this.bottomBackground.transform.localScale = new Vector3(1, 1, 1);
        this.bottomBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var bb = this.bottomBackground.AddComponent<Quad>();
        bb.width = right - left + this.borderSize + 200;
        bb.height = 200;
        bb.material.color = bgColor;

        this.bottomBackground.layer = layer;
        this.bottomBackground.transform.parent = stage;
        this.bottomBackground.name = "BgBottom";

        var boxBB = this.bottomBackground.AddComponent<BoxCollider2D>();
        boxBB.offset = Vector2.zero;
        boxBB.size = new Vector2(bb.width, bb.height);
        boxBB.enabled = false;

        //背景 : 左
        this.leftBackground = new GameObject();
        this.leftBackground.transform.position = new Vector3(left - (this.borderSize / 2) - 100, (top + bottom) / 2, zOff);
        this.leftBackground.transform.localScale = new Vector3(1, 1, 1);
        this.leftBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var bl = this.leftBackground.AddComponent<Quad>();
        bl.width = 200;
        // Side panels are 150 + 4 + 200 = 354 tall, spanning y −177 to 177.
        bl.height = top - bottom + this.borderSize + 200;
        bl.material.color = bgColor;

        this.leftBackground.layer = layer;
        this.leftBackground.transform.parent = stage;
        this.leftBackground.name = "BgLeft";

        var boxBL = this.leftBackground.AddComponent<BoxCollider2D>();
        boxBL.offset = Vector2.zero;
        boxBL.size = new Vector2(bl.width, bl.height);
        boxBL.enabled = false;

        //背景 : 右
        this.rightBackground = new GameObject();
        this.rightBackground.transform.position = new Vector3(right + (this.borderSize / 2) + 100, (top + bottom) / 2, zOff);
        this.rightBackground.transform.localScale = new Vector3(1, 1, 1);
        this.rightBackground.transform.localEulerAngles = new Vector3(0, 0, 0);

        var br = this.rightBackground.AddComponent<Quad>();
        br.width = 200;
        br.height = top - bottom + this.borderSize + 200;
        br.material.color = bgColor;

        this.rightBackground.layer = layer;
        this.rightBackground.transform.parent = stage;
        this.rightBackground.name = "BgRight";

        var boxBR = this.rightBackground.AddComponent<BoxCollider2D>();
        boxBR.offset = Vector2.zero;
        boxBR.size = new Vector2(br.width, br.height);
        boxBR.enabled = false;
    }


    void Update()
    {

    }
}
