/*
 * Drives an achievement list whose child entries are named after achievements. SetState restyles
 * every entry as completed or in progress, and SetCurAchivement fills the detail panel for one
 * entry and highlights it. The selected entry's Transform and parsed AchivementType are kept in
 * curChild and curAchType, so the previous highlight can be cleared and OnClickStart knows which
 * level to launch. Start selects the first child on load.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivementFrame : MonoBehaviour {

	public Text dateText;
	public Text descText;

	public Image unlockImage;
	public Text unlockText;

	public GameObject loading;

	/// <summary>
	/// Stays None until a name parses as an AchivementType; OnClickStart writes whatever value it
	/// holds.
	/// </summary>
	AchivementType curAchType = AchivementType.None;

	Transform curChild;

	// Use this for initialization
	void Awake () {
	
	}

	public void SetState()
	{
		// Refreshes achievement data before GetInfo and GetProgress are read for each entry.
		Achivement.GetAchivementFromStat();


		for (int i = 0; i < transform.childCount;i++)
		{
			Transform child = transform.GetChild(i);
			// Entries whose names start with None are placeholders and keep their look.
			if (child.name.StartsWith("None"))
			{
				continue;
			}

			bool unlocked;
			int star;
			int score;
			Achivement.GetInfo(child.name, out unlocked, out star, out score);

			if (unlocked)
			{
				// Each entry's first child holds two icons, index 0 for completed and index 1 for
				// locked; child 2 is the entry's label.
				child.GetChild(0).GetChild(0).gameObject.SetActive(true);
				child.GetChild(0).GetChild(1).gameObject.SetActive(false);
				child.GetChild(2).gameObject.GetComponent<Text>().text = "<color=#00ff00ff>" + Lang.Get("Ach_" + child.name) + "</color>\n" +
				                                                           "<size=30>" + Lang.Get("UI_AchComplete") + "</size>";
			}
			else
			{
				string progress = Achivement.GetProgress(child.name);
				child.GetChild(0).GetChild(1).gameObject.SetActive(true);
				child.GetChild(0).GetChild(1).gameObject.GetComponent<Image>().color = Color.gray;
				child.GetChild(0).GetChild(0).gameObject.SetActive(false);
				child.GetChild(2).gameObject.GetComponent<Text>().text = "<color=#7f7f7fff>" +Lang.Get("Ach_" + child.name) + "</color>\n" +
				                                                           "<size=30>" + progress + "</size>";
			}
			
		}
	}

	// Use this for initialization
	void Start ()
	{
		SetCurAchivement(transform.GetChild(0).name, transform.GetChild(0));
	}

	public void SetColor(Transform child, bool select)
	{
		if (select)
		{
			child.GetComponent<Image>().color = new Color(255f/255f, 198f/255f, 0/255f, 1f);
			child.GetChild(0).GetComponent<Image>().color = new Color(255f/255f, 198f/255f, 0/255f, 1f);
			child.GetChild(2).GetComponent<Text>().color = new Color(255f/255f, 198f/255f, 0/255f, 1f);
		}
		else
		{
			child.GetComponent<Image>().color = Color.white;
			child.GetChild(0).GetComponent<Image>().color = Color.white;
			child.GetChild(2).GetComponent<Text>().color = Color.white;
		}
	}

	public void SetCurAchivement(string name,Transform who)
	{
		bool unlocked;
		int star;
		int score;
		string date;
		Achivement.GetInfo(name, out unlocked, out star, out score, out date);

		// The NoAd achievement shows text only, at a larger size than a stage-unlock reward.
		if (name=="NoAd")
		{
			unlockText.text = Lang.Get("UI_AchNoAdUnlock");
			unlockImage.gameObject.SetActive(false);
			unlockText.fontSize = 32;
		}
		else
		{
			string unlock = LevelDefine.GetUnlockStageIconName(name);

			{
				if (unlock == null)
				{
					unlockImage.gameObject.SetActive(false);
					unlockText.text = string.Empty;
				}
				else
				{
					unlockImage.sprite = Resources.Load<Sprite>("Icon/"+unlock);
					unlockImage.gameObject.SetActive(true);
					unlockText.text = Lang.Get("UI_AchNoFreeStage");
					unlockText.fontSize = 24;
				}
				
			}
		}
		
		descText.text = Lang.Get("Acd_" + name.ToString());
		if (unlocked)
		{
			dateText.text = date;
		}
		else
		{
			// Locked achievements hide their completion date behind a placeholder.
			dateText.text = "????/??/??";
		}

		AchivementType type;
		try
		{
			type = (AchivementType) System.Enum.Parse(typeof (AchivementType), name);
		}
		catch (System.Exception)
		{
			// A name that is not an AchivementType still updates the panel texts, but the
			// highlight and curAchType stay on the previous entry.
			return;
		}

		if (curChild!=null)
		{
			SetColor(curChild, false);
		}

		curAchType = type;
		curChild = who;
		SetColor(curChild, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickStart()
	{

		PlayerPrefs.SetInt("CurrentLevel", (int) curAchType);
		PlayerPrefs.SetInt("LevelMode", (int) LevelMode.Ach);
		
		SoundCtrl.instance.PlayButtonClick();
		
		MenuMain.inst.LoadGame();
    }
}
