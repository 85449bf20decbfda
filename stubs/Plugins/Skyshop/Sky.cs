// Stand-in for Skyshop (Marmoset's image-based lighting): a sky; applying it lights nothing.
using UnityEngine;

namespace mset
{
	public class Sky : MonoBehaviour
	{
		public void Apply()
		{
		}
	}
}
