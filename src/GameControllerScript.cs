using UnityEngine;

/// <summary>
/// Game-wide state that outlives a round: the tutorial overlay, the time scale and the player's
/// tokens.
/// </summary>
public class GameControllerScript : MonoBehaviour
{
    public static GameControllerScript instance { get; private set; }

    public int tokens { get; private set; }

    private Sprite tutorial;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Update()
    {
        // A tap anywhere dismisses the tutorial.
        if (tutorial != null && Input.GetMouseButtonDown(0))
        {
            tutorial = null;
        }
    }

    public void DisplayTutorial(Sprite sprite)
    {
        tutorial = sprite;
    }

    public bool IsTutorialDisplayed()
    {
        return tutorial != null;
    }

    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }

    public void AwardTokens(int count, string text)
    {
        tokens += count;
    }
}
