// Stand-in for the Anima2D sprite mesh component, written for this project: it keeps its colour.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMeshInstance : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
