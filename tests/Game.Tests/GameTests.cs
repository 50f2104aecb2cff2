/*
 * Drives the game end to end: Build lays out the scene with Program.BuildScene and runs one host
 * frame, and each test then plays it with Program.Wait, Program.Swipe and Host.Step before
 * asserting on the game's state. Tap, Play, Balls, Cubes, Block, Spots and OnScreen wrap the
 * common moves, and Play assumes the tutorial behaviour that the second test checks. Assertions
 * also read shared static records such as SceneManager.requested, AudioSource.played and
 * Time.timeScale, so each test starts from a fresh Build and relies only on what it sets up
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = GameSceneScript.EState;

// The scene and the singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene and plays it through the host side, as a player would.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The single host frame lets the scene's scripts run once, so GameSceneScript.instance is set
    /// before it is returned.
    /// </summary>
    static GameSceneScript Build()
    {
        Program.BuildScene();
        Host.Step(Program.frame);
        return GameSceneScript.instance;
    }

    /// <summary>
    /// A swipe of zero length and zero duration.
    /// </summary>
    static void Tap(Vector3 at) { Program.Swipe(at, at, 0f); }

    /// <summary>
    /// The tap dismisses the first tutorial, and 0.6 s covers the delay that follows it: the
    /// tutorial test still sees Start at 0.4 s and sees Normal at 0.55 s.
    /// </summary>
    static void Play(GameSceneScript game)
    {
        game.SetState(State.Start);
        Tap(new Vector3(360f, 640f, 0f));
        Program.Wait(0.6f);
    }

    /// <summary>
    /// Only active balls are gathered, from every ball pool, so a thrown ball drops out once its
    /// pool takes it back.
    /// </summary>
    static List<BallScript> Balls(GameSceneScript game)
    {
        return game.ballPools.SelectMany(pool => pool.GetAllActiveObjectsList()).Select(ball => ball.GetComponent<BallScript>()).ToList();
    }

    static List<GameObject> Cubes(GameSceneScript game) { return game.pinCubePool.GetAllActiveObjectsList(); }

    // A fixed box where the spot checks that its drop point is clear.
    static GameObject Block(PinSpotScript spot)
    {
        // With a scale of 0.5 the stub's box has half-size 0.25, centred 2 units above the spot.
        // It has no Rigidbody, so physics never moves it.
        GameObject block = new GameObject("Block");
        block.transform.position = spot.transform.position + new Vector3(0f, 2f, 0f);
        block.transform.localScale = Vector3.one * 0.5f;
        block.AddComponent<BoxCollider>();
        return block;
    }

    static PinSpotScript[] Spots() { return UnityEngine.Object.FindObjectsOfType<PinSpotScript>(); }

    static Vector3 OnScreen(BallScript ball) { return Camera.main.WorldToScreenPoint(ball.transform.position); }

    [Fact]
    public void TheSceneStartsWithABallRollingInToItsSpot()
    {
        GameSceneScript game = Build();
        BallScript ball = Balls(game).Single();
        Assert.Equal(BallScript.EState.Arriving, ball.state);
        Assert.Equal(-2f, ball.transform.position.x, 2);
        Program.Wait(0.1f);
        // The rotated up vector leans towards +x while the ball travels from x = -2 to 0.
        Assert.True((ball.transform.rotation * Vector3.up).x > 0f, "the ball rolls towards +x");
        Program.Wait(game.ballArriveSpeed);
        Assert.Equal(BallScript.EState.Waiting, ball.state);
        Assert.Equal(0f, ball.transform.position.x, 3);
        // No scene change is requested while ConfigCommonScript exists; the rebuild without it
        // below must ask for ConfigScene.
        Assert.Empty(SceneManager.requested);

        Program.BuildScene();
        UnityEngine.Object.Destroy(ConfigCommonScript.instance.gameObject);
        Host.Step(Program.frame);
        Assert.Equal(new[] { "ConfigScene" }, SceneManager.requested);
    }

    [Fact]
    public void PlayWaitsForTheFirstTutorialThenGoesNormal()
    {
        GameSceneScript game = Build();
        game.SetState(State.Start);
        Program.Wait(1f);
        Assert.True(GameControllerScript.instance.IsTutorialDisplayed());
        Assert.Equal(State.Start, game.GetState());

        // The tap lands far from the ball; it only needs to close the tutorial.
        Tap(new Vector3(100f, 100f, 0f));
        Assert.False(GameControllerScript.instance.IsTutorialDisplayed());
        Program.Wait(0.4f);
        Assert.Equal(State.Start, game.GetState());
        Program.Wait(0.15f);
        Assert.Equal(State.Normal, game.GetState());
        Assert.Equal(0, game.Score());

        // Once shown, the tutorial is not shown again on a later Start.
        game.SetState(State.Intro);
        game.SetState(State.Start);
        Assert.False(GameControllerScript.instance.IsTutorialDisplayed());
    }

    [Fact]
    public void CubesDropOnClearSpotsAtTheDifficultysInterval()
    {
        // Worked example: between t = 0 and mid = 0.3 the result falls from 1 to 0.5, so t = 0.15
        // gives 0.75; from 0.3 to 1 it falls from 0.5 to 0.1, so t = 0.65, halfway, gives 0.3.
        Assert.Equal(1f, MathfExt.Lerp3(1f, 0.5f, 0.1f, 0.3f, 0f), 4);
        Assert.Equal(0.75f, MathfExt.Lerp3(1f, 0.5f, 0.1f, 0.3f, 0.15f), 4);
        Assert.Equal(0.5f, MathfExt.Lerp3(1f, 0.5f, 0.1f, 0.3f, 0.3f), 4);
        Assert.Equal(0.3f, MathfExt.Lerp3(1f, 0.5f, 0.1f, 0.3f, 0.65f), 4);
        Assert.Equal(0.1f, MathfExt.Lerp3(1f, 0.5f, 0.1f, 0.3f, 1f), 4);

        GameSceneScript game = Build();
        // Easy 2 s, medium 1 s and hard 0.5 s between drops, with difficulty reaching 1 after 2 s
        // of play.
        game.timeBetweenDropsEasy = 2f;
        game.timeBetweenDropsMedium = 1f;
        game.timeBetweenDropsHard = 0.5f;
        game.timeBetweenEasyAndHard = 2f;
        // Every spot is blocked first, so no cube can drop until a spot is cleared.
        List<GameObject> blocks = Spots().Select(Block).ToList();
        Play(game);
        Program.Wait(0.9f);
        Assert.Empty(Cubes(game));

        // At one second of play the difficulty is at mediumT: the next drop comes a second later.
        PinSpotScript middle = Spots().Single(spot => spot.transform.position.x == 0f);
        // The drop is already due, so clearing the middle spot lets a cube appear on the very next
        // frame.
        UnityEngine.Object.Destroy(blocks.Single(block => block.transform.position.x == 0f));
        Host.Step(Program.frame);
        Assert.Single(Cubes(game));
        Program.Wait(0.9f);
        Assert.Single(Cubes(game));
        // 1.05 s after the first cube, past the 1 s interval, the second one drops.
        Program.Wait(0.15f);
        Assert.Equal(2, Cubes(game).Count);
        // The other spots stay blocked, so both cubes come down at the middle spot, x = 0.
        Assert.All(Cubes(game), cube => Assert.Equal(0f, cube.transform.position.x, 3));
        Program.Wait(1f);
        // About 3.5 s of play has passed, beyond timeBetweenEasyAndHard, so difficulty holds at 1;
        // cubes landing do not score.
        Assert.Equal(1f, game.Difficulty());
        Assert.Equal(0, game.Score());
    }

    [Fact]
    public void ASwipeInNormalThrowsTheBallThatWaits()
    {
        GameSceneScript game = Build();
        // 1.1 s is enough for the first ball to arrive and wait.
        Program.Wait(1.1f);
        BallScript ball = Balls(game).Single();
        Vector3 at = OnScreen(ball);
        // This swipe comes before play starts, and the tap after Play is not a swipe, so neither
        // throws.
        Program.Swipe(at, at + new Vector3(0f, 400f, 0f), 0.1f);
        Play(game);
        Tap(at);
        Assert.Equal(BallScript.EState.Waiting, ball.state);

        Vector3 swipe = new Vector3(200f, 400f, 0f);
        Program.Swipe(at, at + swipe, 0.1f);
        Assert.Equal(BallScript.EState.Thrown, ball.state);
        Assert.Contains("throw", AudioSource.played);
        Vector3 velocity = ball.GetComponent<Rigidbody>().velocity;
        // Speed is the swipe length as a fraction of the screen height per second. The upward
        // velocity is the speed beyond minSpeedForThrow, halved, and the flat velocity is twice
        // the speed.
        float speed = swipe.magnitude / Screen.height / 0.1f;
        Assert.Equal((speed - game.minSpeedForThrow) * 0.5f, velocity.y, 2);
        Assert.Equal(speed * 2f, new Vector3(velocity.x, 0f, velocity.z).magnitude, 2);
        // A swipe up and to the right maps to +z along the alley and +x across it.
        Assert.True(velocity.x > 0f && velocity.z > velocity.x, "the ball goes up the alley and to the right");

        Program.Wait(1.2f);
        // 1.2 s after the throw a second ball is waiting beside the thrown one.
        BallScript next = Balls(game).Single(b => b != ball);
        Assert.Equal(BallScript.EState.Waiting, next.state);
    }

    [Fact]
    public void KnockedCubesScoreTokensAndShrinkBackIntoTheirPools()
    {
        GameSceneScript game = Build();
        // A failHeight of 100 keeps stacked cubes from ending the game.
        game.failHeight = 100f;
        // Only the middle spot stays clear, so all cubes stack there.
        foreach (PinSpotScript spot in Spots().Where(spot => spot.transform.position.x != 0f))
        {
            Block(spot);
        }
        Play(game);
        Program.Wait(1.5f);
        // The long intervals stop further drops, so exactly three cubes are left to be hit.
        game.timeBetweenDropsEasy = game.timeBetweenDropsMedium = game.timeBetweenDropsHard = 1000f;
        Program.Wait(1.5f);
        Assert.Equal(3, Cubes(game).Count);

        BallScript ball = Balls(game).Single();
        Program.Swipe(OnScreen(ball), OnScreen(ball) + new Vector3(0f, 400f, 0f), 0.1f);
        Program.Wait(1.8f);
        Assert.True(game.Score() >= 1);
        Assert.Single(AudioSource.played, sound => sound.StartsWith("hitPins"));
        // A knocked cube shrinks below the prefab's scale before it leaves.
        Assert.Contains(Cubes(game), cube => cube.transform.localScale.x < game.pinCubePool.objectPrefab.transform.localScale.x);
        Program.Wait(1.3f);
        // Each scored cube has gone back to its pool: with score 2, one cube stays active.
        Assert.Equal(3 - game.Score(), Cubes(game).Count);
        Program.Wait(2.5f);
        Assert.DoesNotContain(ball, Balls(game));

        // Tokens follow score / 3 in integer division: score 3 gives 1 token, score 6 gives 2.
        while (game.Score() < 6)
        {
            game.PinCubeDisplaced();
            Assert.Equal(game.Score() / 3, GameControllerScript.instance.tokens);
        }
        // Outside play a displaced cube does not score, so the score stays at 6.
        game.SetState(State.Intro);
        game.PinCubeDisplaced();
        Assert.Equal(6, game.Score());
    }

    [Fact]
    public void ACubeKeptAboveTheFailHeightEndsTheGame()
    {
        GameSceneScript game = Build();
        Play(game);
        GameObject cube = game.pinCubePool.GetFreeObject(true);
        cube.GetComponent<PinCubeScript>().Reset(game.pinCubePool, new Vector3(0f, 5f, 9f));
        // A kinematic cube is not moved by the stub's physics, so it stays at y = 5 above the
        // default fail height.
        cube.GetComponent<Rigidbody>().isKinematic = true;
        // The cube must stay above the fail height for longer than 1.9 s and at most 2.1 s before
        // the game ends.
        Program.Wait(1.9f);
        Assert.Equal(State.Normal, game.GetState());
        Program.Wait(0.2f);

        Assert.Equal(State.End, game.GetState());
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Contains("gameOver", AudioSource.played);
        Assert.False(cube.activeSelf);
        List<GameObject> debris = game.debrisPool.GetAllActiveObjectsList();
        Assert.True(debris.Count >= 27);
        Assert.Contains(debris, piece => piece.GetComponent<Rigidbody>().velocity.magnitude > 0.1f);
        // The debris pieces fly apart, but none spins fast.
        Assert.All(debris, piece => Assert.True(piece.GetComponent<Rigidbody>().angularVelocity.magnitude < 1f));

        game.SetState(State.Intro);
        // Leaving End puts the time scale back to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AShopItemSwapsTheAlleyCubesAndBall()
    {
        GameSceneScript game = Build();
        game.ShopItemActive("shopitem3");
        Assert.Equal(GameSceneScript.EShopItem.Item3, game.currentItem);
        Assert.Same(game.alleyMaterials[2], game.alley.GetComponent<Renderer>().sharedMaterial);
        // Every pooled cube takes the item's material, active or not.
        Assert.All(game.pinCubePool.GetAllObjects(), cube => Assert.Same(game.pinMaterials[2], cube.GetComponent<Renderer>().sharedMaterial));
        Assert.Single(game.ballPools[2].GetAllActiveObjectsList());
        // Only one ball is active in total: the other pools' balls were put away.
        Assert.Single(Balls(game));

        // After Item3 is set, each id in the loop brings back Item1 and its alley material.
        foreach (string id in new[] { "", "shopitem9" })
        {
            game.ShopItemActive("shopitem3");
            game.ShopItemActive(id);
            Assert.Equal(GameSceneScript.EShopItem.Item1, game.currentItem);
            Assert.Same(game.alleyMaterials[0], game.alley.GetComponent<Renderer>().sharedMaterial);
        }
    }

    [Fact]
    public void TheCameraFollowsItsObjectsHeightAndEasesToItsSize()
    {
        GameSceneScript game = Build();
        CameraScript camera = game.gameCamera;
        Vector3 start = camera.transform.position;
        camera.objectToTrack.transform.position += new Vector3(0f, 1f, 0f);
        camera.desiredSize = 10f;
        camera.desiredOffsetToObject += new Vector3(0f, 0f, -1f);
        GameControllerScript.instance.SetTimeScale(0.1f);
        Program.Wait(1f);
        // Between 0.5 and 0.99 of the 1-unit rise after 1 s: the camera eases towards the height
        // but has not reached it.
        Assert.InRange(camera.transform.position.y - start.y, 0.5f, 0.99f);
        Assert.InRange(camera.size, 8f, 9.9f);
        Assert.NotEqual(camera.originalOffsetToObject, camera.offsetToObject);

        camera.Reset();
        Assert.Equal(camera.minOrthSizePortrait, camera.size);
        Assert.Equal(camera.originalOffsetToObject, camera.offsetToObject);
    }

    [Fact]
    public void AViewportCameraFitsBetweenItsCorners()
    {
        Build();
        GameObject view = new GameObject("View");
        Camera viewCamera = view.AddComponent<Camera>();
        UIViewport viewport = view.AddComponent<UIViewport>();
        GameObject topLeft = new GameObject("TopLeft"), bottomRight = new GameObject("BottomRight");
        // The screen appears to be 720 by 1280. Then x 72 is 0.1 of the width, y 640 is 0.5 of the
        // height, and y 1024 is 0.8, which leaves a rect 0.4 wide and 0.3 high.
        topLeft.transform.position = Camera.main.ScreenPointToRay(new Vector3(72f, 1024f, 0f)).origin;
        bottomRight.transform.position = Camera.main.ScreenPointToRay(new Vector3(360f, 640f, 0f)).origin;
        viewport.topLeft = topLeft.transform;
        viewport.bottomRight = bottomRight.transform;
        viewport.fullSize = 2f;
        Host.Step(Program.frame);
        Assert.Equal(0.1f, viewCamera.rect.x, 3);
        Assert.Equal(0.5f, viewCamera.rect.y, 3);
        Assert.Equal(0.4f, viewCamera.rect.width, 3);
        Assert.Equal(0.3f, viewCamera.rect.height, 3);
        // The expected size equals fullSize times the rect height: 2 × 0.3 = 0.6.
        Assert.Equal(0.6f, viewCamera.orthographicSize, 3);
        Assert.True(viewCamera.enabled);

        // With a corner inactive, the viewport camera is switched off.
        topLeft.SetActive(false);
        Host.Step(Program.frame);
        Assert.False(viewCamera.enabled);
    }

    [Fact]
    public void PoolsGrowOnlyWhenAskedTo()
    {
        GameSceneScript game = Build();
        ObjectPoolScript balls = game.ballPools[0];
        // The scene already shows one ball from this pool, so two are free, and a third request
        // without growth gives null.
        Assert.NotNull(balls.GetFreeObject(false));
        Assert.NotNull(balls.GetFreeObject(false));
        Assert.Null(balls.GetFreeObject(false));
        Assert.Equal(3, balls.GetAllObjects().Length);

        ObjectPoolScript cubes = game.pinCubePool;
        // Asking poolSize + 1 times with growth allowed forces the pool to add one cube.
        for (int i = 0; i <= cubes.poolSize; ++i)
        {
            Assert.NotNull(cubes.GetFreeObject(true));
        }
        Assert.Equal(cubes.poolSize + 1, cubes.GetAllActiveObjectsList().Count);
        // Releasing a cube makes it inactive, so the active count drops by one.
        cubes.ReleaseObject(cubes.GetAllObjects()[0]);
        Assert.Equal(cubes.poolSize, cubes.GetAllActiveObjectsList().Count);
    }
}
