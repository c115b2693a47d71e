/*
 * Drives a Rigidbody character from InputManager values across Unity's loops. Update refreshes
 * input and the run flag. FixedUpdate moves, turns and picks a PlayerState. LateUpdate moves the
 * camera after the character. Movement, rotation and state selection apply only while the movement
 * map is active. The animations delegate is called every physics step and must be assigned, as
 * SallyFace does.
 */
using UnityEngine;

public enum PlayerState
{
	Idle,
	Walk,
	Run,
	IdleGuitar,
	Playing
}

public class Player : MonoBehaviour
{
	[Header("Attributes")]
	public PlayerState state;
	public float movementSpeed;
	public float runningSpeed;
	public float rotationSpeed;
	[HideInInspector] public bool onItemRadius;
	
	private Vector3 _moveDirection;
	private bool _isRunning;
	private InputManager _inputManager;
	private CameraController _cameraController;
	private Rigidbody _rigidbody;
	private Transform _camera;
	
	public delegate void checkAnimation();
	public checkAnimation animations;
	
	private void Awake()
	{
		// InputManager must sit on this same GameObject.
		_inputManager = GetComponent<InputManager>();
		_cameraController = FindFirstObjectByType<CameraController>();
		_rigidbody = GetComponent<Rigidbody>();
		_camera = Camera.main.transform;
	}
	
	private void Update()
	{
		_inputManager.CallAllInputs();
		CheckRunning();
	}
	
	private void FixedUpdate()
	{
		Movement();
		Rotation();
		CheckStates();
	}
	
	private void LateUpdate()
	{
		_cameraController.CameraMovement();
	}
	
	private void Movement()
	{
		if (_inputManager.currentActionMap == ActionMap.PlayerController)
		{
			_moveDirection = _camera.forward * _inputManager.verticalInput;
			_moveDirection += _camera.right * _inputManager.horizontalInput;
			_moveDirection.Normalize();
			// The vector is normalized before y is removed, so its ground length is below 1
			// whenever the camera is pitched.
			_moveDirection.y = 0;

			if (_isRunning)
			{
				_moveDirection *= runningSpeed;
			}
			else
			{
				_moveDirection *= movementSpeed;
			}

			// Velocity is overwritten each physics step, with y at zero.
			_rigidbody.linearVelocity = _moveDirection;
		}
	}

	private void Rotation()
	{
		if (_inputManager.currentActionMap == ActionMap.PlayerController)
		{
			Vector3 targetDirection = _camera.forward * _inputManager.verticalInput;
			targetDirection += _camera.right * _inputManager.horizontalInput;
			targetDirection.Normalize();
			targetDirection.y = 0;

			// With no input the character keeps its facing, which also keeps LookRotation off a
			// zero vector.
			if (targetDirection == Vector3.zero)
			{
				targetDirection = transform.forward;
			}

			Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
			// Inside FixedUpdate, Time.deltaTime returns the fixed step. For example,
			// rotationSpeed 10 with a 0.02 step covers 20% of the remaining angle per step.
			Quaternion playerRotation = Quaternion.Slerp(
				transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
			transform.rotation = playerRotation;
		}
	}

	public void CheckRunning()
	{
		_isRunning = _inputManager.running;
	}
	
	public void CheckStates()
	{
		if (_inputManager.currentActionMap == ActionMap.PlayerController)
		{
			if (_inputManager.movementInput != Vector2.zero)
			{
				if (_isRunning)
				{
					state = PlayerState.Run;
				}
				else
				{
					state = PlayerState.Walk;
				}
			}
			else
			{
				state = PlayerState.Idle;
			}
		}
		animations();
	}
}
