using UnityEngine;

/// <summary>
/// Sits on the kill zone below the stage. A player that lands here dies, and the round is lost
/// after a delay.
/// </summary>
public class GoDownBottom : MonoBehaviour {
    public StageGoDown stage;

    void OnTriggerEnter2D()
    {
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        // Only objects tagged Player count, and only while the man is alive. Anything else that
        // touches this zone is ignored.
        if (col.gameObject.tag == "Player" && !stage.goDownMan.die)
        {
            stage.goDownMan.Die();
            // The 0.8 s delay lets the death animation play before the stage is told the round is
            // lost.
            Invoke("SetLoseLater", 0.8f);
        }
    }

    void SetLoseLater()
    {
        stage.SetLose();
    }
}
