/*
 * Any collision with this bottom border makes the ping-pong stage lose.
 */
using UnityEngine;
using DG.Tweening;

public class PingPongBottom : MonoBehaviour
{
	public StagePingPong stage;
	void OnTriggerEnter2D()
	{
	}
	void OnCollisionEnter2D()
	{
		stage.SetLose();
	}
}
