// The host's part, which Unity plays in the game: builds SallyFaceScene in code, runs the frames,
// plays the clips' animation events and feeds the commands typed on standard input to the devices.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Game.Start();
for (string line; (line = Console.ReadLine()) != null;)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	InputControl control = words.Length > 1 ? InputSystem.FindControl(words[1]) : null;
	if (words[0] == "wait" && words.Length == 2 && int.TryParse(words[1], out int frames))
	{
		Game.Run(frames);
		Console.WriteLine(Game.Report());
	}
	else if (words[0] is not ("press" or "release" or "set")) Console.WriteLine($"unknown command: {line}");
	else if (control == null) Console.WriteLine($"unknown control: {line}");
	else if (words[0] == "press" && words.Length == 2) control.Set(1);
	else if (words[0] == "release" && words.Length == 2) control.Set(0);
	else if (words.Length == 4 && float.TryParse(words[2], out float x) && float.TryParse(words[3], out float y)) control.Set(x, y);
	else Console.WriteLine($"usage: press PATH, release PATH, set PATH X Y, wait N");
}

static class Game
{
	internal static SallyFace Sally;
	internal static CameraController CameraRig;
	internal static GameManager Manager;
	internal static GameObject[] Shown;

	// Adds the devices and loads the scene; every restart builds it again.
	internal static void Start()
	{
		InputSystem.AddDevice<Keyboard>();
		InputSystem.AddDevice<Mouse>();
		InputSystem.AddDevice<Gamepad>();
		SceneManager.sceneLoaded -= Build;
		SceneManager.sceneLoaded += Build;
		SceneManager.LoadScene("SallyFaceScene");
		Run(1);
	}

	// Runs the frames and the animation events that the clips carry: a footstep at each step of
	// Walk and Run, and the end of a note's clip.
	internal static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
			Animation animation = Sally.GetComponent<Animation>();
			int played = Time.frameCount - animation.startFrame;
			if (animation.playing is "Walk" or "Run" && played % (animation.playing == "Run" ? 12 : 20) == 0) Sally.Footstep();
			if (animation.playing?.StartsWith("Play") == true && played == 25) Sally.WaitAnimationEvent();
		}
	}

	internal static string Report()
	{
		Vector3 position = Sally.transform.position, facing = Sally.transform.forward;
		AudioSource guitar = Sally.guitarAudio, steps = Sally.sallyFaceAudio;
		return $"frame {Time.frameCount}: {Sally.state} at ({position.x:0.00}, {position.z:0.00}) facing {MathF.Atan2(facing.x, facing.z) * 180 / MathF.PI:0}" +
			$", animation {Sally.GetComponent<Animation>().playing}, guitar {(guitar.isPlaying ? guitar.clip.name : "-")}" +
			$", step {steps.clip?.name} at pitch {steps.pitch:0.00}" +
			$", camera yaw {CameraRig.lookAngle:0} pitch {CameraRig.pivotAngle:0} distance {-CameraRig.cameraTransform.localPosition.z:0.00}" +
			$", {Manager.currentInputDevice}, showing {string.Join(" ", Shown.Where(o => o.activeSelf).Select(o => o.name))}";
	}

	// What the scene file would hold in the editor, with blank placeholders for art.
	static void Build(string scene)
	{
		var character = new GameObject("SallyFace");
		Sally = character.AddComponent<SallyFace>();
		InputManager input = character.AddComponent<InputManager>();
		character.AddComponent<Rigidbody>();
		character.AddComponent<Animation>();
		character.AddComponent<SphereCollider>();
		Sally.movementSpeed = 2;
		Sally.runningSpeed = 5;
		Sally.rotationSpeed = 10;
		Sally.playingTime = 0.5f;
		Sally.guitar = new[] { Hidden("GuitarOnBack"), Hidden("GuitarInHands") };
		Sally.guitar[1].AddComponent<Animation>();
		Sally.particle = Hidden("Particle");
		Sally.sallyFaceAudio = character.AddComponent<AudioSource>();
		Sally.guitarAudio = character.AddComponent<AudioSource>();
		Sally.sallyFaceAudioClip = Clips("Step1 Step2 Step3");
		Sally.guitarAudioClip = Clips("C5 C#5 D5 D#5 E5 F5 F#5 G5 G#5 A5 A#5 B5");

		CameraRig = new GameObject("CameraRig").AddComponent<CameraController>();
		CameraRig.cameraPivot = new GameObject("CameraPivot").transform;
		CameraRig.cameraPivot.parent = CameraRig.transform;
		CameraRig.cameraTransform = new GameObject("MainCamera").transform;
		CameraRig.cameraTransform.parent = CameraRig.cameraPivot;
		CameraRig.cameraTransform.localPosition = new Vector3(0, 0, -3);
		Sally.cameras = new[] { CameraRig.cameraTransform.gameObject.AddComponent<Camera>(), Hidden("PlayingCamera").AddComponent<Camera>() };
		CameraRig.targetTransform = character.transform;
		CameraRig.collisionLayer = 1 << 8;
		CameraRig.cameraFollowSpeed = 0.1f;
		CameraRig.cameraLookSpeed = CameraRig.cameraLookKeyboardSpeed = 0.5f;
		CameraRig.cameraPivotSpeed = CameraRig.cameraPivotKeyboardSpeed = 0.5f;
		CameraRig.cameraLookGamepadSpeed = CameraRig.cameraPivotGamepadSpeed = 2;
		CameraRig.minimumPivotAngle = -35;
		CameraRig.maximumPivotAngle = 35;
		CameraRig.collisionRadius = 0.2f;
		CameraRig.collisionOffset = 0.2f;
		CameraRig.minimumCollisionOffset = 0.2f;
		CameraRig.maximumCollisionOffset = 3;

		var obstacle = new GameObject("Obstacle") { layer = 8 };
		obstacle.transform.position = new Vector3(0, 0, -2.5f);
		obstacle.AddComponent<SphereCollider>();

		var lyingGuitar = new GameObject("GuitarOnGround");
		lyingGuitar.transform.position = new Vector3(0, 0, 4);
		Item item = lyingGuitar.AddComponent<Item>();
		item.interactText = Hidden("InteractText");
		SphereCollider trigger = lyingGuitar.AddComponent<SphereCollider>();
		trigger.isTrigger = true;
		trigger.radius = 1;
		Sally.gotGuitar = new UnityEvent();
		Sally.gotGuitar.AddListener(() =>
		{
			lyingGuitar.SetActive(false);
			item.interactText.SetActive(false);
		});

		Manager = new GameObject("GameManager").AddComponent<GameManager>();
		Manager.cameraController = CameraRig;
		Manager.devicesScreen = new[] { new GameObject("KeyboardMouseHints"), Hidden("GamepadHints") };
		input.playerScreens = new[] { new GameObject("WalkHints"), new GameObject("GuitarHints") };
		input.playingScreens = new[] { Hidden("NoteHints"), Hidden("SemitoneHints") };
		Shown = Manager.devicesScreen.Concat(input.playerScreens).Concat(input.playingScreens)
			.Append(item.interactText).Append(lyingGuitar).Concat(Sally.guitar).ToArray();
	}

	static GameObject Hidden(string name)
	{
		var hidden = new GameObject(name);
		hidden.SetActive(false);
		return hidden;
	}

	static AudioClip[] Clips(string names) => names.Split(' ').Select(name => new AudioClip { name = name }).ToArray();
}
