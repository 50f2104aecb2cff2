/*
 * Controls a pooled pin cube that checks its own position each frame. While Normal, it turns
 * Displaced and reports to GameSceneScript once it moves too far sideways from its drop point or
 * falls to a fixed depth. Separately, staying above the scene's failHeight too long ends the game
 * and bursts the cube into debris. A Displaced cube waits briefly, then moves to a dead layer and
 * enables its own DebrisScript. Reset must run whenever the cube is taken from its pool, because
 * it sets the start point and the pool the cube is released to.
 */
using UnityEngine;

public class PinCubeScript : MonoBehaviour {
    public BoxCollider box { get; private set; }
    private enum EState
    {
        Normal,
        Displaced,
    }

    private const float deathHeight = -2.0f;
    private const float timeToDeath = 0.2f;
    /// <summary>
    /// Seconds a cube may stay above failHeight before the game ends.
    /// </summary>
    private const float maxTimeInDangerZone = 2.0f;


    EState state;
    private Vector3 debrisVelocity = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 debrisVariance = new Vector3(0.5f, 0.5f, 0.5f);

    Rigidbody rBody;
    ObjectPoolScript pool;
    float distForDisplaced;
    Vector3 startPosition;
    float timer;
    DebrisScript debris;
    float timeInDangerZone;


    void Awake()
    {
        rBody = GetComponent<Rigidbody>();
        box = GetComponent<BoxCollider>();
        // At a world X scale of 1, a horizontal move of more than 1.5 units counts as displaced.
        distForDisplaced = 1.5f * transform.lossyScale.x;
        debris = GetComponent<DebrisScript>();
    }

    void Start()
    {

    }

    void Update()
    {
        UpdateState();
    }

    void SetState(EState newState)
    {
        switch (newState)
        {
            case EState.Normal:
                gameObject.layer = LayerMask.NameToLayer("Pin Cube");
                timeInDangerZone = 0.0f;
                break;
            case EState.Displaced:
                timer = timeToDeath;
                break;
        }

        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Normal:
                Vector3 dist = transform.position - startPosition;
                dist.y = 0.0f;
                // Only horizontal distance counts because y was zeroed; reaching y -2 or below
                // counts on its own.
                if (dist.magnitude > distForDisplaced || transform.position.y <= deathHeight)
                {
                    SetState(EState.Displaced);
                    GameSceneScript.instance.PinCubeDisplaced();
                }

                // This check still runs on the frame the cube turns Displaced. Outside the Normal
                // game state, entering the danger zone ends the game at once instead of after the
                // time limit.
                bool dangerZone = transform.position.y > GameSceneScript.instance.failHeight;
                if ( dangerZone == true)
                {
                    timeInDangerZone += Time.deltaTime;
                    if (timeInDangerZone > maxTimeInDangerZone || GameSceneScript.instance.GetState() != GameSceneScript.EState.Normal)
                    {
                        GameSceneScript.instance.SetGameOver();
                        CreateExplosion();
                        pool.ReleaseObject(gameObject);
                    }
                }
                else
                {
                    // Dropping back below failHeight clears the accumulated time, so the limit
                    // applies to one continuous stay.
                    timeInDangerZone = 0.0f;
                }
                break;
            case EState.Displaced:
                // The timer only counts while it is positive, so the layer switch and debris
                // enable happen once per displacement.
                if ( timer > 0.0f )
                {
                    timer -= Time.deltaTime;
                    if ( timer <= 0.0f )
                    {
                        gameObject.layer = LayerMask.NameToLayer("Pin Cube Dead");
                        debris.enabled = true;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Spawns a 3 by 3 by 3 grid of 27 pieces. Each piece is offset along the cube's axes by -1/3,
    /// 0 or +1/3 of its local scale, pushed by a random impulse of up to 0.5 per axis, and given
    /// the cube's material. Any piece the pool cannot supply is skipped.
    /// </summary>
    void CreateExplosion()
    {
        Quaternion rot = Quaternion.identity;

        // Find the start position because the cube isn't centered
        Vector3 startPos = transform.position + transform.TransformDirection(new Vector3(-transform.localScale.x / 3.0f, - transform.localScale.y / 3.0f, - transform.localScale.z / 3.0f ));

        for (int y = 0; y < 3; ++y)
        {
            for ( int x = 0; x < 3; ++x )
            {
                for ( int z = 0; z < 3; ++z )
                {
                    GameObject debrisGo = GameSceneScript.instance.debrisPool.GetFreeObject(false);
                    if ( debrisGo != null )
                    {
                        DebrisScript newDebris = debrisGo.GetComponent<DebrisScript>();
                        newDebris.Reset();
                        newDebris.transform.position = startPos + transform.TransformDirection(new Vector3(x * (transform.localScale.x / 3.0f), y * (transform.localScale.y / 3.0f), z * (transform.localScale.z / 3.0f)));
                        newDebris.transform.rotation = transform.rotation;
                        Vector3 force = rot * (debrisVelocity + new Vector3(UnityEngine.Random.Range(-debrisVariance.x, debrisVariance.x), UnityEngine.Random.Range(-debrisVariance.y, debrisVariance.y), UnityEngine.Random.Range(-debrisVariance.z, debrisVariance.z)));
                        // The impulse is applied just beside the piece, on the side opposite to the push.
                        Vector3 forcePosition = newDebris.transform.position - force.normalized / 5.0f;


                        // The impulse point lies 0.2 units behind the piece against the force, so
                        // the push also adds torque.
                        newDebris.GetComponent<Rigidbody>().AddForceAtPosition(force, forcePosition, ForceMode.Impulse);
                        newDebris.GetComponentInChildren<Renderer>().sharedMaterial = GetComponentInChildren<Renderer>().sharedMaterial;

                        newDebris.SetPool(GameSceneScript.instance.debrisPool);
                    }
                }
            }
        }

    }

    /// <summary>
    /// SetState(Normal) restores the live layer and clears the danger time, and the start point is
    /// reset for displacement checks. Motion is zeroed, and the debris component stays disabled
    /// until the cube is displaced.
    /// </summary>
    public void Reset(ObjectPoolScript newPool, Vector3 position)
    {
        SetState(EState.Normal);
        pool = newPool;

        transform.position = position;
        startPosition = position;
        transform.rotation = Quaternion.identity;

        rBody.velocity = Vector3.zero;
        rBody.angularVelocity = Vector3.zero;

        debris.Reset();
        debris.SetPool(pool);
        debris.enabled = false;
    }
}
