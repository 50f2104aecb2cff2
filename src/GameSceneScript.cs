/*
 * Runs one round of play as a singleton state machine. Update calls UpdateState, and SetState lets
 * ExitState undo the old state's effects before the new state's entry actions. In Normal it
 * advances play time, drops a pin cube from a random clear spot at intervals derived from
 * Difficulty(), and drops a new ball once every active ball is thrown. Pin cubes report back
 * through PinCubeDisplaced, which scores and awards tokens, and through SetGameOver, which sets a
 * flag that moves the game to End during a Normal update. ShopItemActive swaps the alley and pin
 * materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameSceneScript : MonoBehaviour {
    /// <summary>
    /// Each item's integer value indexes alleyMaterials and pinMaterials in ShopItemActive, so both
    /// arrays must reach the highest item used.
    /// </summary>
    public enum EShopItem {
        Item1,
        Item2,
        Item3,
        Item4,
        Item5,
        Item6,
        Item7,
        Item8
    }

    public enum EState {
        Invalid,
        Setup,
        IntroOnStart,
        Intro,
        Start,
        Normal,
        End
    }

    [Header("Gameplay")]
    public float timeBetweenDropsEasy = 1.0f;
    public float timeBetweenDropsMedium = 0.5f;
    /// <summary>
    /// Passed to MathfExt.Lerp3 together with the three drop intervals and Difficulty() whenever
    /// the next drop is scheduled.
    /// </summary>
    [Range(0, 1)]
    public float mediumT = 0.5f;
    public float timeBetweenDropsHard = 0.1f;

    /// <summary>
    /// PinCubeScript reads this directly: a cube above this height is in the danger zone.
    /// </summary>
    public float failHeight = 2.0f;
    public float ballArriveSpeed = 1.0f;
    public float minSpeedForThrow = 2.0f;

    [Header("Audio")]
    public AudioClip gameOverSound;
    public AudioClip throwSound;
    public AudioClip[] ballHitPinsSound;

    [Header("Shop")]
    public GameObject alley;
    public Material[] alleyMaterials;
    public Material[] pinMaterials;

    [Header("Pools")]
    public ObjectPoolScript pinCubePool;
    public ObjectPoolScript[] ballPools;
    public ObjectPoolScript debrisPool;

    public Sprite tutorialSprite;

    [Header("Common")]
    public float timeBetweenEasyAndHard = 60.0f;

    public int tokenEveryXScore = 3;

    private List<PinSpotScript> pinSpots = new List<PinSpotScript>();
    private BallSpotScript ballSpot;
    public CameraScript gameCamera;

    private EState state;

    float countdown;
    int score;
    float time;
    bool gameOver;
    /// <summary>
    /// Stays at or below zero while no spawn spot is clear, so a drop is retried every frame.
    /// </summary>
    float timeTillNextDrop;

    /// <summary>
    /// Limits the tutorial to the first entry into Start during this component's lifetime.
    /// </summary>
    bool firstPlay = true;

    /// <summary>
    /// The first instance becomes the singleton, and any later copy destroys its own GameObject
    /// before it can replace instance.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Spots are gathered before SetState(Setup) because Reset, called from there, drops a ball
    /// through ballSpot.
    /// </summary>
    void Start() {
        pinSpots.AddRange(FindObjectsOfType<PinSpotScript>());
        ballSpot = FindObjectOfType<BallSpotScript>();

        SetState(EState.Setup);
    }

    /// <summary>
    /// Returns Vector3.zero when the ray does not hit the plane.
    /// </summary>
    Vector3 GetPointOnPlaneFromRay( Plane plane, Ray ray ) {
        float distance;
        Vector3 point = Vector3.zero;
        if ( plane.Raycast( ray, out distance ) )
        {
            point = ray.GetPoint( distance );
        }
        return point;
    }

    void Update()
    {
        UpdateState();
    }

    /// <summary>
    /// State is assigned last, so ExitState and the entry code both still see the previous state;
    /// leaving End restores the time scale before any entry action runs.
    /// </summary>
    public void SetState(EState newState)
    {
        ExitState(newState);

        switch (newState)
        {
            case EState.Setup:
                // The config scene loads asynchronously, and Reset still runs on this frame.
                if ( ConfigCommonScript.instance == null )
                {
                    SceneManager.LoadSceneAsync("ConfigScene");
                }

                Reset();
                break;
            case EState.Intro:
            case EState.IntroOnStart:
                Reset();
                break;
            case EState.Start:
                // Score is cleared here rather than in Reset, so Setup and Intro keep the last
                // round's score.
                score = 0;
                countdown = 0.5f;

                if ( firstPlay && tutorialSprite != null )
                {
                    firstPlay = false;
                    GameControllerScript.instance.DisplayTutorial(tutorialSprite);
                }
                break;
            case EState.Normal:
                break;
            case EState.End:
                // Slows play to a tenth of normal speed; ExitState restores 1.0 when End is left.
                GameControllerScript.instance.SetTimeScale(0.1f);
                SFXControllerScript.instance.PlaySound(gameOverSound, 1.0f);
                break;
        }

        state = newState;
    }

    void UpdateState()
    {
        switch (state)
        {
            case EState.Setup:
                break;
            case EState.Intro:
            case EState.IntroOnStart:
                break;
            case EState.Start:
                // The countdown pauses while the tutorial is shown; after 0.5 s of it has elapsed,
                // play moves to Normal.
                if (!GameControllerScript.instance.IsTutorialDisplayed() )
                {
                    countdown -= Time.deltaTime;
                    if (countdown <= 0)
                    {
                        SetState(EState .Normal);
                    }
                }
                break;
            case EState.Normal:
                time += Time.deltaTime;
                HandleInput();
                CheckForDroppingCubes();
                CheckForDroppingBall();

                // A gameOver flag raised by a pin cube is turned into End here.
                if (gameOver == true)
                {
                    SetState(EState.End);
                }
                        break;
            case EState.End:
                break;
        }

        UpdateCamera();
    }

    void ExitState( EState nextState)
    {
        switch (state)
        {
            case EState.IntroOnStart:
                break;
            case EState.Normal:
                break;
            case EState.End:
                GameControllerScript.instance.SetTimeScale(1.0f);
                break;
        }
    }

    void CheckForDroppingCubes()
    {
        // When the countdown reaches zero and no spot is clear, it is not reset, so the next frame
        // tries again.
        timeTillNextDrop -= Time.deltaTime;
        if ( timeTillNextDrop <= 0.0f )
        {
            List<PinSpotScript> clearSpawns = new List<PinSpotScript>(pinSpots.Count);
            foreach (PinSpotScript pinSpot in pinSpots)
            {
                if (pinSpot.IsSpawnClear() == true)
                {
                    clearSpawns.Add(pinSpot);
                }
            }

            if (clearSpawns.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so every clear spot
                // can be picked and the index is always valid.
                clearSpawns[UnityEngine.Random.Range(0, clearSpawns.Count)].DropCube();
                // Difficulty
                timeTillNextDrop = MathfExt.Lerp3(timeBetweenDropsEasy, timeBetweenDropsMedium, timeBetweenDropsHard, mediumT, Difficulty());
            }
        }
    }

    /// <summary>
    /// Only cubes displaced during Normal count. The token test uses the score before it is
    /// incremented: with tokenEveryXScore 3 it passes at scores 2, 5 and 8, so the 3rd, 6th and 9th
    /// cubes each earn one token.
    /// </summary>
    public void PinCubeDisplaced()
    {
        if (state != EState.Normal )
        {
            return;
        }
        if ((score % tokenEveryXScore) == (tokenEveryXScore - 1))
        {
            instance.GenerateToken(Vector3.zero, "");
        }
        score += 1;
    }

    /// <summary>
    /// One ball that is not Thrown ends the whole check without a drop; when no ball is active, the
    /// loops do nothing and DropBall runs.
    /// </summary>
    void CheckForDroppingBall()
    {
        foreach (ObjectPoolScript ballPool in ballPools)
        {
            List<GameObject> balls = ballPool.GetAllActiveObjectsList();
            foreach (GameObject ballGo in balls)
            {
                BallScript ball = ballGo.GetComponent<BallScript>();
                if ( ball.state != BallScript.EState.Thrown )
                {
                    return;
                }
            }
        }

        ballSpot.DropBall();
    }

    public void GenerateToken(Vector3 position, string text)
    {
        GameControllerScript.instance.AwardTokens(1, text);
    }


    void HandleInput()
    {
    }

    void UpdateCamera()
    {
    }

    public EState GetState()
    {
        return state;
    }

    public static GameSceneScript instance { get; private set; }

    /// <summary>
    /// Zeroing the drop countdown lets a cube drop on the first Normal frame. Every ball and pin
    /// cube goes back to its pool before a fresh ball is placed.
    /// </summary>
    void Reset()
    {
        time = 0.0f;
        timeTillNextDrop = 0.0f;
        gameOver = false;
        gameCamera.Reset();

        foreach (ObjectPoolScript ballPool in ballPools)
        {
            ballPool.ReleaseAllObjects();
        }
        pinCubePool.ReleaseAllObjects();

        ballSpot.DropBall();
    }

    public void SetGameOver()
    {
        gameOver = true;
    }

    public int Score()
    {
        return score;
    }

    public float GetGameTime()
    {
        return time;
    }

    public EShopItem currentItem { get; private set; }

    /// <summary>
    /// Null, empty and unrecognised IDs all fall back to Item1. The alley and every object that
    /// GetAllObjects returns receive the item's material, and the balls are released before a new
    /// one is dropped.
    /// </summary>
    public void ShopItemActive(string itemID)
    {
        if ( string.IsNullOrEmpty(itemID) || itemID.CompareTo("shopitem1") == 0)
        {
            currentItem = EShopItem.Item1;
        }
        else if (itemID.CompareTo("shopitem2") == 0)
        {
            currentItem = EShopItem.Item2;
        }
        else if (itemID.CompareTo("shopitem3") == 0)
        {
            currentItem = EShopItem.Item3;
        }
        else if (itemID.CompareTo("shopitem4") == 0)
        {
            currentItem = EShopItem.Item4;
        }
        else if (itemID.CompareTo("shopitem5") == 0)
        {
            currentItem = EShopItem.Item5;
        }
        else if (itemID.CompareTo("shopitem6") == 0)
        {
            currentItem = EShopItem.Item6;
        }
        else if (itemID.CompareTo("shopitem7") == 0)
        {
            currentItem = EShopItem.Item7;
        }
        else if (itemID.CompareTo("shopitem8") == 0)
        {
            currentItem = EShopItem.Item8;
        }
        else
        {
            currentItem = EShopItem.Item1;
        }

        alley.GetComponent<Renderer>().sharedMaterial = alleyMaterials[(int)currentItem];
        GameObject[] pinCubes = pinCubePool.GetAllObjects();
        foreach (GameObject pinCube in pinCubes)
        {
            pinCube.GetComponentInChildren<Renderer>().sharedMaterial = pinMaterials[(int)currentItem];
        }
        foreach (ObjectPoolScript ballPool in ballPools)
        {
            ballPool.ReleaseAllObjects();
        }
        ballSpot.DropBall();
    }

    /// <summary>
    /// This is true only after End has been entered, not as soon as SetGameOver has raised the
    /// flag.
    /// </summary>
    public bool IsGameOver()
    {
        return state == EState.End;
    }

    public float Difficulty()
    {
        // For example, 45 s of a 60 s span gives 0.75, and 90 s is clamped to 1.
        return Mathf.Clamp(time / timeBetweenEasyAndHard, 0.0f, 1.0f);
    }
}
