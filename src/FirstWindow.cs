/*
 * Shows a window for a fixed time after Show, then fades its direct Text and Image children out
 * over the last half second and deactivates itself.
 */
using UnityEngine;

public class FirstWindow : MonoBehaviour
{

    bool show;
    /// <summary>
    /// Starts far above any real duration; Update only counts down after Show sets show and
    /// replaces this value.
    /// </summary>
    float timer=1000;
	// Use this for initialization
	void Start ()
    {
		
	}

    void Update()
    {
        if (show)
        {
            timer -= Time.deltaTime;
            if (timer<0)
            {
                Hide();
            }

            if (timer<0.5f)
            {
                // Alpha falls linearly with the remaining time, so 0.25 s left gives alpha 0.5.
                _SetChildrenAlpha(timer / 0.5f);
            }
        }
       
    }

    void _SetChildrenAlpha(float alpha)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // A child with both components gets only its Text faded; children of children are not
            // touched.
            if (transform.GetChild(i).GetComponent<UnityEngine.UI.Text>() != null)
            {
                Color color = transform.GetChild(i).GetComponent<UnityEngine.UI.Text>().color;
                color.a = alpha;
                transform.GetChild(i).GetComponent<UnityEngine.UI.Text>().color = color;
            }
            else if (transform.GetChild(i).GetComponent<UnityEngine.UI.Image>() != null)
            {
                Color color = transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color;
                color.a = alpha;
                transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = color;
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Visible for 1.8 s in total, including the fade. The children a fade left faded start at
        // full alpha again.
        timer = 1.8f;
        show = true;
        gameObject.SetActive(true);
        _SetChildrenAlpha(1);
    }


}
