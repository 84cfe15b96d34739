/*
 * Pops up a text for two seconds: it grows from half size and drifts (24, 8) in the first 0.15 s,
 * fades over the last second, then destroys itself.
 */
using UnityEngine;

public class ShooterText : MonoBehaviour
{
    Vector3 pos;
    float timer = 2;

    void Start()
    {
        transform.localScale = new Vector3(0.5f, 0.5f, 1);
        pos = transform.position;
    }

	void Update () {
        timer -= Time.deltaTime;

        if (timer < 1)
        {
            Color color = GetComponent<TextMesh>().color;
            color.a = timer;
            GetComponent<TextMesh>().color = color;
        }
        if (timer > 1.85f)
        {
            // `tx` falls from 1 to 0 as the timer goes from 2 to 1.85, so `1-tx` runs the lerps
            // from start to end.
            float tx = (timer - 1.85f) / 0.15f;
            transform.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 1), new Vector3(1, 1, 1), 1-tx);
            transform.position = Vector3.Lerp(pos, pos + new Vector3(24, 8, 0), 1 - tx);
        }
	    if (timer < 0)
        {
            GameObject.DestroyObject(gameObject);
        }
	}
}
