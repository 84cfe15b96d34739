/*
 * Bundles the settings of one line end cap: its cap type, material, texture, two ratios and an
 * offset, each stored as given to the constructor.
 */
using UnityEngine;


namespace Vectrosity
{
	// Holds end cap info
	public class CapInfo
	{
		public EndCap capType;
		public Material material;
		public Texture2D texture;
		public float ratio1;
		public float ratio2;
		public float offset;
		
		public CapInfo (EndCap capType, Material material, Texture2D texture, float ratio1, float ratio2, float offset)
		{
			this.capType = capType;
			this.material = material;
			this.texture = texture;
			this.ratio1 = ratio1;
			this.ratio2 = ratio2;
			this.offset = offset;
		}
	}
}
