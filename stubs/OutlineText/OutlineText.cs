// Stand-in for the outline-text asset: a plain component on a text (nothing is rendered here).
using UnityEngine;

public class OutlineText : MonoBehaviour
{
}
