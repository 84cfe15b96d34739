/*
 * Static helpers shared by the stages. They format timers, compute the next question time and test
 * which screen half a point lies in. They map a left or right side to paired object layers and
 * look up per-stage text by class name. They also build quads and shuffle or randomly pick
 * indices, with a bool array recording which indices are taken.
 */
using UnityEngine;
using System;

public class StageUtils
{
	public static string TimeToStr(float timer)
	{
		// Rounds up, so 2.1 seconds left shows as "3".
		return	Mathf.CeilToInt(timer).ToString();
	}

	/// <summary>
	/// Halves the remaining time and adds a fresh question time, capped at twice questionTime. With
	/// questionTime 4, timeLeft 3 gives 5.5, while timeLeft 10 gives 9, capped to 8.
	/// </summary>
	public static float CalcNextTime(float timeLeft, float questionTime)
	{
		float time = timeLeft/2.0f + questionTime;
		if(time > questionTime*2)
			time = questionTime*2;
			
		return time;
	}

	public static bool IsInStage(bool leftOrRight, Vector2 pos)
	{
		// The midpoint uses integer division and counts for both halves.
		if(leftOrRight)
			return pos.x<=Screen.width/2;
		else
			return pos.x >= Screen.width/2;
	}

	public static bool IsStageStop( IStage stage )
	{
		// A stage counts as stopped if it has not started, is over, or time is effectively paused.
		if(stage.IsStart() == false)
			return true;
		if(stage.IsOver() == true)
			return true;

		if(Time.timeScale < 0.01f)
			return true;

		return false;
	}

	/// <summary>
	/// Each layer helper maps true to the even layer and false to the odd one after it.
	/// </summary>
	public static int GetLayer( bool leftOrRight)
	{
		if(leftOrRight == true)
			return 8;
		else
			return 9;
	}

	public static int GetLayerUntouch( bool leftOrRight)
	{
		if(leftOrRight == true)
			return 16;
		else
			return 17;
	}
	
	public static int GetLayer1( bool leftOrRight)
	{
		if(leftOrRight == true)
			return 12;
		else
			return 13;
	}

	public static void SetLayer( bool leftOrRight, GameObject GO)
	{
		if(leftOrRight == true)
			GO.layer = 8;
		else
			GO.layer = 9;		
	}
	
	public static void SetLayerUntouch( bool leftOrRight, GameObject GO)
	{
		if(leftOrRight == true)
			GO.layer = 16;
		else
			GO.layer = 17;		
	}

	public static void SetLayerUI( bool leftOrRight, GameObject GO)
	{
		if(leftOrRight == true)
			GO.layer = 10;
		else
			GO.layer = 11;		
	}
	
	public static void SetLayer1( bool leftOrRight, GameObject GO)
	{
		if(leftOrRight == true)
			GO.layer = 12;
		else
			GO.layer = 13;	
	}
	
	public static void SetLayer2( bool leftOrRight, GameObject GO)
	{
		if(leftOrRight == true)
			GO.layer = 14;
		else
			GO.layer = 15;
			
	}
	
	public static string LoadCtrlDesc( System.Object stageClass, bool leftOrRight)
	{
        // Every "Stage" in the full type name becomes "Ctrl_", so a class StageFoo looks up
        // "Ctrl_Foo".
        string key = stageClass.GetType().ToString().Replace("Stage", "Ctrl_");
   	
        if (Lang.Has(key))
        {
            return Lang.Get(key);
        }
        // An empty string is returned when the language table has no such key.
        return string.Empty;
	}
	
	public static void ShowTips( System.Object stageClass, bool leftOrRight)
	{
        string key = stageClass.GetType().ToString().Replace("Stage", "Tips_");
   	
        if(Lang.Has(key))
        {
			GameMain.inst.ShowDesc(leftOrRight, Lang.Get(key), 3f);
        }
	}

    public static Color[] leftRightColor = { Color.white, Color.white };

    public static Quad CreateQuad( bool leftOrRight, Transform trans, string name)
    {
        // The layer is chosen the same way as in SetLayer. Adding Quad runs its Awake, which
        // attaches the mesh components.
        GameObject newGO = new GameObject();
        newGO.name = name;
        newGO.transform.parent = trans;

        if (leftOrRight == true)
            newGO.layer = 8;
        else
            newGO.layer = 9;

        return newGO.AddComponent<Quad>();
    }
		
	/// <summary>
	/// Builds a random permutation of 0..count-1. Each draw that hits a taken index is redrawn
	/// once, then stepped forward with wrap-around to the next free index. Because i free slots
	/// always remain at step i, the scan always ends.
	/// </summary>
	public static int[] CreateDisorderArray(int count)
	{
		bool[] seleted = new bool[count];
		int[] ret = new int[count];
		int leftPick = count;
		
		for(int i=0; i<count ; i++)
		{
			int	randPick = UnityEngine.Random.Range(0,count);
			
			if(seleted[randPick] == true)
				randPick = UnityEngine.Random.Range(0,count);

			while(seleted[randPick])
				randPick = (randPick + 1)%count;

			seleted[randPick] = true;
			ret[i] = randPick;			
		}
		
		return ret;
	}

	public static void Disorder<T>(T[] array)
	{
		// Writes to a temporary array, then copies back, so the shuffle happens in place for the
		// caller.
		int[] randIndex = CreateDisorderArray(array.Length);

		T[] newArray = new T[array.Length];
		for(int i=0; i<array.Length; i++)
		{
			newArray[i] = array[randIndex[i]];
		}

		Array.Copy(newArray, array, array.Length);
	}

	/// <summary>
	/// Picks a free index, marks it taken in seleted and returns it, scanning forward with
	/// wrap-around. If the scan uses up its Length-step budget, it returns -1 instead.
	/// </summary>
	public static int RandomPick(bool[] seleted)
	{	
		int 	randPick = UnityEngine.Random.Range(0,seleted.Length);
			
		if(seleted[randPick] == true)
			randPick = UnityEngine.Random.Range(0,seleted.Length);
		
		int totalTimes = seleted.Length;

		while(seleted[randPick] && totalTimes>0)
		{
			randPick = (randPick+1)%seleted.Length;
			totalTimes--;
		}
		
		if(totalTimes<=0)
			return -1;
		
		seleted[randPick] = true;
		
		return randPick;
	}

	public static int RandomPick(bool[] seleted, int min, int max)
	{	
		// The int Range excludes its upper bound, so max+1 makes max itself selectable. The scan
		// wraps from max back to min.
		int 	randPick = UnityEngine.Random.Range(min,max+1);
			
		if(seleted[randPick] == true)
			randPick = UnityEngine.Random.Range(min,max+1);
		
		int totalTimes = max - min + 1;

		while(seleted[randPick] && totalTimes>0)
		{
			randPick++;
			if(randPick > max)
				randPick = min;
			totalTimes--;
		}
		
		if(totalTimes<=0)
			return -1;
		
		seleted[randPick] = true;
		
		return randPick;
	}
}
