using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// Each test loads the example's scene afresh and feeds input to the devices by control path.
public class JobTests
{
	static SallyFace Sally => Game.Sally;
	static CameraController CameraRig => Game.CameraRig;

	public JobTests() => Game.Start();

	static void Set(string path, float x, float y = 0) => InputSystem.FindControl(path).Set(x, y);
	static void Press(string path) => Set(path, 1);
	static void Release(string path) => Set(path, 0);

	static void Tap(string path, int frames = 1)
	{
		Press(path);
		Release(path);
		Game.Run(frames);
	}

	static string Shown() => string.Join(" ", Game.Shown.Where(o => o.activeSelf).Select(o => o.name));
	static string Playing(GameObject o) => o.GetComponent<Animation>().playing;
	static ActionMap Map() => Sally.GetComponent<InputManager>().currentActionMap;

	static Vector3 Moves(int frames)
	{
		Vector3 from = Sally.transform.position;
		Game.Run(frames);
		return Sally.transform.position - from;
	}

	static void WalkIntoTheGuitar()
	{
		Press("<Keyboard>/w");
		Game.Run(70);
		Release("<Keyboard>/w");
		Game.Run(2);
	}

	static void TakeGuitarAndPlay()
	{
		WalkIntoTheGuitar();
		Tap("<Keyboard>/e");
		Tap("<Keyboard>/tab");
	}

	[Fact]
	public void StartWakesEveryScriptIdleWithTheKeyboardAndWalkingHints()
	{
		Assert.Equal(PlayerState.Idle, Sally.state);
		Assert.Equal("Idle", Playing(Sally.gameObject));
		Assert.Equal("KeyboardMouseHints WalkHints GuitarHints GuitarOnGround", Shown());
	}

	[Fact]
	public void WalksAndRunsWhereTheCameraLooksAndStopsAtOnce()
	{
		Set("<Mouse>/delta", 90 / CameraRig.cameraLookSpeed, 0);
		Press("<Keyboard>/w");
		Game.Run(60);
		Assert.Equal(PlayerState.Walk, Sally.state);
		Assert.Equal("Walk", Playing(Sally.gameObject));
		Assert.True(Sally.transform.forward.x > 0.99f);
		Assert.Equal(0.2 * Sally.movementSpeed, Moves(10).x, 3);
		Press("<Keyboard>/leftShift");
		Game.Run(2);
		Assert.Equal(0.2 * Sally.runningSpeed, Moves(10).x, 3);
		Assert.Equal(PlayerState.Run, Sally.state);
		Release("<Keyboard>/w");
		Game.Run(2);
		Assert.Equal(Vector3.zero, Moves(10));
		Assert.Equal(PlayerState.Idle, Sally.state);
	}

	[Fact]
	public void FootstepsPlayAFootstepClipAtAPitchFromOneToTwo()
	{
		Press("<Keyboard>/w");
		Game.Run(41);
		Assert.True(Sally.sallyFaceAudio.isPlaying);
		Assert.Contains(Sally.sallyFaceAudio.clip, Sally.sallyFaceAudioClip);
		Assert.InRange(Sally.sallyFaceAudio.pitch, 1, 2);
	}

	[Fact]
	public void CameraFollowsAndTurnsWithItsPivotHeldInItsLimits()
	{
		WalkIntoTheGuitar();
		Game.Run(50);
		Assert.True(Vector3.Distance(CameraRig.transform.position, Sally.transform.position) < 0.01f);
		Set("<Mouse>/delta", 1000, -100);
		Game.Run(1);
		Assert.Equal(1000 * CameraRig.cameraLookSpeed, CameraRig.lookAngle);
		Assert.Equal(CameraRig.maximumPivotAngle, CameraRig.pivotAngle);
		Set("<Mouse>/delta", 0, 200);
		Game.Run(1);
		Assert.Equal(CameraRig.minimumPivotAngle, CameraRig.pivotAngle);
	}

	[Fact]
	public void AnObstacleOnTheCollisionLayerPullsTheCameraInFrontOfItTillTheWayIsClear()
	{
		Game.Run(30);
		// The obstacle's surface is 2 m behind the pivot.
		Assert.Equal(2 - CameraRig.collisionOffset, -CameraRig.cameraTransform.localPosition.z, 2);
		WalkIntoTheGuitar();
		Game.Run(30);
		Assert.Equal(3, -CameraRig.cameraTransform.localPosition.z, 2);
	}

	[Fact]
	public void InputDeviceSwitchesSpeedsAndHintsButNotOnJitterOrSmallStickMoves()
	{
		Set("<Gamepad>/rightStick", 0.1f);
		Game.Run(1);
		Assert.Equal(InputDeviceType.KeyboardMouse, Game.Manager.currentInputDevice);
		Set("<Gamepad>/rightStick", 0.5f);
		Game.Run(1);
		Assert.Equal(InputDeviceType.Gamepad, Game.Manager.currentInputDevice);
		Assert.Equal(CameraRig.cameraLookGamepadSpeed, CameraRig.cameraLookSpeed);
		Assert.Equal(CameraRig.cameraPivotGamepadSpeed, CameraRig.cameraPivotSpeed);
		Assert.StartsWith("GamepadHints Walk", Shown());
		Set("<Gamepad>/rightStick", 0);
		Set("<Mouse>/delta", 0.05f);
		Game.Run(1);
		Assert.Equal(InputDeviceType.Gamepad, Game.Manager.currentInputDevice);
		Tap("<Keyboard>/x");
		Assert.Equal(InputDeviceType.KeyboardMouse, Game.Manager.currentInputDevice);
		Assert.Equal(CameraRig.cameraLookKeyboardSpeed, CameraRig.cameraLookSpeed);
		Assert.Equal(CameraRig.cameraPivotKeyboardSpeed, CameraRig.cameraPivotSpeed);
		Assert.StartsWith("KeyboardMouseHints Walk", Shown());
	}

	[Fact]
	public void InteractInTheGuitarsTriggerTakesIt()
	{
		WalkIntoTheGuitar();
		Assert.Contains("InteractText", Shown());
		Tap("<Keyboard>/e");
		Assert.True(Sally.hasGuitar);
		Assert.DoesNotContain("InteractText", Shown());
		Assert.DoesNotContain("GuitarOnGround", Shown());
	}

	[Fact]
	public void LeavingTheTriggerHidesTheTextAndInteractOutsideTakesNothing()
	{
		WalkIntoTheGuitar();
		Press("<Keyboard>/s");
		Game.Run(50);
		Assert.DoesNotContain("InteractText", Shown());
		Tap("<Keyboard>/e");
		Assert.False(Sally.hasGuitar);
	}

	[Fact]
	public void SwitchBehaviourWithTheGuitarTogglesWalkingAndPlaying()
	{
		TakeGuitarAndPlay();
		Assert.Equal(ActionMap.PlayingController, Map());
		Assert.Equal(PlayerState.IdleGuitar, Sally.state);
		Assert.Equal("KeyboardMouseHints NoteHints SemitoneHints GuitarInHands", Shown());
		Assert.Equal("GuitarIdle", Playing(Sally.guitar[1]));
		Assert.True(Sally.cameras[1].gameObject.activeSelf && !Sally.cameras[0].gameObject.activeSelf);
		Tap("<Keyboard>/tab");
		Assert.Equal(ActionMap.PlayerController, Map());
		Assert.Equal(PlayerState.Idle, Sally.state);
		Assert.Equal("KeyboardMouseHints WalkHints GuitarHints GuitarOnBack", Shown());
		Assert.True(Sally.cameras[0].gameObject.activeSelf && !Sally.cameras[1].gameObject.activeSelf);
	}

	[Fact]
	public void SwitchBehaviourWithoutTheGuitarChangesNothing()
	{
		Tap("<Keyboard>/tab");
		Assert.Equal(ActionMap.PlayerController, Map());
		Assert.Equal(PlayerState.Idle, Sally.state);
		Assert.Equal("KeyboardMouseHints WalkHints GuitarHints GuitarOnGround", Shown());
	}

	[Fact]
	public void ANotePlaysItsClipAndReturnsToIdleGuitarPlayingTimeAfterItsEvent()
	{
		TakeGuitarAndPlay();
		Press("<Keyboard>/5");
		Assert.Equal(PlayerState.Playing, Sally.state);
		Assert.Equal("PlayG5", Playing(Sally.gameObject));
		Assert.Equal("GuitarPlay", Playing(Sally.guitar[1]));
		Assert.Same(Sally.guitarAudioClip[7], Sally.guitarAudio.clip);
		Assert.True(Sally.particle.activeSelf);
		// The clip's event comes 25 frames in and the return 25 after; a new note cancels it.
		Game.Run(45);
		Tap("<Keyboard>/1", 30);
		Assert.Equal(PlayerState.Playing, Sally.state);
		Game.Run(25);
		Assert.Equal(PlayerState.IdleGuitar, Sally.state);
		Assert.False(Sally.particle.activeSelf);
	}

	[Fact]
	public void SemitonesWrapWithinTheOctaveAndSustainIsRefusedWhileBIsHeld()
	{
		TakeGuitarAndPlay();
		Press("<Keyboard>/leftShift");
		Tap("<Keyboard>/7");
		Assert.Same(Sally.guitarAudioClip[0], Sally.guitarAudio.clip);
		Release("<Keyboard>/leftShift");
		Press("<Keyboard>/leftCtrl");
		Tap("<Keyboard>/1");
		Assert.Same(Sally.guitarAudioClip[11], Sally.guitarAudio.clip);
		Press("<Keyboard>/leftShift");
		Tap("<Keyboard>/3");
		Assert.Same(Sally.guitarAudioClip[3], Sally.guitarAudio.clip);
	}

	[Fact]
	public void RestartInEitherModeLoadsTheSceneAfresh()
	{
		WalkIntoTheGuitar();
		Tap("<Keyboard>/e");
		Tap("<Keyboard>/r");
		Assert.False(Sally.hasGuitar);
		Assert.Equal(Vector3.zero, Sally.transform.position);
		TakeGuitarAndPlay();
		SallyFace before = Sally;
		Tap("<Keyboard>/r");
		Assert.NotSame(before, Sally);
		Assert.False(Sally.hasGuitar);
		Assert.Equal(ActionMap.PlayerController, Map());
		Assert.Equal("KeyboardMouseHints WalkHints GuitarHints GuitarOnGround", Shown());
	}
}
