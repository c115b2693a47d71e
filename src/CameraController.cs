/*
 * Moves a camera rig after a target: the rig's transform eases toward the target and yaws,
 * cameraPivot pitches, and cameraTransform slides along its local z to keep clear of geometry.
 * CameraMovement runs these steps in order, so the collision cast uses this call's pivot position
 * and rotation.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraController : MonoBehaviour
{
	private Vector3 cameraFollowVelocity = Vector3.zero;
	
	public Transform targetTransform;
	public Transform cameraPivot;
	public Transform cameraTransform;
	public LayerMask collisionLayer;
	
	public float cameraFollowSpeed;
	
	public float cameraLookSpeed;
	public float cameraLookKeyboardSpeed;
	public float cameraLookGamepadSpeed;
	public float cameraPivotSpeed;
	public float cameraPivotKeyboardSpeed;
	public float cameraPivotGamepadSpeed;
	public float lookAngle;
	public float pivotAngle;
	public float minimumPivotAngle;
	public float maximumPivotAngle;
	
	public float collisionRadius;
	public float collisionOffset;
	public float minimumCollisionOffset;
	public float maximumCollisionOffset;
	private float defaultPosition;
	private Vector3 cameraPosition;
	
	private InputManager inputManager;
	
	private void Awake ()
	{
		inputManager = FindFirstObjectByType<InputManager>();
		// Resting camera depth. Its absolute value is the sphere-cast length, and it is the depth
		// returned to when nothing is hit.
		defaultPosition = cameraTransform.localPosition.z;
	}
	
	public void CameraMovement()
	{
		FollowTarget();
		CameraRotation();
		CameraCollision();
	}
	
	//Camera segue o Jogador
	private void FollowTarget()
	{
		// cameraFollowSpeed acts as SmoothDamp's smoothing time, so larger values follow more
		// slowly.
		Vector3 targetPosition = Vector3.SmoothDamp(transform.position, targetTransform.position, ref cameraFollowVelocity, cameraFollowSpeed);
		transform.position = targetPosition;
	}
	
	//Camera se move de baixo pra cima e vice-versa e em todas as direcoes
	private void CameraRotation()
	{
		lookAngle += (inputManager.lookInputX * cameraLookSpeed);
		pivotAngle -= (inputManager.lookInputY * cameraPivotSpeed);
		// Only pitch is clamped; lookAngle grows without bound.
		pivotAngle = Mathf.Clamp(pivotAngle, minimumPivotAngle, maximumPivotAngle);
		
		Vector3 rotation = Vector3.zero;
		rotation.y = lookAngle;
		Quaternion targetRotation = Quaternion.Euler(rotation);
		transform.rotation = targetRotation;
		
		rotation = Vector3.zero;
		rotation.x = pivotAngle;
		targetRotation = Quaternion.Euler(rotation);
		cameraPivot.localRotation = targetRotation;
	}
	
	//Evita que algo bloqueie a camera e evitar bugs relacionados
	private void CameraCollision()
	{
		float targetPosition = defaultPosition;
		RaycastHit hit;
		Vector3 direction = (cameraTransform.position - cameraPivot.position);
		direction.Normalize();
		
		if (Physics.SphereCast(cameraPivot.position, collisionRadius, direction, out hit , Mathf.Abs(targetPosition), collisionLayer))
		{
			float distance = Vector3.Distance(cameraPivot.position, hit.point);
			// Pulls the camera in front of the hit: a hit 3 units away with collisionOffset 0.2
			// gives a depth of -2.8.
			targetPosition =  -(distance - collisionOffset);
		}
		
		if (Mathf.Abs(targetPosition) < minimumCollisionOffset)
		{
			// A depth of -0.1 with minimumCollisionOffset 0.5 becomes -0.6.
			targetPosition = targetPosition - minimumCollisionOffset;
		}
		
		// Eases 20% of the way per call. cameraPosition only ever has z set, so the camera's local
		// x and y are held at zero.
		cameraPosition.z = Mathf.Lerp(cameraTransform.localPosition.z, targetPosition, 0.2f);
		cameraTransform.localPosition = cameraPosition;
	}
}
