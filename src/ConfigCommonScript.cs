using UnityEngine;

/// <summary>
/// The common config object that lives in "ConfigScene"; the game scene loads that scene when no
/// instance exists.
/// </summary>
public class ConfigCommonScript : MonoBehaviour
{
    public static ConfigCommonScript instance { get; private set; }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
}
