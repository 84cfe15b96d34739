/*
 * Bundles one input configuration: the control type, a sound index, three button image indices,
 * and callbacks for touch moves, taps and the down, press and up events of three buttons. The
 * fields are plain public data. type starts as InputCtrlType.NoManaged and every callback starts
 * null.
 */
using UnityEngine.SocialPlatforms.GameCenter;

public class InputCtrlMode
{
	public int soundType;
    public int button0ImageIdx;
    public int button1ImageIdx;
    public int button2ImageIdx;

    public InputCtrlType type = InputCtrlType.NoManaged;
    public TouchMoveDelegate onTouchMove;
    public TapDelegate onTap;
    public TouchMoveRLDelegate onTouchMoveRL;


    public ButtonEventDelegate onButton0Down;
    public ButtonEventDelegate onButton1Down;
    public ButtonEventDelegate onButton2Down;

    public ButtonEventDelegate onButton0Press;
    public ButtonEventDelegate onButton1Press;
    public ButtonEventDelegate onButton2Press;

    public ButtonEventDelegate onButton0Up;
    public ButtonEventDelegate onButton1Up;
    public ButtonEventDelegate onButton2Up;
}
