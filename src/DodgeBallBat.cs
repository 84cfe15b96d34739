/*
 * Any physical collision with this object makes the assigned stage lose.
 */
using UnityEngine;
using UnityEngine.UI;

public class DodgeBallBat : MonoBehaviour{

	public StageDodgeBall stage;

	void OnTriggerEnter2D(){
	}

	void OnCollisionEnter2D(){
		stage.SetLose ();
	}
}
