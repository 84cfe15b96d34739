/*
 * Shows a no-ad notice that starts fading five seconds after being enabled, or at once when the
 * shop menu opens, and hides itself whenever the NoAd preference is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyNoAdText : MonoBehaviour {
	bool startFade = false;
	float timer;

	void OnEnable()
	{
		if(PlayerPrefs.GetInt("NoAd",0)==1)
		{
			this.gameObject.SetActive(false);
			return;
		}
		this.Invoke("_Hide",5);
		startFade = false;
	}

	void OnDisable()
	{
		
	}



	void _Hide()
	{
		startFade = true;
		// Alpha starts at 1 and drops by deltaTime each frame, so the fade lasts about one second
		// before the object is deactivated.
		timer = 1;
	}

	void Start () {
	
	}
	
	void Update () {
		if(startFade)
		{
			timer-=Time.deltaTime;
			this.GetComponent<Text>().color = new Color(this.GetComponent<Text>().color.r,this.GetComponent<Text>().color.g,this.GetComponent<Text>().color.b,timer);
			this.transform.GetChild(0).GetComponent<Image>().color = new Color(this.transform.GetChild(0).GetComponent<Image>().color.r,this.transform.GetChild(0).GetComponent<Image>().color.g,this.transform.GetChild(0).GetComponent<Image>().color.b,timer);
			if(timer<0)
			{
				this.gameObject.SetActive(false);
			}
		}
		// Opening the shop skips the five-second wait, and the startFade check keeps this from
		// resetting the timer every frame.
		if(MenuMain.inst&&MenuMain.inst.shopMenu.activeInHierarchy&&!startFade)
		{
			this.CancelInvoke("_Hide");
			_Hide();
		}
		if(PlayerPrefs.GetInt("NoAd",0)==1)
		{
			this.gameObject.SetActive(false);
		}

	}
}
