using UnityEngine;

public class OneTimeEffect : MonoBehaviour {

	public Sprite[] sprites;
	public TransparentRamp transparentRamp;

	private SpriteRenderer m_Renderer;

	public float durationTime =0.5f;

	Anim anim = new Anim();

	// Use this for initialization
	void Start () {
		anim.Init(sprites, durationTime, transparentRamp);
		m_Renderer = GetComponent<SpriteRenderer>();
		anim.Play(1);
	}
	
	// Update is called once per frame
	void Update () {
		anim.OnUpdate(m_Renderer);

		if(anim.isPlay == false)
		{
			// Destroys the object as soon as the animation stops playing, so the effect only ever
			// plays once.
			Destroy(gameObject);
		}
	}
}
