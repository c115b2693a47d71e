// A plain stand-in for Unity's Input System package: devices that the host adds and sets by
// control path, and the actions bound to those paths. No real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
	public class InputControl
	{
		public readonly string path;
		readonly InputDevice device;
		Vector2 value;
		int pressedFrame = -1;

		internal InputControl(InputDevice device, string name)
		{
			this.device = device;
			path = $"<{device.GetType().Name}>/{name}";
		}

		// A control counts as pressed from half way (0.25 squared).
		internal static bool Pressed(Vector2 value) => value.sqrMagnitude >= 0.25f;

		// Unity reads input at the start of a frame, so a press counts in the frame that follows it.
		public bool wasPressedThisFrame => pressedFrame == Time.frameCount;
		public Vector2 ReadValue() => value;

		// The host's way to press (1), release (0) or move a control; the enabled actions bound to it fire.
		public void Set(float x, float y = 0)
		{
			var next = new Vector2(x, y);
			if (next == value) return;
			if (!Pressed(value) && Pressed(next))
			{
				pressedFrame = Time.frameCount + 1;
				if (device is Keyboard keyboard) keyboard.anyKey.pressedFrame = pressedFrame;
			}
			value = next;
			foreach (var action in InputSystem.enabled.ToList())
				if (InputSystem.enabled.Contains(action)) action.Changed(this);
		}
	}

	public class InputDevice
	{
		internal readonly List<InputControl> controls = new();
		protected InputDevice(string names) => controls.AddRange(names.Split(' ').Select(name => new InputControl(this, name)));
		protected InputControl this[string name] => controls.Find(c => c.path.EndsWith(">/" + name));
	}

	public class Keyboard : InputDevice
	{
		public static Keyboard current { get; private set; }
		public InputControl anyKey => this["anyKey"];

		public Keyboard() : base("anyKey space enter tab escape leftShift rightShift leftCtrl rightCtrl leftAlt rightAlt " +
			string.Join(" ", "abcdefghijklmnopqrstuvwxyz0123456789".ToCharArray())) => current = this;
	}

	public class Mouse : InputDevice
	{
		public static Mouse current { get; private set; }
		public InputControl leftButton => this["leftButton"];
		public InputControl delta => this["delta"];
		public Mouse() : base("leftButton delta") => current = this;
	}

	public class Gamepad : InputDevice
	{
		public static Gamepad current { get; private set; }
		public InputControl leftStick => this["leftStick"];
		public InputControl rightStick => this["rightStick"];
		public InputControl buttonSouth => this["buttonSouth"];
		public InputControl buttonNorth => this["buttonNorth"];
		public InputControl buttonWest => this["buttonWest"];
		public InputControl buttonEast => this["buttonEast"];
		public InputControl leftShoulder => this["leftShoulder"];
		public InputControl rightShoulder => this["rightShoulder"];
		public InputControl leftTrigger => this["leftTrigger"];
		public InputControl rightTrigger => this["rightTrigger"];
		public InputControl startButton => this["start"];
		public InputControl selectButton => this["select"];
		public InputControl leftStickButton => this["leftStickPress"];
		public InputControl rightStickButton => this["rightStickPress"];
		public (InputControl up, InputControl down, InputControl left, InputControl right) dpad =>
			(this["dpad/up"], this["dpad/down"], this["dpad/left"], this["dpad/right"]);

		public Gamepad() : base("leftStick rightStick buttonSouth buttonNorth buttonWest buttonEast leftShoulder rightShoulder " +
			"leftTrigger rightTrigger start select leftStickPress rightStickPress dpad/up dpad/down dpad/left dpad/right") => current = this;
	}

	public static class InputSystem
	{
		static readonly List<InputDevice> devices = new();
		internal static readonly List<InputAction> enabled = new();

		public static TDevice AddDevice<TDevice>() where TDevice : InputDevice, new()
		{
			var device = new TDevice();
			devices.Add(device);
			return device;
		}

		// The control of the device added last that answers to the path.
		public static InputControl FindControl(string path) => devices.SelectMany(d => d.controls).LastOrDefault(c => c.path == path);
	}

	public enum InputActionType { Value, Button, PassThrough }

	public class InputActionMap
	{
		readonly List<InputAction> actions = new();

		public InputActionMap(string name) { }

		public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
		{
			var action = new InputAction(type);
			if (binding != null) action.AddBinding(binding);
			actions.Add(action);
			return action;
		}

		public void Enable() => actions.ForEach(a => a.Enable());
		public void Disable() => actions.ForEach(a => a.Disable());
	}

	public class InputAction
	{
		public struct CallbackContext
		{
			internal Vector2 value;
			public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)value;
		}

		public struct CompositeSyntax
		{
			internal InputAction action;

			public CompositeSyntax With(string name, string binding)
			{
				action.parts[name.ToLower()] = binding;
				return this;
			}
		}

		public event Action<CallbackContext> started, performed, canceled;
		readonly InputActionType type;
		readonly List<string> bindings = new();
		readonly Dictionary<string, string> parts = new();
		bool pressed;

		internal InputAction(InputActionType type) => this.type = type;

		public void AddBinding(string path) => bindings.Add(path);

		// Only the 2DVector composite: (right - left, up - down).
		public CompositeSyntax AddCompositeBinding(string composite) => new() { action = this };

		public void Enable()
		{
			if (!InputSystem.enabled.Contains(this)) InputSystem.enabled.Add(this);
		}

		// A button held while its action is disabled is canceled.
		public void Disable()
		{
			InputSystem.enabled.Remove(this);
			if (pressed) canceled?.Invoke(default);
			pressed = false;
		}

		// Button: started and performed on press, canceled on release; PassThrough: performed with each value.
		internal void Changed(InputControl control)
		{
			Vector2 value;
			if (bindings.Contains(control.path)) value = control.ReadValue();
			else if (parts.ContainsValue(control.path)) value = new(Part("right") - Part("left"), Part("up") - Part("down"));
			else return;
			var context = new CallbackContext { value = value };
			if (type == InputActionType.PassThrough)
			{
				performed?.Invoke(context);
			}
			else if (InputControl.Pressed(value) != pressed)
			{
				pressed = !pressed;
				if (!pressed) canceled?.Invoke(context);
				else
				{
					started?.Invoke(context);
					performed?.Invoke(context);
				}
			}
		}

		float Part(string name) => InputSystem.FindControl(parts[name]).ReadValue().x;
	}
}
