/*
 * Exposes its block's current speed so TrapMan can ride it.
 */
using UnityEngine;

public class TrapFloor : MonoBehaviour {
  public TrapBlock block;
  public float speed {
    get {
      return block.speed;
    }
  }
}
