/*
 * A rising platform for StageTrapMan. In FixedUpdate it moves up by speed while the stage runs and
 * destroys itself 50 units above the top. Init sets the layer on its children and hands them the
 * stage.
 */
using UnityEngine;

public class TrapBlock : MonoBehaviour {
  public float height;
  public float width;
  [HideInInspector]
  public float speed;
  StageTrapMan stage;

  void MB_UpgradeDiffcult(float newSpeed) {
    speed = newSpeed;
  }

  public void Init(StageTrapMan stage, float speed, bool leftOrRight) {
    this.stage = stage;
    this.speed = speed;
    // Visits only children and grandchildren. A TrapTrap deeper than that keeps a null stage and
    // stays idle.
    for (int i = 0; i < transform.childCount; ++i) {
      StageUtils.SetLayer(leftOrRight, transform.GetChild(i).gameObject);
      if (transform.GetChild(i).GetComponent<TrapTrap>() != null) {
        transform.GetChild(i).GetComponent<TrapTrap>().stage = this.stage;
      }
      for (int j = 0; j < transform.GetChild(i).transform.childCount; ++j) {
        StageUtils.SetLayer(leftOrRight, transform.GetChild(i).GetChild(j).gameObject);

        if (transform.GetChild(i).GetChild(j).GetComponent<TrapTrap>() != null) {
          transform.GetChild(i).GetChild(j).GetComponent<TrapTrap>().stage = this.stage;
        }
      }

    }

  }
  
  void Start () {
    
  }
  
  void FixedUpdate () {
    if (stage.IsStart() == false) {
      return;
    }
    this.transform.position += new Vector3(0, Time.fixedDeltaTime * speed, 0);
    if (transform.position.y > stage.top + 50) {
      GameObject.DestroyObject(this.gameObject); 
    }
  }
}
