/*
 * Owns a PlayerController input-actions instance and routes its two maps. PlayerMovement buffers
 * move, look and run input. PlayerPlaying sends note, sustain and b presses to the SallyFace found
 * at Awake. Only one map is enabled at a time: OnEnable chooses it from currentActionMap, and
 * SwitchActionMap toggles it while swapping on-screen prompts and setting the player's state.
 * Buffered vectors reach the per-axis fields only when CallAllInputs runs, which Player does each
 * Update.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public enum ActionMap
{
	PlayerController,
	PlayingController
}

public class InputManager : MonoBehaviour
{
	/// <summary>
	/// Player also reads this every physics step to decide whether movement, rotation and state
	/// selection apply.
	/// </summary>
	public ActionMap currentActionMap;

	[HideInInspector] public float horizontalInput;
	[HideInInspector] public float verticalInput;
	[HideInInspector] public Vector2 movementInput;
	[HideInInspector] public Vector2 lookInput;
	[HideInInspector] public float lookInputX;
	[HideInInspector] public float lookInputY;
	[HideInInspector] public bool running;

	private PlayerController _playerController;
	public GameObject[] playerScreens;
	public GameObject[] playingScreens;

	private SallyFace sallyFace;

	private void Awake()
	{
		sallyFace = FindFirstObjectByType<SallyFace>();
	}

	private void OnEnable()
	{
		// Cria nova instancia do Player Controller
		_playerController = new PlayerController();

		// Player Controller movimento
		_playerController.PlayerMovement.Movement.performed += i => movementInput = i.ReadValue<Vector2>();
		// Values are only stored here; readers see them after CallAllInputs copies them.
		_playerController.PlayerMovement.Look.performed += i => lookInput = i.ReadValue<Vector2>();
		_playerController.PlayerMovement.Run.started += RunningPressed;
		_playerController.PlayerMovement.Run.canceled += RunningReleased;
		// GetGuitar only acts while the player is inside an item's trigger.
		_playerController.PlayerMovement.Interact.performed += i => sallyFace.GetGuitar();
		_playerController.PlayerMovement.SwitchBehaviour.started += i => SwitchActionMap();
		_playerController.PlayerMovement.Restart.started += i => RestartScene();

		// Card Controller
		_playerController.PlayerPlaying.sustain.started += SustainPressed;
		_playerController.PlayerPlaying.sustain.canceled += SustainReleased;
		
		// Sustain and b each refuse to turn on while the other is held, so these handlers never
		// set both.
		_playerController.PlayerPlaying.b.started += BPressed;
		_playerController.PlayerPlaying.b.canceled += BReleased;
		
		_playerController.PlayerPlaying.SwitchBehaviour.started += i => SwitchActionMap();
		_playerController.PlayerPlaying.Restart.started += i => RestartScene();
		// Each note name serves SallyFace both as an animation clip name and as a GuitarSound key.
		_playerController.PlayerPlaying.C5.started += i => sallyFace.PlayNote("PlayC5");
		_playerController.PlayerPlaying.D5.started += i => sallyFace.PlayNote("PlayD5");
		_playerController.PlayerPlaying.E5.started += i => sallyFace.PlayNote("PlayE5");
		_playerController.PlayerPlaying.F5.started += i => sallyFace.PlayNote("PlayF5");
		_playerController.PlayerPlaying.G5.started += i => sallyFace.PlayNote("PlayG5");
		_playerController.PlayerPlaying.A5.started += i => sallyFace.PlayNote("PlayA5");
		_playerController.PlayerPlaying.B5.started += i => sallyFace.PlayNote("PlayB5");

		// Enabling the whole set first and then disabling one map leaves only the map named by
		// currentActionMap active.
		_playerController.Enable();

		if (currentActionMap == ActionMap.PlayerController)
		{
			_playerController.PlayerMovement.Enable();
			_playerController.PlayerPlaying.Disable();
		}
		else
		{
			_playerController.PlayerMovement.Disable();
			_playerController.PlayerPlaying.Enable();
		}
	}

	private void OnDisable()
	{
		_playerController.PlayerMovement.Run.started -= RunningPressed;
		_playerController.PlayerMovement.Run.canceled -= RunningReleased;
		_playerController.PlayerMovement.SwitchBehaviour.started -= i => SwitchActionMap();
		_playerController.PlayerPlaying.SwitchBehaviour.started -= i => SwitchActionMap();
		_playerController.PlayerPlaying.sustain.started -= SustainPressed;
		_playerController.PlayerPlaying.sustain.canceled -= SustainReleased;
		_playerController.Disable();
	}

	public void CallAllInputs()
	{
		MovementInput();
	}

	private void MovementInput()
	{
		// Callback values set between frames take effect only when this copy runs.
		horizontalInput = movementInput.x;
		verticalInput = movementInput.y;

		lookInputX = lookInput.x;
		lookInputY = lookInput.y;
	}

	private void RunningPressed(InputAction.CallbackContext context)
	{
		running = true;
	}

	private void RunningReleased(InputAction.CallbackContext context)
	{
		running = false;
	}

	private void SustainPressed(InputAction.CallbackContext context)
	{
		if (!sallyFace.b)
		{
			sallyFace.SetSustain(true);
		}
	}

	private void SustainReleased(InputAction.CallbackContext context)
	{
		sallyFace.SetSustain(false);
	}
	
	private void BPressed(InputAction.CallbackContext context)
	{
		if (!sallyFace.sustain)
		{
			sallyFace.Setb(true);
		}
	}

	private void BReleased(InputAction.CallbackContext context)
	{
		sallyFace.Setb(false);
	}

	private void SwitchActionMap()
	{
		// Without the guitar the switch is ignored, so the playing map cannot be entered before
		// GetGuitar has run.
		if (sallyFace.hasGuitar == true)
		{
			if (currentActionMap == ActionMap.PlayerController)
			{
				currentActionMap = ActionMap.PlayingController;
				_playerController.PlayerMovement.Disable();
				_playerController.PlayerPlaying.Enable();
				sallyFace.state = PlayerState.IdleGuitar;
				// Both screen arrays need at least two entries. Here the playing prompts replace
				// the movement prompts.
				playingScreens[0].SetActive(true);
				playingScreens[1].SetActive(true);
				playerScreens[0].SetActive(false);
				playerScreens[1].SetActive(false);
			}
			else
			{
				currentActionMap = ActionMap.PlayerController;
				_playerController.PlayerMovement.Enable();
				_playerController.PlayerPlaying.Disable();
				// Idle lets CheckAnimations switch back to guitar[0] and cameras[0].
				sallyFace.state = PlayerState.Idle;
				playingScreens[0].SetActive(false);
				playingScreens[1].SetActive(false);
				playerScreens[0].SetActive(true);
				playerScreens[1].SetActive(true);
			}
		}
	}
	
	private void RestartScene()
	{
		// Reloads the scene by name. It must be included in the build's scene list.
		SceneManager.LoadScene("SallyFaceScene");
	}
}
