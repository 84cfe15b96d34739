/*
 * Routes player input for two side-by-side stages: each stage's InputCtrlMode decides whether its
 * half of the screen takes drags, horizontal drags, taps or on-screen buttons. ApplyInputCtrlMode
 * builds the controls once for a layout: stages on their own halves, halves swapped, or, when both
 * stages use buttons, the buttons of both stages shuffled together. RebuildCtrl later replaces one
 * stage's controls. Button arrays are kept per stage, while callbacks, innerDisorder flags and
 * touch state are kept per screen half (0 left, 1 right), so a swapped layout puts a stage's
 * buttons and callbacks on the opposite side. Init must run before OnUpdate, which polls touches
 * and forwards world-space taps and drag deltas to the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputCtrl
{
	/// <summary>
	/// One slot in a shuffled button layout: the screen side (true for left) and the slot's index
	/// on that side.
	/// </summary>
	struct ButtonPosition
	{
		public bool leftOrRight;
		public int idx;
		public ButtonPosition(bool l, int i)
		{
			leftOrRight = l;
			idx = i;
		}
		/// <summary>
		/// Parents the button under that side's anchor and sets its anchored position. The position
		/// comes from the two-slot table when that side holds 2 buttons; any other count uses the
		/// three-slot table. Right-side slots negate x and reverse the index, so with two right
		/// slots idx 0 lands at (-280,100) and idx 1 at (-40,100).
		/// </summary>
		public void Apply(GameObject button, int leftCount, int rightCount)
		{
			if (leftOrRight) {				
				button.transform.SetParent(GameMain.inst.leftButtonPos);
				// SetParent keeps the world transform by default, so the local scale is reset to
				// one after reparenting.
				button.transform.localScale = Vector3.one;
				if (leftCount == 2) {
					button.GetComponent<RectTransform>().anchoredPosition = TwoButtonsPos[idx];				
				} else {
					button.GetComponent<RectTransform>().anchoredPosition = ThreeButtonsPos[idx];											
				}
			} else {
				button.transform.SetParent(GameMain.inst.rightButtonPos);
				button.transform.localScale = Vector3.one;
				if (rightCount == 2) {
					button.GetComponent<RectTransform>().anchoredPosition = 
						new Vector3(-TwoButtonsPos[1 - idx].x, TwoButtonsPos[1 - idx].y, TwoButtonsPos[1 - idx].z);				
				} else {
					button.GetComponent<RectTransform>().anchoredPosition = 
						new Vector3(-ThreeButtonsPos[2 - idx].x, ThreeButtonsPos[2 - idx].y, ThreeButtonsPos[2 - idx].z);											
				}
			}
		}
	}
	const float TwoButtonOffset = 30f;
	const float ThreeButtonOffset = 15f;
	const float TwoButtonWidth = 80f;
	const float TwoButtonHeight = 80f;
	const float ThreeButtonWidth = 80f;
	const float ThreeButtonHeight = 80f;
	const float ThreeButtonTexSliced = 0f;	
	/// <summary>
	/// Anchored positions for left-side buttons. Right-side positions are made from these by
	/// negating x.
	/// </summary>
	static Vector3 TwoButton0Pos = new Vector3(40f, 100f, 0f);
	static Vector3 TwoButton1Pos = new Vector3(280f, 100f, 0f);
	static Vector3 ThreeButton0Pos = new Vector3(0f, 100f, 0f);	
	static Vector3 ThreeButton1Pos = new Vector3(210f, 100f, 0f);
	static Vector3 ThreeButton2Pos = new Vector3(420f, 100f, 0f);

	/// <summary>
	/// Static initializers run in textual order, so these arrays must stay below the positions they
	/// copy. Vector3 is a struct, so each array holds its own copies.
	/// </summary>
	static Vector3[] TwoButtonsPos = new Vector3[2] { TwoButton0Pos, TwoButton1Pos };
	static Vector3[] ThreeButtonsPos = new Vector3[3] { ThreeButton0Pos, ThreeButton1Pos, ThreeButton2Pos };
	/// <summary>
	/// Buttons of the left and right stage, indexed by stage rather than by the screen half they
	/// sit on. A rebuild sets the stage's array to null, and it stays null when the new mode has no
	/// buttons.
	/// </summary>
	GameObject[] leftStageButton = null;
	GameObject[] rightStageButton = null;

	/// <summary>
	/// Per screen half (0 left, 1 right). _TouchCtrl and _MouseCtrl invoke only the non-null
	/// entries.
	/// </summary>
	public TouchMoveDelegate[] onTouchMove = new TouchMoveDelegate[2];
	public TouchMoveRLDelegate[] onTouchMoveRL = new TouchMoveRLDelegate[2];
	public TapDelegate[] onTap = new TapDelegate[2];

	InputLayout layout;

	/// <summary>
	/// Shuffle orders for _ApplyInputCtrlMode_Disorder, chosen by the two innerDisorder flags. Each
	/// token is three characters: side letter, 1-based button number, then a space, and it is read
	/// by position.
	/// </summary>
	static string[] o2_o2 = new string[4] { "L1 R1 L2 R2", "L1 R1 R2 L2", "R1 L1 L2 R2", "R1 L1 R2 L2" };
	static string[] d2_o2 = new string[4] { "L2 R1 L1 R2", "L2 R1 R2 L1", "R1 L2 L1 R2", "R1 L2 R2 L1" };
	static string[] o2_d2 = new string[4] { "L1 R2 L2 R1", "L1 R2 R1 L2", "R2 L1 L2 R1", "R2 L1 R1 L2" };
	static string[] d2_d2 = new string[4] { "L2 R2 L1 R1", "L2 R2 R1 L1", "R2 L2 L1 R1", "R2 L2 R1 L1" };
	static string[] o3_o3 = new string[8] { "L1 R1 L2 L3 R2 R3", "L1 R1 L2 R2 L3 R3", "L1 R1 R2 L2 L3 R3",
		"L1 R1 R2 L2 R3 L3", "R1 L1 R2 L2 L3 R3", "R1 L1 L2 R2 R3 L3", "R1 R2 L1 L2 R3 L3",
		"R1 R2 L1 R3 L2 L3"};
	static string[] d3_o3 = new string[8] { "L3 R1 L2 L1 R2 R3", "L2 R1 L3 R2 L1 R3", "L2 R1 R2 L1 L3 R3",
		"L2 R1 R2 L3 R3 L1", "R1 L2 R2 L3 L1 R3", "R1 L3 L2 R2 R3 L1", "R1 R2 L3 L2 R3 L1",
		"R1 R2 L3 R3 L2 L1"};
	static string[] o3_d3 = new string[8] { "L1 R3 L2 L3 R2 R1", "L1 R2 L2 R3 L3 R1", "L1 R2 R3 L2 L3 R1",
		"L1 R3 R2 L2 R1 L3", "R2 L1 R3 L2 L3 R1", "R3 L1 L2 R2 R1 L3", "R3 R2 L1 L2 R1 L3",
		"R2 R3 L1 R1 L2 L3"};
	static string[] d3_d3 = new string[8] { "L3 R3 L1 L2 R2 R1", "L2 R2 L3 R3 L1 R1", "L2 R2 R3 L1 L3 R1",
		"L3 R3 R2 L2 R1 L1", "R2 L2 R3 L3 L1 R1", "R3 L3 L2 R2 R1 L1", "R3 R2 L3 L2 R1 L1",
		"R2 R3 L3 R1 L1 L2"};

	/// <summary>
	/// Reads the stage-indexed arrays, so the requested stage's buttons must have been built and
	/// buttonNo must be in range.
	/// </summary>
	public InputCtrlButton GetButton(bool leftOrRight, int buttonNo)
	{
		if (leftOrRight)
			return leftStageButton[buttonNo].GetComponent<InputCtrlButton>();
		return rightStageButton[buttonNo].GetComponent<InputCtrlButton>();
	}

	/// <summary>
	/// Per screen half: when set, drag deltas on that half are negated before the callbacks get
	/// them.
	/// </summary>
	public bool[] innerDisorder = new bool[2] { false, false };

	/// <summary>
	/// Must run before OnUpdate, because _TouchCtrl converts screen points through these cameras.
	/// </summary>
	public void Init()
	{
		stageCamera[0] = GameMain.inst.leftCamera;
		stageCamera[1] = GameMain.inst.rightCamera;
		fingerId[0] = fingerId[1] = -1; 
	}

	/// <summary>
	/// Builds controls for both stages under the given layout and records the layout for later
	/// RebuildCtrl calls.
	/// </summary>
	public void ApplyInputCtrlMode(IStage leftStage, IStage rightStage, bool innerDisOrderLeft, bool inneDisorderRight, InputLayout layout)
	{
		InputCtrlMode left = leftStage.GetInputCtrlMode();
		InputCtrlMode right = rightStage.GetInputCtrlMode();
		if (layout == InputLayout.Normal)
		{
			_ApplyInputCtrlMode_Normal(left, right, innerDisOrderLeft, inneDisorderRight, false);
		}
		else if (layout == InputLayout.Reverse)
		{
			// Passes the right stage first, so its controls, callbacks and flag land on the left
			// half and the left stage's land on the right half.
			_ApplyInputCtrlMode_Normal(right, left, inneDisorderRight, innerDisOrderLeft, true);
		}
		else if (layout == InputLayout.Disorder)
		{
			_ApplyInputCtrlMode_Disorder(left, right, innerDisOrderLeft, inneDisorderRight);
		}
		// Stored even when Disorder falls back to the swapped build. RebuildCtrl only acts on
		// Reverse and Normal, so under Disorder it changes nothing.
		this.layout = layout; 
	}

	/// <summary>
	/// leftOrRight names the stage. Under Reverse, the left stage occupies the right half, so it is
	/// rebuilt by _RebuildRightCtrl, and the reverse is true for the right stage.
	/// </summary>
	public void RebuildCtrl(bool leftOrRight, IStage stage, bool innerDisorder)
	{
		if (layout == InputLayout.Reverse)
		{
			if (leftOrRight)
				_RebuildRightCtrl(stage, innerDisorder, true);
			else
				_RebuildLeftCtrl(stage, innerDisorder, true);
		} else
			if (layout == InputLayout.Normal)
		{
			if (leftOrRight)
				_RebuildLeftCtrl(stage, innerDisorder, false);
			else
				_RebuildRightCtrl(stage, innerDisorder, false);
		}
	}

	/// <summary>
	/// The default mask is written first and then replaced only for NoManaged, so every other type
	/// ends with the default.
	/// </summary>
	public void _SetLeftEventMask(InputCtrlType type)
	{
		GameMain.inst.leftCamera.GetComponent<Physics2DRaycaster>().eventMask = 0x0420;
		if (type == InputCtrlType.NoManaged)
		{
			GameMain.inst.leftCamera.GetComponent<Physics2DRaycaster>().eventMask = 0x5520;

		}
	}

	/// <summary>
	/// Same scheme as the left camera, with its own pair of mask values.
	/// </summary>
	public void _SetRightEventMask(InputCtrlType type)
	{
		GameMain.inst.rightCamera.GetComponent<Physics2DRaycaster>().eventMask = 0x0800;
		if (type == InputCtrlType.NoManaged)
		{
			GameMain.inst.rightCamera.GetComponent<Physics2DRaycaster>().eventMask = 0xaa20;		
		}
	}

	/// <summary>
	/// Replaces the controls on the left screen half with those of stage. reverse means stage is
	/// the right stage, so its old buttons are in rightStageButton and its colour index is 1.
	/// </summary>
	public void _RebuildLeftCtrl(IStage stage, bool innerDisorder, bool reverse)
	{		
		InputCtrlMode mode = stage.GetInputCtrlMode();

		// DestroyImmediate removes the old buttons at once rather than at frame end, before the
		// array is replaced.
		if (reverse)
		{
			if (rightStageButton != null)
				foreach (var go in rightStageButton)
					Object.DestroyImmediate(go);
			rightStageButton = null;
		}
		else
		{
			if (leftStageButton != null)
				foreach (var go in leftStageButton)
					Object.DestroyImmediate(go);
			leftStageButton = null;
		}
		// All three slot-0 callbacks are cleared, so only the one matching the new mode is live
		// afterwards.
		onTouchMove[0] = null;
		onTouchMoveRL[0] = null;
		onTap[0] = null;

		GameMain.inst.leftBottomText.text = string.Empty;
		GameMain.inst.leftBottomText.color = Color.white;
		this.innerDisorder[0] = innerDisorder;

		// The mask is set from the new mode before the branches below. An unmatched type leaves
		// the text empty and no callbacks or buttons.
		_SetLeftEventMask(mode.type);

        if (mode.type == InputCtrlType.TouchMoveRL)
        {
            GameMain.inst.leftBottomText.text = innerDisorder ? Lang.Get("TouchToMoveRLReverse") : Lang.Get("TouchToMoveRL");
            // The hint text takes the colour of the stage it serves, not of the screen half.
            GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTouchMoveRL[0] = mode.onTouchMoveRL;
		}
		else if (mode.type == InputCtrlType.TouchMove)
		{
			GameMain.inst.leftBottomText.text = innerDisorder ? Lang.Get("TouchToMoveReverse") : Lang.Get("TouchToMove");
			GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTouchMove[0] = mode.onTouchMove;
		}
		else if (mode.type == InputCtrlType.Tap)
		{
			GameMain.inst.leftBottomText.text = Lang.Get("Tap");
			GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTap[0] = mode.onTap;
		}
		else if (mode.type == InputCtrlType.TwoButton)
		{
			GameMain.inst.leftBottomText.text = string.Empty;
			// Buttons are created with leftOrRight true so they sit on the left anchor, even when
			// stored in the right stage's array.
			var pos = _GetTwoButtonPos(innerDisorder);
			if (reverse)
			{
				rightStageButton = new GameObject[] {
					_CreateButton(mode, true, 0, true, pos),
					_CreateButton(mode, true, 1, true, pos) };
			}
			else
			{
				leftStageButton = new GameObject[2] {
					_CreateButton(mode, true, 0, true, pos),
					_CreateButton(mode, true, 1, true, pos) };
			}
		}
		else if (mode.type == InputCtrlType.ThreeButton)
		{
			GameMain.inst.leftBottomText.text = string.Empty;
			var pos = _GetThreeButtonPos(innerDisorder); 
			if (reverse)
			{
				rightStageButton = new GameObject[] {
					_CreateButton(mode, true, 0, true, pos),
					_CreateButton(mode, true, 1, true, pos),
					_CreateButton(mode, true, 2, true, pos) };
			}
			else
			{
				leftStageButton = new GameObject[3] {
					_CreateButton(mode, true, 0, true, pos),
					_CreateButton(mode, true, 1, true, pos),
					_CreateButton(mode, true, 2, true, pos) };
			}
		}

		// Buttons are tinted with their stage's colour, so a swapped stage keeps its colour on the
		// other half.
		if (reverse)
		{
			if (rightStageButton != null)
				foreach (var go in rightStageButton)
					go.GetComponent<Image>().color = StageUtils.leftRightColor[1];
		}
		else
		{
			if (leftStageButton != null)
				foreach (var go in leftStageButton)
					go.GetComponent<Image>().color = StageUtils.leftRightColor[0];
		}

	}
		
	/// <summary>
	/// Mirror of _RebuildLeftCtrl for the right screen half: it uses slot 1 callbacks and the right
	/// anchor. With reverse, the stage is the left stage, so its buttons live in leftStageButton.
	/// </summary>
	public void _RebuildRightCtrl(IStage stage, bool innerDisorder, bool reverse)
	{		
		InputCtrlMode mode = stage.GetInputCtrlMode();

		if (reverse)
		{
			if (leftStageButton != null)
				foreach (var go in leftStageButton)
					Object.DestroyImmediate(go);
			leftStageButton = null;
		}
		else
		{
			if (rightStageButton != null)
				foreach (var go in rightStageButton)
					Object.DestroyImmediate(go);
			rightStageButton = null;
		}
		onTouchMove[1] = null;
		onTouchMoveRL[1] = null;
		onTap[1] = null;

		// The flag is stored for half 1 before the mode switch, so _TouchCtrl negates deltas for
		// whichever stage now owns the right half.
		this.innerDisorder[1] = innerDisorder;

		GameMain.inst.rightBottomText.text = string.Empty;
		GameMain.inst.rightBottomText.color = Color.white;
		_SetRightEventMask(mode.type);

		if (mode.type == InputCtrlType.TouchMoveRL)
		{
			GameMain.inst.rightBottomText.text = innerDisorder ? Lang.Get("TouchToMoveRLReverse") : Lang.Get("TouchToMoveRL");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTouchMoveRL[1] = mode.onTouchMoveRL;
		}
		else if (mode.type == InputCtrlType.TouchMove)
		{
			GameMain.inst.rightBottomText.text = innerDisorder ? Lang.Get("TouchToMoveReverse") : Lang.Get("TouchToMove");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTouchMove[1] = mode.onTouchMove;
		}
		else if (mode.type == InputCtrlType.Tap)
		{
			GameMain.inst.rightBottomText.text = Lang.Get("Tap");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTap[1] = mode.onTap;
		}
		else if (mode.type == InputCtrlType.TwoButton)
		{
			GameMain.inst.rightBottomText.text = string.Empty;
			var pos = _GetTwoButtonPos(innerDisorder);
			if (reverse)
			{
				// leftOrRight false places these on the right anchor, although the array belongs
				// to the left stage.
				leftStageButton = new GameObject[2] {
					_CreateButton(mode, false, 0, true, pos),
					_CreateButton(mode, false, 1, true, pos) };
			}
			else
			{
				rightStageButton = new GameObject[2] {
					_CreateButton(mode, false, 0, true, pos),
					_CreateButton(mode, false, 1, true, pos) };
			}
		}
		else if (mode.type == InputCtrlType.ThreeButton)
		{
			GameMain.inst.rightBottomText.text = string.Empty;
			var pos = _GetThreeButtonPos(innerDisorder); 
			if (reverse)
			{
				leftStageButton = new GameObject[3] {
					_CreateButton(mode, false, 0, true, pos),
					_CreateButton(mode, false, 1, true, pos),
					_CreateButton(mode, false, 2, true, pos) };
			}
			else
			{
				rightStageButton = new GameObject[3] {
					_CreateButton(mode, false, 0, true, pos),
					_CreateButton(mode, false, 1, true, pos),
					_CreateButton(mode, false, 2, true, pos) };
			}
		}

		if (reverse)
		{
			if (leftStageButton != null)
				foreach (var go in leftStageButton)
					go.GetComponent<Image>().color = StageUtils.leftRightColor[0];
		}
		else
		{
			if (rightStageButton != null)
				foreach (var go in rightStageButton)
					go.GetComponent<Image>().color = StageUtils.leftRightColor[1];
		}

	}
		
	/// <summary>
	/// Returns a fresh array so the caller can reorder it. With innerDisorder set, the two
	/// positions are swapped.
	/// </summary>
	Vector3[] _GetTwoButtonPos(bool innerDisorder)
	{		
		if (!innerDisorder)
		{
			return new Vector3[2] { TwoButton0Pos, TwoButton1Pos };
		}
		else
		{			
			return new Vector3[2] { TwoButton1Pos, TwoButton0Pos };
		}
	}

	/// <summary>
	/// With innerDisorder set, one of three permutations is picked at random. None of them keeps
	/// the normal order, so at least one button always moves.
	/// </summary>
	Vector3[] _GetThreeButtonPos(bool innerDisorder)
	{
		if (!innerDisorder)
		{
			return new Vector3[3] { ThreeButton0Pos, ThreeButton1Pos, ThreeButton2Pos };
		}
		else
		{
			int ran = Random.Range(0, 3);
			if (ran == 0)
				return new Vector3[3] { ThreeButton2Pos, ThreeButton1Pos, ThreeButton0Pos };
			else if (ran == 1)
				return new Vector3[3] { ThreeButton2Pos, ThreeButton0Pos, ThreeButton1Pos };
			else
				return new Vector3[3] { ThreeButton1Pos, ThreeButton2Pos, ThreeButton0Pos };
		}
	}

	/// <summary>
	/// Instantiates the button prefab and binds it to the mode's callbacks and sprite for button
	/// idx. Only with setPos does it parent the button and place it. Without setPos, placement is
	/// left to ButtonPosition.Apply.
	/// </summary>
	GameObject _CreateButton(InputCtrlMode mode,
		bool leftOrRight, int idx, bool setPos = false, Vector3[] buttonPosOrign = null)
	{		
		Vector3[] buttonPos = null;
		GameObject go = Object.Instantiate(GameMain.inst.buttonType);

		if (setPos)
		{			
			go.transform.SetParent(leftOrRight ? GameMain.inst.leftButtonPos : GameMain.inst.rightButtonPos);
			if (buttonPosOrign != null)
			{
				// The positions are copied, so the caller's array is not changed by the mirroring
				// below.
				buttonPos = new Vector3[buttonPosOrign.Length];
				if (leftOrRight)
				{
					for (int i = 0; i < buttonPos.Length; i++)
						buttonPos[i] = buttonPosOrign[i];
				} else
				{
					// The right side negates x and reverses the order: from {(40,100),(280,100)}
					// it gives buttonPos[0]=(-280,100) and buttonPos[1]=(-40,100).
					for (int i = 0; i < buttonPos.Length; i++)
					{
						buttonPos[buttonPos.Length - 1 - i] = new Vector3(-buttonPosOrign[i].x, buttonPosOrign[i].y, buttonPosOrign[i].z);
					}
				}
			}
			go.transform.localScale = Vector3.one;
		}

		// An idx outside 0 to 2 returns an unparented, unbound button.
		if (idx == 0)
		{
			go.GetComponent<InputCtrlButton>().onPressd = mode.onButton0Press;
			go.GetComponent<InputCtrlButton>().onClick = mode.onButton0Down;
			go.GetComponent<InputCtrlButton>().onUp = mode.onButton0Up;
			go.GetComponent<InputCtrlButton>().soundType = mode.soundType;
			go.GetComponent<Image>().sprite = GameMain.inst.ButtonImage[mode.button0ImageIdx];
			if (setPos)
				go.GetComponent<RectTransform>().anchoredPosition = buttonPos[0];
		}
		else if (idx == 1)
		{
			go.GetComponent<InputCtrlButton>().onPressd = mode.onButton1Press;
			go.GetComponent<InputCtrlButton>().onClick = mode.onButton1Down;
			go.GetComponent<InputCtrlButton>().onUp = mode.onButton1Up;
			go.GetComponent<Image>().sprite = GameMain.inst.ButtonImage[mode.button1ImageIdx];
			if (setPos)
				go.GetComponent<RectTransform>().anchoredPosition = buttonPos[1];
		}
		else if (idx == 2)
		{
			go.GetComponent<InputCtrlButton>().onPressd = mode.onButton2Press;
			go.GetComponent<InputCtrlButton>().onClick = mode.onButton2Down;
			go.GetComponent<InputCtrlButton>().onUp = mode.onButton2Up;
			go.GetComponent<Image>().sprite = GameMain.inst.ButtonImage[mode.button2ImageIdx];
			if (setPos)
				go.GetComponent<RectTransform>().anchoredPosition = buttonPos[2];
		}
		return go;
	}

	/// <summary>
	/// Puts mode1 on the left screen half and mode2 on the right, filling callback slots 0 and 1
	/// and the flags for each half. reverse only affects colours and which stage array ends up
	/// holding which buttons.
	/// </summary>
	void _ApplyInputCtrlMode_Normal(InputCtrlMode mode1, InputCtrlMode mode2,
		bool innerDisorder1, bool innerDisorder2, bool reverse)
	{	
		this.innerDisorder[0] = innerDisorder1;
		this.innerDisorder[1] = innerDisorder2;

		if (mode1.type == InputCtrlType.TouchMoveRL)
		{
            // The hint is written only when the text is empty, so text already on screen is kept.
            // The colour is always updated.
            if (GameMain.inst.leftBottomText.text == string.Empty)
            {
                GameMain.inst.leftBottomText.text = innerDisorder1 ? Lang.Get("TouchToMoveRLReverse") : Lang.Get("TouchToMoveRL");
            }
			GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTouchMoveRL[0] = mode1.onTouchMoveRL;
		}
		else if (mode1.type == InputCtrlType.TouchMove)
		{
            if (GameMain.inst.leftBottomText.text == string.Empty)
            {
                GameMain.inst.leftBottomText.text = innerDisorder1 ? Lang.Get("TouchToMoveReverse") : Lang.Get("TouchToMove");
            }
			GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTouchMove[0] = mode1.onTouchMove;
		}
		else if (mode1.type == InputCtrlType.Tap)
		{
            if (GameMain.inst.leftBottomText.text == string.Empty)
            {
                GameMain.inst.leftBottomText.text = Lang.Get("Tap");
            }
			GameMain.inst.leftBottomText.color = StageUtils.leftRightColor[reverse ? 1 : 0];
			onTap[0] = mode1.onTap;
		}
		else if (mode1.type == InputCtrlType.TwoButton)
		{
			// Button modes clear the hint because the buttons replace it.
			GameMain.inst.leftBottomText.text = string.Empty;
			Vector3[] pos = _GetTwoButtonPos(innerDisorder1);
			leftStageButton = new GameObject[2];
			leftStageButton[0] = _CreateButton(mode1, true, 0, true, pos);
			leftStageButton[1] = _CreateButton(mode1, true, 1, true, pos);
		}
		else if (mode1.type == InputCtrlType.ThreeButton)
		{
			GameMain.inst.leftBottomText.text = string.Empty;
			Vector3[] pos = _GetThreeButtonPos(innerDisorder1);
			leftStageButton = new GameObject[3];
			leftStageButton[0] = _CreateButton(mode1, true, 0, true, pos);
			leftStageButton[1] = _CreateButton(mode1, true, 1, true, pos);
			leftStageButton[2] = _CreateButton(mode1, true, 2, true, pos);
		}

		if (mode2.type == InputCtrlType.TouchMoveRL)
		{
			if (GameMain.inst.rightBottomText.text == string.Empty)
				GameMain.inst.rightBottomText.text = innerDisorder2 ? Lang.Get("TouchToMoveRLReverse") : Lang.Get("TouchToMoveRL");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTouchMoveRL[1] = mode2.onTouchMoveRL;
		}
		else if (mode2.type == InputCtrlType.TouchMove)
		{
			if (GameMain.inst.rightBottomText.text == string.Empty)
				GameMain.inst.rightBottomText.text = innerDisorder2 ? Lang.Get("TouchToMoveReverse") : Lang.Get("TouchToMove");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTouchMove[1] = mode2.onTouchMove;
		}
		else if (mode2.type == InputCtrlType.Tap)
		{
			if (GameMain.inst.rightBottomText.text == string.Empty)
				GameMain.inst.rightBottomText.text = Lang.Get("Tap");
			GameMain.inst.rightBottomText.color = StageUtils.leftRightColor[reverse ? 0 : 1];
			onTap[1] = mode2.onTap;
		}
		else if (mode2.type == InputCtrlType.TwoButton)
		{
			GameMain.inst.rightBottomText.text = string.Empty;
			Vector3[] pos = _GetTwoButtonPos(innerDisorder2);
			rightStageButton = new GameObject[2];
			rightStageButton[0] = _CreateButton(mode2, false, 0, true, pos);
			rightStageButton[1] = _CreateButton(mode2, false, 1, true, pos);
		}
		else if (mode2.type == InputCtrlType.ThreeButton)
		{
			GameMain.inst.rightBottomText.text = string.Empty;
			Vector3[] pos = _GetThreeButtonPos(innerDisorder2);
			rightStageButton = new GameObject[3];
			rightStageButton[0] = _CreateButton(mode2, false, 0, true, pos);
			rightStageButton[1] = _CreateButton(mode2, false, 1, true, pos);
			rightStageButton[2] = _CreateButton(mode2, false, 2, true, pos);
		}

		// Masks follow the mode on each screen half, not the stage.
		_SetLeftEventMask(mode1.type);
		_SetRightEventMask(mode2.type);

		// Buttons were built per half. Swapping the arrays makes them indexed by stage again,
		// which GetButton and RebuildCtrl rely on.
		if (reverse)
		{
			GameObject[] ts = leftStageButton;
			leftStageButton = rightStageButton;
			rightStageButton = ts;
		}

		if (leftStageButton != null)
			foreach (var go in leftStageButton)
				go.GetComponent<Image>().color = StageUtils.leftRightColor[0];

		if (rightStageButton != null)
			foreach (var go in rightStageButton)
				go.GetComponent<Image>().color = StageUtils.leftRightColor[1];

	}

	/// <summary>
	/// Counts the slots on each side, then gives slot i the button named by token i of orderStr.
	/// Example: "R1 L1 L2 R2" with slots L0,L1,R0,R1 puts right button 0 in left slot 0, left
	/// button 0 in left slot 1, left button 1 in right slot 0 and right button 1 in right slot 1.
	/// </summary>
	void _ApplyButtonsPosition(string orderStr, List<ButtonPosition> btnPos)
	{
		int leftCount = 0;
		int rightCount = 0;
		for (int i = 0; i < btnPos.Count; i++)
		{
			if (btnPos[i].leftOrRight)
				leftCount++;
			else
				rightCount++;
		}
		for (int i = 0; i < btnPos.Count; i++)
		{
			// Token i starts at character i*3. The digit minus '1' turns the 1-based number into
			// an array index.
			GameObject[] btns = (orderStr[i * 3] == 'L') ? leftStageButton : rightStageButton;
			int btnIdx = orderStr[i * 3 + 1] - '1';
			btnPos[i].Apply(btns[btnIdx], leftCount, rightCount);
		}
	}

	/// <summary>
	/// Shuffles the buttons of both stages across both halves. Any non-button mode on either stage
	/// falls back to the plain swapped layout.
	/// </summary>
	public void _ApplyInputCtrlMode_Disorder(InputCtrlMode leftMode, InputCtrlMode rightMode,
		bool innerDisorderLeft, bool innerDisorderRight)
	{
		if (leftMode.type == InputCtrlType.TouchMoveRL || leftMode.type == InputCtrlType.TouchMove
			|| leftMode.type == InputCtrlType.NoManaged || leftMode.type == InputCtrlType.Tap
				|| rightMode.type == InputCtrlType.TouchMoveRL || rightMode.type == InputCtrlType.TouchMove
				|| rightMode.type == InputCtrlType.NoManaged || rightMode.type == InputCtrlType.Tap)
		{
			// Same call as the Reverse layout, so the two stages simply trade halves.
			_ApplyInputCtrlMode_Normal(rightMode, leftMode, innerDisorderRight, innerDisorderLeft, true);
			return;
		}
		_SetLeftEventMask(leftMode.type);
		_SetRightEventMask(rightMode.type);
		int btnCount = 0;
		if (leftMode.type == InputCtrlType.TwoButton)
		{
			btnCount += 2;
			leftStageButton = new GameObject[2];
			// No setPos here: the buttons are parented and placed later by _ApplyButtonsPosition.
			leftStageButton[0] = _CreateButton(leftMode, true, 0);
			leftStageButton[1] = _CreateButton(leftMode, true, 1);
		}
		else if (leftMode.type == InputCtrlType.ThreeButton)
		{
			btnCount += 3;
			leftStageButton = new GameObject[3];
			leftStageButton[0] = _CreateButton(leftMode, true, 0);
			leftStageButton[1] = _CreateButton(leftMode, true, 1);
			leftStageButton[2] = _CreateButton(leftMode, true, 2);
		}
		if (rightMode.type == InputCtrlType.TwoButton)
		{
			btnCount += 2;
			rightStageButton = new GameObject[2];
			rightStageButton[0] = _CreateButton(rightMode, false, 0);
			rightStageButton[1] = _CreateButton(rightMode, false, 1);
		}
		else if (rightMode.type == InputCtrlType.ThreeButton)
		{
			btnCount += 3;
			rightStageButton = new GameObject[3];
			rightStageButton[0] = _CreateButton(rightMode, false, 0);
			rightStageButton[1] = _CreateButton(rightMode, false, 1);
			rightStageButton[2] = _CreateButton(rightMode, false, 2);
		}
		// Slots are listed left side first, then right. For two- and three-button modes, the total
		// here is 4, 5 or 6.
		List<ButtonPosition> btnPos = new List<ButtonPosition>();
		if (btnCount == 4)
		{
			btnPos.Add(new ButtonPosition(true, 0));
			btnPos.Add(new ButtonPosition(true, 1));
			btnPos.Add(new ButtonPosition(false, 0));
			btnPos.Add(new ButtonPosition(false, 1));
		}
		else if (btnCount == 6)
		{
			btnPos.Add(new ButtonPosition(true, 0));
			btnPos.Add(new ButtonPosition(true, 1));
			btnPos.Add(new ButtonPosition(true, 2));
			btnPos.Add(new ButtonPosition(false, 0));
			btnPos.Add(new ButtonPosition(false, 1));
			btnPos.Add(new ButtonPosition(false, 2));
		}
		else if (btnCount == 5)
		{
			// With five buttons, a coin flip decides which side gets three slots, independently of
			// which stage has three buttons.
			if (Random.Range(0, 2) == 1)
			{
				btnPos.Add(new ButtonPosition(true, 0));
				btnPos.Add(new ButtonPosition(true, 1));
				btnPos.Add(new ButtonPosition(false, 0));
				btnPos.Add(new ButtonPosition(false, 1));
				btnPos.Add(new ButtonPosition(false, 2));
			}
			else
			{
				btnPos.Add(new ButtonPosition(true, 0));
				btnPos.Add(new ButtonPosition(true, 1));
				btnPos.Add(new ButtonPosition(true, 2));
				btnPos.Add(new ButtonPosition(false, 0));
				btnPos.Add(new ButtonPosition(false, 1));
			}
		}
		string order = string.Empty;
		// Two two-button stages use the four-token tables. Every other pairing draws from the
		// six-token tables.
		if (leftMode.type == InputCtrlType.TwoButton && rightMode.type == InputCtrlType.TwoButton)
		{
			if (innerDisorderLeft && innerDisorderRight)
				order = d2_d2[Random.Range(0, d2_d2.Length)];
			else if (innerDisorderLeft)
				order = d2_o2[Random.Range(0, d2_o2.Length)];
			else if (innerDisorderRight)
				order = o2_d2[Random.Range(0, o2_d2.Length)];
			else
				order = o2_o2[Random.Range(0, o2_o2.Length)];
		}
		else
		{     
			if (innerDisorderLeft && innerDisorderRight)
				order = d3_d3[Random.Range(0, d3_d3.Length)];
			else if (innerDisorderLeft)
				order = d3_o3[Random.Range(0, d3_o3.Length)];
			else if (innerDisorderRight)
				order = o3_d3[Random.Range(0, o3_d3.Length)];
			else
				order = o3_o3[Random.Range(0, o3_o3.Length)];
			// Removing a third-button token together with its trailing space leaves one token per
			// created button. The tokens keep their three-character stride for
			// _ApplyButtonsPosition.
			if (leftMode.type == InputCtrlType.TwoButton)
				order = order.Replace("L3 ", string.Empty);
			if (rightMode.type == InputCtrlType.TwoButton)
				order = order.Replace("R3 ", string.Empty);
		}
		// Colours are applied after placement and follow the stage, whichever side a button ended
		// on.
		_ApplyButtonsPosition(order, btnPos);
		if (leftStageButton != null)
			foreach (var go in leftStageButton)
				go.GetComponent<Image>().color = StageUtils.leftRightColor[0];

		if (rightStageButton != null)
			foreach (var go in rightStageButton)
				go.GetComponent<Image>().color = StageUtils.leftRightColor[1];
	}

	/// <summary>
	/// Polls both screen halves each call, left first.
	/// </summary>
	public void OnUpdate()
	{	
		_TouchCtrl(0);
		_TouchCtrl(1);
	}

	/// <summary>
	/// Drag state per screen half. A fingerId of -1 means that half is tracking no touch.
	/// </summary>
	Camera[] stageCamera = new Camera[2];
	bool[] beginMove = new bool[2] { false, false };
	Vector2[] lastPosition = new Vector2[2] { new Vector2(0, 0), new Vector2(0f, 0f) };
	int[] fingerId = new int[2] { -1, -1 };

	/// <summary>
	/// Runs two passes over the touches for half l. The first fires taps for new touches inside
	/// this half's stage. The second starts or continues one tracked drag and turns each move into
	/// a world-space delta.
	/// </summary>
	void _TouchCtrl(int l)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			// Touches over UI objects, such as the on-screen buttons, are skipped, so pressing a
			// button fires no tap or drag.
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
				continue;
			{			
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if (StageUtils.IsInStage(l == 0, Input.GetTouch(i).position))
					{
						Vector3 v = stageCamera[l].ScreenToWorldPoint(Input.GetTouch(i).position);
						if (onTap[l] != null)
							onTap[l](v.x, v.y);
					}
				}

			}
		}

        // When several eligible touches begin in the same frame, the loop keeps overwriting, so
        // the last one becomes the tracked finger.
        if (!beginMove[l])
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
					continue;
				// 开始移动
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					if (StageUtils.IsInStage(l == 0, Input.GetTouch(i).position))
					{
						// The start point is stored in world space, so later deltas are in world
						// units of this half's camera.
						lastPosition[l] = stageCamera[l].ScreenToWorldPoint(Input.GetTouch(i).position);
						fingerId[l] = Input.GetTouch(i).fingerId;
						beginMove[l] = true;
					}
				}			
			}
		}
		else
		{		
			bool ok = false;
			// Once tracking starts, the finger is followed wherever it goes. Neither the stage
			// bounds nor UI hits are checked again.
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).fingerId != fingerId[l])
					continue;
				ok = true;
				if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
				{
					fingerId[l] = -1;
					beginMove[l] = false;
				}
				else if (Input.GetTouch(i).phase == TouchPhase.Moved)
				{
					// Example: last (1,2), now (1.5,1) gives dx=0.5, dy=-1, or -0.5 and 1 when
					// innerDisorder is set. The same deltas go to both move callbacks, with
					// TouchMoveRL getting only dx.
					Vector3 v = stageCamera[l].ScreenToWorldPoint(Input.GetTouch(i).position);
					float dx = v.x - lastPosition[l].x;
					float dy = v.y - lastPosition[l].y;
					if (innerDisorder[l])
					{
						dx = -dx;
						dy = -dy;
					}
					if (onTouchMove[l] != null)
						onTouchMove[l].Invoke(dx, dy);
					if (onTouchMoveRL[l] != null)
						onTouchMoveRL[l].Invoke(dx);
					lastPosition[l] = v;
				}			
			}
			// The tracked finger no longer appears among the touches, so tracking is reset rather
			// than left waiting.
			if (!ok)
			{
				fingerId[l] = -1;
				beginMove[l] = false; 
			}
		}
	}

	/// <summary>
	/// Mouse version of _TouchCtrl for half l. Pressing inside the stage starts a drag and fires a
	/// tap at the same point, holding the button sends deltas, and releasing stops the drag.
	/// </summary>
	void _MouseCtrl(int l)
	{
		if (Input.GetMouseButtonDown(0) && StageUtils.IsInStage(l == 0, Input.mousePosition))
		{
			// A press over a UI object returns before any drag starts or tap fires.
			if (EventSystem.current.IsPointerOverGameObject())
				return;
			{
				lastPosition[l] = stageCamera[l].ScreenToWorldPoint(Input.mousePosition);
				beginMove[l] = true;
				Vector3 v = stageCamera[l].ScreenToWorldPoint(Input.mousePosition);
				if (onTap[l] != null)
					onTap[l](v.x, v.y);
			}
		}
		else if (Input.GetMouseButton(0) && beginMove[l])
		{
			Vector3 v = stageCamera[l].ScreenToWorldPoint(Input.mousePosition);
			float dx = v.x - lastPosition[l].x;
			float dy = v.y - lastPosition[l].y;
			if (innerDisorder[l])
			{
				dx = -dx;
				dy = -dy;
			}
			if (onTouchMove[l] != null)
				onTouchMove[l](dx, dy);
			if (onTouchMoveRL[l] != null)
				onTouchMoveRL[l](dx);
			lastPosition[l] = v;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			// Any release clears the drag for this half, wherever the pointer is.
			beginMove[l] = false;
		}
	}
}
