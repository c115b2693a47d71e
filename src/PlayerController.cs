using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, written by hand in the form that the Input System generates: a
/// walking map and a playing map, each action bound to a keyboard-and-mouse and a gamepad control.
/// </summary>
public class PlayerController
{
	public PlayerMovementActions PlayerMovement { get; } = new PlayerMovementActions();
	public PlayerPlayingActions PlayerPlaying { get; } = new PlayerPlayingActions();

	public void Enable()
	{
		PlayerMovement.Enable();
		PlayerPlaying.Enable();
	}

	public void Disable()
	{
		PlayerMovement.Disable();
		PlayerPlaying.Disable();
	}

	public class Actions
	{
		private readonly InputActionMap map;

		protected Actions(string name)
		{
			map = new InputActionMap(name);
		}

		// Movement and Look listen only to performed, so they pass every value through, rest included.
		protected InputAction PassThrough(string name, string binding)
		{
			return map.AddAction(name, InputActionType.PassThrough, binding);
		}

		protected InputAction Button(string name, string keyboard, string gamepad)
		{
			InputAction action = map.AddAction(name, InputActionType.Button, keyboard);
			action.AddBinding(gamepad);
			return action;
		}

		public void Enable()
		{
			map.Enable();
		}

		public void Disable()
		{
			map.Disable();
		}
	}

	public class PlayerMovementActions : Actions
	{
		public readonly InputAction Movement, Look, Run, Interact, SwitchBehaviour, Restart;

		public PlayerMovementActions() : base("PlayerMovement")
		{
			Movement = PassThrough("Movement", "<Gamepad>/leftStick");
			Movement.AddCompositeBinding("2DVector")
				.With("Up", "<Keyboard>/w")
				.With("Down", "<Keyboard>/s")
				.With("Left", "<Keyboard>/a")
				.With("Right", "<Keyboard>/d");
			Look = PassThrough("Look", "<Mouse>/delta");
			Look.AddBinding("<Gamepad>/rightStick");
			Run = Button("Run", "<Keyboard>/leftShift", "<Gamepad>/leftStickPress");
			Interact = Button("Interact", "<Keyboard>/e", "<Gamepad>/buttonWest");
			SwitchBehaviour = Button("SwitchBehaviour", "<Keyboard>/tab", "<Gamepad>/buttonNorth");
			Restart = Button("Restart", "<Keyboard>/r", "<Gamepad>/start");
		}
	}

	public class PlayerPlayingActions : Actions
	{
		public readonly InputAction sustain, b, SwitchBehaviour, Restart, C5, D5, E5, F5, G5, A5, B5;

		public PlayerPlayingActions() : base("PlayerPlaying")
		{
			sustain = Button("sustain", "<Keyboard>/leftShift", "<Gamepad>/rightShoulder");
			b = Button("b", "<Keyboard>/leftCtrl", "<Gamepad>/leftShoulder");
			SwitchBehaviour = Button("SwitchBehaviour", "<Keyboard>/tab", "<Gamepad>/buttonNorth");
			Restart = Button("Restart", "<Keyboard>/r", "<Gamepad>/start");
			C5 = Button("C5", "<Keyboard>/1", "<Gamepad>/buttonSouth");
			D5 = Button("D5", "<Keyboard>/2", "<Gamepad>/buttonEast");
			E5 = Button("E5", "<Keyboard>/3", "<Gamepad>/buttonWest");
			F5 = Button("F5", "<Keyboard>/4", "<Gamepad>/dpad/up");
			G5 = Button("G5", "<Keyboard>/5", "<Gamepad>/dpad/right");
			A5 = Button("A5", "<Keyboard>/6", "<Gamepad>/dpad/down");
			B5 = Button("B5", "<Keyboard>/7", "<Gamepad>/dpad/left");
		}
	}
}
