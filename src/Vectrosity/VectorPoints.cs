/*
 * A VectorLine variant built from 2D or 3D points given as arrays or lists. Each constructor
 * passes its arguments on to the VectorLine constructor with true added as the first argument.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Vectrosity
{
	public class VectorPoints : VectorLine
	{
		public VectorPoints (string name, Vector2[] points, Material material, float width) : base (true, name, points, material, width)
		{
		}

		public VectorPoints (string name, List<Vector2> points, Material material, float width) : base (true, name, points, material, width)
		{
		}

		public VectorPoints (string name, Vector3[] points, Material material, float width) : base (true, name, points, material, width)
		{
		}

		public VectorPoints (string name, List<Vector3> points, Material material, float width) : base (true, name, points, material, width)
		{
		}
	}
}
