/*
 * Moves a trap part in a loop while its stage runs. After delay it extends dis units along its up
 * direction at 300 units per second, holds for intervalOn, retracts at 100 units per second, then
 * waits intervalOff before extending again.
 */
using UnityEngine;

public class TrapTrap : MonoBehaviour {
  Vector3 orignPos;
  Vector3 dstPos;
  public float intervalOn = 0.2f;
  public float intervalOff = 0.8f;
  public float dis = 40;
  public IStage stage;
  public float delay;
  void Start() {
    orignPos = transform.localPosition;
    dstPos = transform.up * dis + orignPos;

    Invoke("_State1", delay);
  }
  /// <summary>
  /// 0 is waiting, 1 extending, 2 holding and 3 retracting.
  /// </summary>
  int state;

  void _State3() {
    state = 3;
  }
  void _State1() {
    state = 1;
  }
  
  void Update() {
    if (stage == null || stage.IsStart() == false) {
      return;
    }
    if (state == 1) {
      transform.localPosition = Vector3.MoveTowards(transform.localPosition, dstPos, Time.deltaTime * 300);
      if ((transform.localPosition - dstPos).sqrMagnitude < 1) {
        state = 2;
        Invoke("_State3", intervalOn);
      }
    } else if (state == 3) {
      transform.localPosition = Vector3.MoveTowards(transform.localPosition, orignPos, Time.deltaTime * 100);
      if ((transform.localPosition - orignPos).sqrMagnitude < 1) {
        state = 0;
        Invoke("_State1", intervalOff);
      }
 
    }
  }
}
