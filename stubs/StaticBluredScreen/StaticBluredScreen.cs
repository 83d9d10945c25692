// Stand-in for the blurred-screen asset: a RawImage that would show a blurred capture of the
// screen. Nothing is rendered here, so Capture only marks the capture as taken.
using UnityEngine.UI;

public class StaticBluredScreen : RawImage
{
	public bool IsCaptured { get; private set; }

	public void Capture() { IsCaptured = true; }
}
