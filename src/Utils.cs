/*
 * Shared constants and delegate types. Duangle holds tween timings and two five-step scale
 * sequences that squash and stretch X against Y before settling at (1, 1, 1). The delegates type
 * window-close and sketchpad input callbacks.
 */
using UnityEngine;

public static class Duangle
{
	public static float moveTime = 0.6f;
	public static float wrongTime = 0.3f;
	public static float gameOverTime = 0.3f;
	public static Vector3[] rightOutZoomList = new Vector3[] { new Vector3(0.9f, 1.1f, 1), new Vector3(1.1f, 0.9f, 1), new Vector3(1.08f, 1.08f, 1), new Vector3(0.96f, 1.04f, 1), new Vector3(1, 1, 1), };
	public static Vector3[] rightInZoomList = new Vector3[] { new Vector3(1.1f, 0.9f, 1), new Vector3(0.9f, 1.1f, 1), new Vector3(0.92f, 0.92f, 1), new Vector3(1.04f, 0.96f, 1), new Vector3(1, 1, 1), };
}


public delegate void CloseWindowDelegate();
public delegate void FocusSketchpadInputCallback(int idx);
public delegate void FocusSketchpadLeftInputCallback(int num, int idx);
