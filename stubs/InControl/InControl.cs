// Stand-in for the InControl input library, written for this project: the active device whose
// sticks, d-pad, triggers and buttons the host sets. A button's WasPressed holds for the frame in
// which it went down.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputDeviceStyle { Generic, Xbox360, NintendoSwitch, Steam }

	public enum InputControlType { Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger, RightStickButton, Start, Back, Plus, Minus }

	public class InputControl
	{
		int pressedFrame = -1;

		public float Value { get; private set; }
		public bool IsPressed { get { return Value > 0.5f; } }
		public bool WasPressed { get { return pressedFrame == EngineHost.Frame; } }

		/// <summary>Host: sets the control for the coming frame (1 for a button held down).</summary>
		public void SetValue(float value)
		{
			if (value > 0.5f && !IsPressed) pressedFrame = EngineHost.Frame + 1;
			Value = value;
		}

		public static implicit operator float(InputControl control) { return control.Value; }
	}

	public class TwoAxisInputControl
	{
		public float X { get; set; }
		public float Y { get; set; }
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDeviceStyle DeviceStyle { get; set; } = InputDeviceStyle.Generic;
		public TwoAxisInputControl LeftStick { get; } = new TwoAxisInputControl();
		public TwoAxisInputControl RightStick { get; } = new TwoAxisInputControl();
		public TwoAxisInputControl DPad { get; } = new TwoAxisInputControl();

		public InputControl GetControl(InputControlType type)
		{
			if (!controls.TryGetValue(type, out var c)) controls[type] = c = new InputControl();
			return c;
		}

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }
		public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
		public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
		public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
		public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }
	}

	public static class InputManager
	{
		/// <summary>The pad last used; the host may replace it.</summary>
		public static InputDevice ActiveDevice { get; set; } = new InputDevice();
	}
}
