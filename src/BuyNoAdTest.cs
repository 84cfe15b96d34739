/*
 * Refreshes a test panel from PlayerPrefs each time it is enabled. It picks state 2 when NoAd is
 * owned, 1 when the stored star record is at least 3, and 0 otherwise, and sets the button and
 * description texts to match. It then fills three star icons and the best-score line.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyNoAdTest : MonoBehaviour {

	public GameObject button;
	public Text desc;
	public Text buttonText;
	public Transform level;
	public Sprite starSprite;
	public Sprite starSpriteEmpty;

	private int state;

	public void SetState()
	{
		int record=PlayerPrefs.GetInt("BuyNoAdTestStar", 0);
		int bestRecord = PlayerPrefs.GetInt("BuyNoAdTestRecord");

		int has = PlayerPrefs.GetInt("NoAd", 0);

		if (has==1)
		{
			state = 2;
		}
		else if (record>=3)
		{
			state = 1;
		}
		else
		{
			state = 0;
		}

		if (state==2)
		{
			button.SetActive(true);
			// Only the owned state disables the button.
			button.GetComponent<Button>().interactable = false;
			buttonText.text = Lang.Get("TakeBuyNoAd");
			desc.text = Lang.Get("BuyNoAdTestBought");
		}
		else if (state==1)
		{
			button.SetActive(true);
			buttonText.text = Lang.Get("TakeBuyNoAd");

			desc.text = Lang.Get("BuyNoAdTestPassed");
		}
		else if (state==0)
		{
			button.SetActive(true);
			buttonText.text = Lang.Get("StartBuyNoAdTest");
			desc.text = Lang.Get("BuyNoAdTestNoPass");
		}
		


		if (record > 0)
		{
			int j = 0;
			// Fills min(record, 3) stars and empties the rest; with record 2, stars 0 and 1 are
			// full and star 2 is empty.
			for (; j < Mathf.Min(record, 3); j++)
			{
				level.GetChild(1).GetChild(j).GetComponent<Image>().sprite = starSprite;

			}
			for (; j < 3; j++)
			{
				level.GetChild(1).GetChild(j).GetComponent<Image>().sprite = starSpriteEmpty;

			}


		}
		else
		{
			level.GetChild(0).GetComponent<Image>().color = Color.white;

			for (int j = 0; j < 3; j++)
			{
				level.GetChild(1).GetChild(j).GetComponent<Image>().sprite = starSpriteEmpty;

			}
		}

		if (bestRecord > 0)
		{
			// The Best label is drawn 10 points smaller than the text's own font size, for example
			// 30 inside a 40-point text.
			int des = (level.GetChild(2).GetComponent<Text>().fontSize - 10);
			level.GetChild(2).GetComponent<Text>().text = string.Format("<size={0}>{1}:</size> {2}",des,Lang.Get("Best"),bestRecord.ToString());
		}
		else
		{
			level.GetChild(2).GetComponent<Text>().text = "--";
		}
		


	}

	void OnEnable()
	{
		SetState();
    }


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
