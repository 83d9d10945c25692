// Stand-in for the blurred-screen asset: a RawImage that would show a blurred capture of the
// screen. Nothing is rendered here, so Capture does nothing.
using UnityEngine.UI;

public class StaticBluredScreen : RawImage
{
	public void Capture() { }
}
