/*
 * Runs one side's knife hazard: Init sets colours, layers, speeds and the pool of spawn positions,
 * then Update counts down genTimer and calls _CreateKnife each time it expires. _CreateKnife uses
 * the timeOrder bitmask to decide whether this tick spawns anything, and if so picks a random
 * entry of genPos for _CreateKnifeGO. _CreateKnifeGO places an ActKnife child and hands it the
 * speeds computed by UpgradeDiffcult. Respawn resets the timer and removes every child named
 * "Knife", which works because _CreateKnifeGO gives each knife that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActCage : MonoBehaviour {
	public GameObject knifeType;
	public GameObject bg;
	public GameObject floor;
	StageActMan stage;
	[HideInInspector]
	public float genDuration;
	float genTimer;
	bool leftOrRight;
	int curTimeOrder;
	[HideInInspector]
	public int timeOrder;
	/// <summary>
	/// Weighted pool of spawn positions: an entry added twice is picked twice as often, and 0 means
	/// a knife dropping from above.
	/// </summary>
	List<int> genPos = new List<int>();
	float xKnifeHalfDis = 130;
	float yKnifeHeight = 100;
	float startSpeed;
	float topSpeed;
	float prepareTime;
	float yKnifeSpeedFactor;
	int diffcult;
	Color color;

	/// <summary>
	/// Difficulty is capped at 10 but has no lower bound. yKnifeSpeedFactor reads yKnifeHeight, so
	/// that height must be set before this runs. Example at difficulty 0: topSpeed 50, genDuration
	/// 260/50 - 0.25 + 0 = 4.95 s. At 10: topSpeed 120, genDuration 2.17 - 0.25 + 1 = 2.92 s.
	/// </summary>
	public void UpgradeDiffcult(int diffcultAdd){
		diffcult += diffcultAdd;
		if (diffcult > 10)
			diffcult = 10;
		topSpeed = 50 + diffcult * 7;
		yKnifeSpeedFactor = yKnifeHeight / xKnifeHalfDis * 0.8f;
		prepareTime = 0.5f;
		startSpeed = 0f;
		genDuration = xKnifeHalfDis * 2 / topSpeed - prepareTime / 2 + diffcult * 0.1f;
	}

	public void Init(StageActMan stage, bool leftOrRight, int diffcult, Color color, bool enableFall, bool enableGrab, bool enableDodge, int timeOrder){
		this.leftOrRight = leftOrRight;
		this.stage = stage;
		this.color = color;
		// With three or more men the falling knife starts lower, and because UpgradeDiffcult runs
		// after this, its speed factor drops from about 0.62 to 0.49.
		if (stage.manCount >= 3) {
			yKnifeHeight = 80f;
		}
		UpgradeDiffcult (diffcult);

		// The first knife comes after a quarter of the normal interval rather than a full one.
		genTimer = genDuration * 0.25f;
		GetComponent<SpriteRenderer> ().color = color;

		StageUtils.SetLayer1 (leftOrRight, floor);
		StageUtils.SetLayer1 (leftOrRight, bg);

		bg.GetComponent<Quad>().material.color = stage.stageCamera.backgroundColor;

		StageUtils.SetLayer(leftOrRight, this.gameObject);

		curTimeOrder = 0;
		this.timeOrder = timeOrder;
		// When both fall and grab are enabled, positions 2 and -2 are added twice, doubling their
		// weight.
		if (enableFall) {
			genPos.Add (1);
			genPos.Add (-1);
			genPos.Add (2);
			genPos.Add (-2);
		}
		if (enableGrab) {
			genPos.Add (2);
			genPos.Add (-2);
			genPos.Add (3);
			genPos.Add (-3);
		}
		if (enableDodge) {
			genPos.Add (0);
			genPos.Add (0);
			genPos.Add (0);
			genPos.Add (0);
		}
	}

	void Start () {
	
	}
		
	void Update () {
		if (StageUtils.IsStageStop (stage))
			return;
		genTimer -= Time.deltaTime;
		// The timer resets to the full duration and does not carry over the overshoot, so
		// intervals stretch slightly with frame time.
		if (genTimer < 0) {
			genTimer = genDuration;
			_CreateKnife ();
		}
	}

	void _CreateKnifeGO(int posIdx){
		GameObject knife = Instantiate (knifeType);
		knife.transform.parent = this.transform;
		knife.name = "Knife";
		knife.GetComponent<SpriteRenderer> ().color = color;
		StageUtils.SetLayer2 (leftOrRight, knife);
		// Position 0 drops straight down from yKnifeHeight, turned -90 degrees, with its speed
		// scaled by yKnifeSpeedFactor. Positions 1 to 3 start on the left at heights 15, 10 and 5
		// and move right. Negative positions mirror them from the right with a flipped sprite.
		switch (posIdx) {
		case 0:
			knife.transform.localPosition = new Vector3 (0, yKnifeHeight, 0);
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (0, -1, 0), startSpeed, topSpeed * yKnifeSpeedFactor, prepareTime);
			knife.transform.localEulerAngles = new Vector3 (0, 0, -90);
			break;
		case 1:
			knife.transform.localPosition = new Vector3 (-xKnifeHalfDis, 15, 0);
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		case 2:
			knife.transform.localPosition = new Vector3 (-xKnifeHalfDis, 10, 0);
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		case 3:
			knife.transform.localPosition = new Vector3 (-xKnifeHalfDis, 5, 0);
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		case -1:
			knife.transform.localPosition = new Vector3 (xKnifeHalfDis, 15, 0);
			knife.GetComponent<SpriteRenderer> ().flipX = true;
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (-1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		case -2:
			knife.transform.localPosition = new Vector3 (xKnifeHalfDis, 10, 0);
			knife.GetComponent<SpriteRenderer> ().flipX = true;
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (-1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		case -3:
			knife.transform.localPosition = new Vector3 (xKnifeHalfDis, 5, 0);
			knife.GetComponent<SpriteRenderer> ().flipX = true;
			knife.GetComponent<ActKnife> ().Init (stage, new Vector3 (-1, 0, 0), startSpeed, topSpeed, prepareTime);
			break;
		}
	}

	void _CreateKnife(){
		// Returning here also leaves curTimeOrder unchanged, so the three-step cycle only advances
		// while the stage is running.
		if (stage.IsOver() || !stage.IsStart())
			return;
		// Bit curTimeOrder of timeOrder enables the current tick. For example, timeOrder 5 (binary
		// 101) spawns on ticks 0 and 2 and skips tick 1.
		if ((1 << curTimeOrder & timeOrder) > 0) {
			int index = Random.Range (0, genPos.Count);
			int posIdx = genPos [index];
			_CreateKnifeGO (posIdx);
		}
		curTimeOrder = (curTimeOrder + 1) % 3;
	}
	public void Respawn(){
		genTimer = genDuration * 0.25f;

		for (int i = 0; i < this.transform.childCount; ++i) {
			if (this.transform.GetChild (i).name == "Knife") {
				DestroyObject (this.transform.GetChild (i).gameObject);
			}
		}
	}
}
