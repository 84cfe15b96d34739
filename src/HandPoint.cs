using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class HandPoint : MonoBehaviour
{

	float y;
	float x;
	// Use this for initialization
	void Start () {
		y = transform.position.y;
		x = transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		// Slides between 0 and 7.5 units right of the start position, once per second.
		transform.position = new Vector3(x+Mathf.PingPong(Time.time,0.5f)*15,y,transform.position.z);
	}
}
