// Stand-in for Cinemachine, written for this project: the camera brain's blend setting and the
// virtual cameras' priority, kept as set (nothing is rendered here).
using UnityEngine;

namespace Cinemachine
{
	public struct CinemachineBlendDefinition
	{
		public enum Style { Cut, EaseInOut }

		public Style m_Style;
		public float m_Time;
	}

	public class CinemachineBrain : MonoBehaviour
	{
		public CinemachineBlendDefinition m_DefaultBlend;
	}

	public struct LensSettings
	{
		public float OrthographicSize;
	}

	public class CinemachineVirtualCamera : MonoBehaviour
	{
		public int Priority = 10;
		public LensSettings m_Lens;
	}
}
