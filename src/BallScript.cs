/*
 * Moves a pooled ball through three phases: Reset puts it 2 units along negative x from a
 * destination and starts Arriving, Update eases and rolls it onto the destination and switches to
 * Waiting, and a vector swipe while the game scene is in its Normal state throws it. SetState
 * always runs ExitState for the current state before entering the new one. Once thrown, the ball
 * enables its debris component after it drops to deathHeight or its life runs out.
 */
using UnityEngine;

public class BallScript : MonoBehaviour
{
	private const float ballSpeedMultiplier = 2f;
	private const float ballHeightMultiplier = 0.5f;
	private const float deathHeight = -0.5f;
	/// <summary>
	/// Seconds a thrown ball may fly before its debris is enabled.
	/// </summary>
	private const float maxLife = 4f;

	public enum EState
	{
		Arriving,
		Waiting,
		Thrown
	}

	public EState state { get; private set; }

	private Rigidbody rBody;
	private SphereCollider sphere;
	private ObjectPoolScript pool;

	private Vector3 startPos, destPos;
	private float arriveTimer;
	private DebrisScript debris;
	private float life;
	/// <summary>
	/// Lets the pin-hit sound play only once per ball; Reset clears it.
	/// </summary>
	private bool hasHitPins;

	void Awake()
	{
		rBody = GetComponent<Rigidbody>();
		sphere = GetComponent<SphereCollider>();
		debris = GetComponent<DebrisScript>();
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateState();
	}

	private void SetState(EState newState)
	{
		// ExitState reads state, which still holds the old value until the assignment at the end.
		ExitState();
		switch(newState)
		{
		case EState.Arriving:
			rBody.isKinematic = true;
			// arriveTimer counts down from ballArriveSpeed to zero, so that value is the arrival
			// time in seconds.
			arriveTimer = GameSceneScript.instance.ballArriveSpeed;
			break;
		case EState.Waiting:
			rBody.velocity = Vector3.zero;
			rBody.angularVelocity = Vector3.zero;
			break;
		case EState.Thrown:
			SFXControllerScript.instance.PlaySound(GameSceneScript.instance.throwSound, 1f);
			life = maxLife;
			break;
		default:
			break;
		}
		state = newState;
	}

	private void ExitState()
	{
		switch (state)
		{
		case EState.Arriving:
			rBody.isKinematic = false;
			break;
		default:
			break;
		}
	}

	void UpdateState ()
	{ 
		switch(state)
		{
		case EState.Arriving:
		{
			Vector3 before = transform.position;
			arriveTimer = Mathf.Clamp(arriveTimer - Time.deltaTime, 0f, GameSceneScript.instance.ballArriveSpeed);
			// Note the argument order: t = 1 gives startPos and t = 0 gives destPos. For a
			// duration of 1 and a timer of 0.5, SmoothStep gives 0.5, which is halfway.
			transform.position = Vector3.Lerp(destPos, startPos, Mathf.SmoothStep(0f, 1f, arriveTimer / GameSceneScript.instance.ballArriveSpeed));
			// The rotation comes from this frame's displacement and the world radius (radius times
			// x scale), so the ball looks as if it is rolling.
			Quaternion rotate = Vector3Ext.CalculateRotationForSphereFromMovement(transform.position - before, sphere.radius * transform.lossyScale.x);
			transform.rotation = rotate * transform.rotation;
			if (arriveTimer <= 0f)
			{
				// Snaps exactly onto the target.
				transform.position = destPos;
				SetState(EState.Waiting);
			}
		}
			break;
		case EState.Waiting:
			if (GameSceneScript.instance.GetState() == GameSceneScript.EState.Normal)
			{
				SwipeDetectionScript swipe = GameSceneScript.instance.GetComponent<SwipeDetectionScript>();
				if (swipe.lastSwipeDirection == SwipeDetectionScript.ESwipe.Vector)
				{
					SetState(EState.Thrown);
					CalculateVelocity(swipe);
				}
			}
			break;
		case EState.Thrown:
			life -= Time.deltaTime;
			if (transform.position.y <= deathHeight || life <= 0f)
			{
				// The state stays Thrown, so this line runs again on every later frame.
				debris.enabled = true;
			}
			break;
		default:
			break;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (hasHitPins) { return; }
		PinCubeScript pin = collision.gameObject.GetComponent<PinCubeScript>();
		if (!pin) { return; }

		// The integer Random.Range excludes its upper bound, so any index into the clip array is
		// valid.
		SFXControllerScript.instance.PlaySound(GameSceneScript.instance.ballHitPinsSound[Random.Range(0, GameSceneScript.instance.ballHitPinsSound.Length)], 0.3f);
		hasHitPins = true;
	}

	void CalculateVelocity(SwipeDetectionScript swipe)
	{
		Vector3 origin = transform.position;

		Vector3 offset = swipe.lastSwipeVector * swipe.lastSwipeSpeed;
		Vector3 toScreenPos = Camera.main.WorldToScreenPoint(origin) + offset;

		Vector3 toPos = MathsExtentionScript.ScreenPositionToPlane(toScreenPos, new Plane(Vector3.up, transform.position));
		// toPos lies on the horizontal plane through the ball, so the direction is flat. Its
		// length is the swipe speed times 2.
		Vector3 velocity = (toPos - origin).normalized * swipe.lastSwipeSpeed * ballSpeedMultiplier;
		float speedBeyondMinimum = Mathf.Max(swipe.lastSwipeSpeed - GameSceneScript.instance.minSpeedForThrow, 0f);
		// Lift comes only from speed above the minimum. Speed 10 with minimum 4 gives y = 3 and a
		// horizontal speed of 20.
		velocity.y = speedBeyondMinimum * ballHeightMultiplier;

		rBody.velocity = velocity;
	}

	private Vector3 GetScreenPositionOnPlane(Vector3 screenPos)
	{
		Plane p = new Plane(Vector3.up, transform.position);
		
		Ray r = Camera.main.ScreenPointToRay(screenPos);
		float cast;
		Vector3 pos = Vector3.zero;
		// A ray parallel to the plane or pointing away from it gives Vector3.zero.
		if (p.Raycast(r, out cast))
		{
			pos = r.GetPoint(cast);
		}
		return pos;
	}

	public void Reset(ObjectPoolScript newPool, Vector3 destPosIn)
	{
		hasHitPins = false;
		pool = newPool;
		life = maxLife;
		// The ball starts 2 units along negative x from its destination.
		startPos = destPosIn + new Vector3(-2f, 0f, 0f);
		transform.position = startPos;
		destPos = destPosIn;
		transform.rotation = Quaternion.identity;
		SetState(EState.Arriving);
		debris.Reset();
		debris.SetPool(pool);
		debris.enabled = false;
	}
}
