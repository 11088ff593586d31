/*
 * Makes the camera follow the target along x only, with damped spring motion, and carries the
 * background with it. Start records the starting positions. FixedUpdate builds up velocity toward
 * a clamped ideal position. LateUpdate moves the camera by that velocity and places the background
 * at its starting offset from the camera.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

	public GameObject controlledCamera;
	public GameObject target;
	public GameObject backgroundRoot;

	private Vector3 initialPosition;
	private Vector3 initialTargetPosition;
	private Vector3 initialBackgroundRootPosition;
	private Vector3 velocity = new Vector3();
	
	private Vector3 copyPosition(Transform tm) {
		Vector3 v = tm.position;
		return new Vector3(v.x, v.y, v.z);
	}

	void Start ()
	{
		this.initialPosition = this.copyPosition(controlledCamera.transform);
		this.initialTargetPosition = this.copyPosition(this.target.transform);
		this.initialBackgroundRootPosition = this.copyPosition(this.backgroundRoot.transform);
	}

	void FixedUpdate ()
	{
		// The ideal position is the target plus the camera's starting offset from it. Only x
		// follows, clamped to [-30, 35], so a target at x = 50 still gives an ideal x of 35; y and
		// z stay at their start values.
		Vector3 idealPosition = this.target.transform.position + (this.initialPosition - this.initialTargetPosition);
		float idealX = Mathf.Clamp( idealPosition.x, -30.0f, 35.0f );
		Vector3 idealPositionClamped = new Vector3(idealX, this.initialPosition.y, this.initialPosition.z);

		// Decay depends on elapsed time, not step count: velocity keeps 15% per second, so with a
		// 0.02 s fixed step each step multiplies it by about 0.963.
		this.velocity *= Mathf.Pow(0.15f, Time.fixedDeltaTime);
		// Spring term: acceleration is 1.2 per second per unit of distance to the ideal position,
		// so the camera eases in rather than snapping.
		this.velocity += (idealPositionClamped - this.controlledCamera.transform.position)*Time.fixedDeltaTime*1.2f;
	}

	void LateUpdate ()
	{
		Vector3 cpos = this.controlledCamera.transform.position + this.velocity*Time.deltaTime;
		this.controlledCamera.transform.position = cpos;
		// The background keeps the offset from the camera that it had at Start, so it moves
		// rigidly with the camera.
		this.backgroundRoot.transform.position = cpos + (this.initialBackgroundRootPosition - this.initialPosition);
	}
}
