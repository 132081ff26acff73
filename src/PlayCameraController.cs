/*
 * Moves the attached camera after the object set by SetCharacter on X and Z, easing with
 * SmoothDamp and keeping its height, with the target clamped to a rectangle. While shake mode is
 * on it replaces following for shakeTime seconds, jittering around originalPos, then snaps back.
 */
using UnityEngine;

public class PlayCameraController : MonoBehaviourSingleton<PlayCameraController> {

	/// <summary>
	/// x and y are the minimum and maximum X, z and w the minimum and maximum Z for the camera
	/// target.
	/// </summary>
	[SerializeField]	Vector4	boundary;
	[SerializeField]	float	DistanceZ;
	[SerializeField]	float	SmoothTime;

	GameObject Player;
	private float zVelocity = 0.0f;
	private float xVelocity = 0.0f;
	public float shakeTime = 0.05f;
	public float shakeAmount = 0.3f;

	bool	shakeMode = false;
	float	updateTime = 0;
	Vector3	originalPos;
	Vector3	initPos;

	Camera	camera;

	public override void Awake()
	{
		base.Awake();
		// Remembered so ResetPosition can return here.
		initPos = this.transform.position;
		camera = GetComponent<Camera> ();
	}

	// Use this for initialization
	void Start () {
		
	}

	public Camera	GetCamera	{ get { return camera; } }


	public void SetCharacter( GameObject character )
	{
		this.Player = character;
	}

	public void	ResetPosition()
	{
		this.transform.position = initPos;
	}
	
	// Update is called once per frame

	void Update () {
		if (shakeMode) {
			updateTime += Time.deltaTime;

			if (updateTime > shakeTime) {
				shakeMode = false;
				this.transform.position = originalPos;
			} else {
				this.transform.position = originalPos + Random.insideUnitSphere * shakeAmount;
			}
		} else {
	
			if (Player != null) {
				float targetX = Player.transform.position.x;
				// DistanceZ offsets the camera along Z from the followed object before clamping.
				float targetZ = Player.transform.position.z + DistanceZ;
				float targetY = this.transform.position.y;

				if (targetX < boundary.x) { targetX = boundary.x; }
				if (targetX > boundary.y) {	targetX = boundary.y; }
				if (targetZ < boundary.z) { targetZ = boundary.z; }
				if (targetZ > boundary.w) { targetZ = boundary.w; }

				// The velocity fields carry SmoothDamp's state between frames, so they must
				// persist; SmoothTime sets roughly how long catching up takes.
				float posX = Mathf.SmoothDamp (this.transform.position.x, targetX, ref this.xVelocity, SmoothTime);
				float posZ = Mathf.SmoothDamp (this.transform.position.z, targetZ, ref this.zVelocity, SmoothTime);

				this.transform.position = new Vector3 (posX, targetY, posZ);
			}
		}
	}

	public void	Shake()
	{
	}
}
