/*
 * One cell of the memory stage. It shows a number texture or, with number -1, nothing. On
 * HideNumber it fades its number out over fadeTime, then fades back in over appearTime as a plain
 * white tile, so numbered and decoy cells end up looking alike. Presses after the memorising phase
 * are checked against StageMemory.GetReqNumber. A match turns the tile green and locks it; a miss
 * counts a mistake and flashes red for 0.3 s.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MemoryGrid : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {

    public const float fadeTime = 1f;
    public const float appearTime = 0.5f;
    public Texture[] numberTex;
    public int number { get; private set; }

    private StageMemory stage;
    private bool fade;
    private bool appear;
    private float timer;
    private bool rightClick = false;

    public void Init(StageMemory s) {
        this.stage = s;

        GetComponent<Quad>().material.color = Color.white;
        // -1 marks a decoy; answers are never negative, so pressing a decoy always counts as
        // wrong.
        this.number = -1;
    }

    public void SetNumber(int number) {
        this.number = number;
        // number must be a valid index into numberTex.
        GetComponent<Quad>().material.mainTexture = numberTex[number];
    }

    public void HideNumber() {
        fade = true;
        timer = fadeTime;
    }

    public void Unvisual() {
        GetComponent<Quad>().material.mainTexture = null;
        GetComponent<Quad>().material.color = new Color(0, 0,0, 0);
    }

    public void ShowAnswer() {
        if (number >= 0) {
            GetComponent<Quad>().material.mainTexture = numberTex[number];
            GetComponent<Quad>().material.color = Color.white;
        } else {
            GetComponent<Quad>().material.color = new Color(0, 0, 0, 0);
        }
    }
    public void ResetColor() {
        GetComponent<Quad>().material.color = Color.white;
    }
    public void Update() {
        if (fade) {
            timer -= Time.deltaTime;
            if (timer < 0) {
                GetComponent<Quad>().material.mainTexture = null;
                GetComponent<Quad>().material.color = new Color(0, 0, 0, 0);
                fade = false;
                appear = true;
                timer = appearTime;
            }
            if (number >= 0) {
                // t = timer / fadeTime runs from 1 to 0, so a numbered tile goes from opaque white
                // to fully transparent; decoys keep their colour.
                Color lerpColor = Color.Lerp(new Color(1, 1, 1, 0), Color.white, timer / fadeTime);
                GetComponent<Quad>().material.color = lerpColor;
            }
        }

        if (appear) {
            timer -= Time.deltaTime;
            if (timer < 0) {
                GetComponent<Quad>().material.color = Color.white;
                appear = false;
                timer = 0;
            }
            // Here t runs from 1 to 0 over appearTime, so the tile goes from transparent to opaque
            // white.
            Color lerpColor = Color.Lerp(Color.white, new Color(0, 0, 0, 0), timer / appearTime);
            GetComponent<Quad>().material.color = lerpColor;
        }
    }

    public void OnPointerDown(PointerEventData data) {
        if (stage.inMemoryTime) {
            return;
        }
        // Once answered correctly, the tile ignores further presses.
        if (rightClick) {
            return;
        }
        if (stage.GetReqNumber() == number) {
            // Stops any fade so later frames do not overwrite the green answer colour.
            fade = false;
            appear = false;
            stage.SetRight();
            GetComponent<Quad>().material.color = Color.green;
            SoundCtrl.instance.PlayRight();
            GetComponent<Quad>().material.mainTexture = numberTex[number];
            rightClick = true;
        } else {
            stage.SetWrong();
            GetComponent<Quad>().material.color = Color.red;
            SoundCtrl.instance.PlayWrong();
            Invoke("ResetColor", 0.3f);
        }
    }

    public void OnPointerUp(PointerEventData data) {
    }
}
