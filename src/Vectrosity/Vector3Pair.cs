using UnityEngine;


namespace Vectrosity
{
	// A simple struct of 2 Vector3s
	public struct Vector3Pair
	{
		public Vector3 p1;
		public Vector3 p2;
		
		/// <summary>
		/// Struct, so assigning a pair copies both points.
		/// </summary>
		public Vector3Pair (Vector3 point1, Vector3 point2)
		{
			p1 = point1;
			p2 = point2;
		}
	}
}
