using UnityEngine;

/// <summary>
/// A scrolling stone; moves only while the stage has started and removes itself once past the
/// bottom edge, or the left edge when it moves sideways.
/// </summary>
public class ShipFlyGrid : MonoBehaviour {

    [HideInInspector]
    public float speed;

    StageShipFly stage;
    bool upDownCtrl;

    void MB_UpgradeDiffcult(float newSpeed) {
        speed = newSpeed;
    }

    public void Init(StageShipFly stage, float speed, bool upDownCtrl) {
        this.stage = stage;
        this.speed = speed;
        this.upDownCtrl = upDownCtrl;
    }

    void Update() {
        // Frozen until the stage starts, so stones spawned at Init wait above the screen.
        if (!stage.IsStart()) {
            return;
        }

        if (upDownCtrl) {
            transform.position -= new Vector3(Time.deltaTime * speed, 0, 0);
        } else {
            transform.position -= new Vector3(0, Time.deltaTime * speed, 0);
        }

        if (upDownCtrl ? transform.position.x < stage.left - 80 : transform.position.y < stage.GetBottom() - 80) {
            DestroyObject(gameObject);
        }
    }

    /// <summary>
    /// Contact with the object named PlayerShip ends the round; the loss itself lands half a second
    /// later so the explosion can show.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col) {
        if (col.transform.name == "PlayerShip") {
            stage.SetLose();
            DestroyObject(col.gameObject);
            SoundCtrl.instance.PlayExp();
            stage.CreateExplode(col.contacts[0].point);
        }
    }
}
