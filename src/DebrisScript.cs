using UnityEngine;

/// <summary>
/// While enabled, shrinks its object away over lifeTime seconds and then returns it to its pool.
/// </summary>
public class DebrisScript : MonoBehaviour
{
    public float lifeTime = 1.0f;

    private float life;
    private Vector3 fullScale;
    private ObjectPoolScript pool;

    void Awake()
    {
        fullScale = transform.localScale;
        life = lifeTime;
    }

    void Update()
    {
        life -= Time.deltaTime;
        transform.localScale = fullScale * Mathf.Clamp01(life / lifeTime);
        if (life <= 0.0f)
        {
            pool.ReleaseObject(gameObject);
        }
    }

    /// <summary>
    /// Makes it ready for a new use: full size and full life.
    /// </summary>
    public void Reset()
    {
        life = lifeTime;
        transform.localScale = fullScale;
    }

    public void SetPool(ObjectPoolScript newPool)
    {
        pool = newPool;
    }
}
