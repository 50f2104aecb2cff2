using UnityEngine;

public class BallSpotScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public BallScript DropBall()
	{
		ObjectPoolScript pool = GameSceneScript.instance.ballPools[(int)GameSceneScript.instance.currentItem];
		GameObject go = pool.GetFreeObject(false);
		// Returns null when the pool for the current item has no free object.
		if (!go) { return null; }
		BallScript ball = go.GetComponent<BallScript>();
		ball.Reset(pool, transform.position);
		return ball;
	}
}
