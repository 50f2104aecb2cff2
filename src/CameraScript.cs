/*
 * Keeps one camera instance that follows only the vertical position of a tracked object at an
 * offset. In LateUpdate it eases the position, offset and orthographic size toward their desired
 * values using unscaled time, so it still moves when the time scale is zero. Start records the
 * first offset so Reset can restore it.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	public GameObject objectToTrack;

	public Vector3 rotationSpeed;
	public float cameraLerp = 1f;
	public float minOrthSizePortrait = 9f;
	public Vector2 minOrthProportionsPortrait = new Vector2(1f, 1f);

	private Camera myCamera;

	public static CameraScript instance { get; private set; }

	public Vector3 desiredOffsetToObject { get; set; }
	public Vector3 offsetToObject { get; set; }
	public Vector3 originalOffsetToObject { get; private set; }
	public float desiredSize { get; set; }
	public float size
	{ 
		get
		{
			return myCamera.orthographicSize;
		}

		set
		{
			// Sets both values, so the size jumps with no easing.
			desiredSize = myCamera.orthographicSize = value;
		}
	}

	private void Awake()
	{
		if (instance != null)
		{
			// The early return keeps a duplicate from replacing the instance.
			GameObject.Destroy(gameObject);
			return;
		}
		instance = this;
		myCamera = GetComponent<Camera>();
		desiredSize = myCamera.orthographicSize;
	}

	// Use this for initialization
	void Start ()
	{
		if (objectToTrack)
		{
			offsetToObject = transform.position - objectToTrack.transform.position;
		}
		originalOffsetToObject = offsetToObject;
		desiredOffsetToObject = offsetToObject;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void Reset()
	{
		desiredSize = myCamera.orthographicSize = minOrthSizePortrait;
		offsetToObject = desiredOffsetToObject = originalOffsetToObject;
		rotationSpeed = Vector3.zero;
	}

	void LateUpdate()
	{
		if (objectToTrack)
		{
			Vector3 objectPosition = objectToTrack.transform.position;
			// Only height is tracked: x and z are zeroed, so horizontally the camera drifts back
			// toward the offset alone.
			objectPosition.x = 0;
			objectPosition.z = 0;
			Vector3 previousposition = transform.position - offsetToObject;

			// With cameraLerp 1 at 60 fps, each frame closes about 1.7% of the gap. Lerp clamps t
			// at 1.
			previousposition = Vector3.Lerp(previousposition, objectPosition, cameraLerp * Time.unscaledDeltaTime);

			transform.position = previousposition + offsetToObject;

			offsetToObject = Vector3.Lerp(offsetToObject, desiredOffsetToObject, cameraLerp * Time.unscaledDeltaTime);
		}

		myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, desiredSize, cameraLerp * Time.unscaledDeltaTime);
	}
}
