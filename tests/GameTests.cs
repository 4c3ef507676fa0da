using System.Linq;
using System.Reflection;
using DG.Tweening;
using Obi;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>Each test starts from a fresh Level_1 scene, set up and past its first launch.</summary>
    public GameTests()
    {
        UI.Data.instance = new UI.Data();
        GameConfig.instance = new GameConfig();
        // Left true, the level starts with the fade instead, which the first test switches back on
        // to check.
        GameManager.isFirstTime = false;
        Monetization.asked.Clear();
        SocialManager.instance.ratingRequests = 0;
        Input.touching = false;
        Play();
    }

    static void Play()
    {
        // LoadScene unloads at once and only records the name; Level.Run's first frame builds it,
        // and 0.1 s is about five frames.
        SceneManager.LoadScene("Level_" + UI.Data.instance.currentLevel);
        Level.Run(0.1f);
    }

    static void Win(bool skipped = false)
    {
        Play();
        GameManager.instance.Victory(skipped);
    }

    [Fact]
    public void FirstLaunchFadesInAndLoadsTheCurrentLevel()
    {
        // Build is called without LoadScene, so SceneManager.requested stays null until the game
        // asks for a scene.
        Host.Unload();
        GameManager.isFirstTime = true;
        UI.Data.instance.currentLevel = 3;
        Level.Build("Level_1");
        Host.Frame();
        Assert.True(UI.instance.cover.activeSelf);
        // Up to 100 frames, 2 s, for the 0.5 s fade to end and ask for the current level.
        for (int i = 0; i < 100 && SceneManager.requested == null; i++) Host.Frame();
        Assert.Equal("Level_3", SceneManager.requested);
    }

    [Fact]
    public void LevelSetupPaintsARandomSkinAndShowsTheSnapshot()
    {
        // Single throws unless exactly one skin owns the chosen skybox.
        GameConfig.MapData skin = GameConfig.instance.data.mapSkin.skins.Single(s => s.skyboxes.Contains(RenderSettings.skybox));
        Assert.Same(skin.maze, Maze.instance.GetComponent<MeshRenderer>().material);
        Assert.Contains(Object.FindObjectOfType<ObiParticleRenderer>().particleColor, skin.ballColors);
        Assert.Equal(Maze.instance.transform.position.z, Object.FindObjectOfType<ObiEmitter>().transform.position.z);
        MeshRenderer quad = Object.FindObjectOfType<MeshFilter>().GetComponent<MeshRenderer>();
        Texture snapshot = quad.material.GetTexture("_MainTex");
        Assert.True(quad.enabled);
        // The snapshot matches the 1080×1920 screen, not the camera's 256×256 target.
        Assert.Equal((Screen.width, Screen.height), (snapshot.width, snapshot.height));
        Assert.False(Maze.instance.GetComponent<MeshRenderer>().enabled);
        Assert.False(UI.instance.cover.activeSelf);
        Assert.False(FakeCamera.instance.gameObject.activeSelf);
    }

    [Fact]
    public void DragTurnsTheViewAndGravityFollows()
    {
        Transform view = Camera.main.transform;
        Input.mousePosition = new Vector3(500, 900, 0);
        Input.touching = true;
        Level.Run(0.1f);
        Assert.Equal(Quaternion.identity, view.rotation);
        Input.mousePosition.x += 30;
        Level.Frame();
        // A 30-pixel move in one frame gives 6 degrees of roll, checked to three decimal places.
        Assert.Equal(6f, view.rotation.eulerAngles.z, 3);
        Assert.Equal(view.up * -9.81f, Physics.gravity);
        Assert.Equal(Physics.gravity, Object.FindObjectOfType<ObiSolver>().parameters.gravity);
        Input.touching = false;
        // physicsStep: false runs Update without FixedUpdate: the touch is released, then pressed
        // again 100 pixels further on, and that jump must add no roll.
        Host.Frame(physicsStep: false);
        Input.touching = true;
        Input.mousePosition.x += 100;
        Host.Frame(physicsStep: false);
        Level.Frame();
        Assert.Equal(6f, view.rotation.eulerAngles.z, 3);
    }

    [Fact]
    public void WinOnlyOnceEveryParticleLeftThePlayBox()
    {
        ObiSolver solver = Object.FindObjectOfType<ObiSolver>();
        // Zero gravity and cleared velocities keep every particle where it is put.
        solver.parameters.gravity = Vector3.zero;
        solver.UpdateParameters();
        solver.velocities = new Vector3[solver.maxParticles];
        for (int i = 1; i < solver.maxParticles; i++) solver.positions[i] = new Vector3(i % 2 == 0 ? 1 : -1, 0, 0);
        solver.positions[0] = new Vector3(0, -9.9f, 0);
        Level.Run(1.1f);
        Assert.True(InputManager.instance.enabled);
        // At y = -9.9 the level is not won after 1.1 s; at -10 it is, which shows as InputManager
        // turning off.
        solver.positions[0] = new Vector3(0, -10, 0);
        Level.Run(1.1f);
        Assert.False(InputManager.instance.enabled);
    }

    [Fact]
    public void VictoryAdvancesAndShowsTheResultASecondLater()
    {
        GameManager.instance.Victory();
        Assert.Equal((2, 1), (UI.Data.instance.currentLevel, UI.Data.instance.winCount));
        Assert.False(InputManager.instance.enabled);
        Assert.False(UI.instance.rewardBtn.activeSelf);
        Assert.True(GameManager.instance.GetComponentInChildren<ParticleSystem>().isPlaying);
        // The result panel appears between 0.9 s and 1.1 s after Victory.
        Level.Run(0.9f);
        Assert.False(UI.instance.resultPanel.activeSelf);
        Level.Run(0.2f);
        Assert.True(UI.instance.resultPanel.activeSelf);
    }

    [Fact]
    public void SkipAdvancesTheLevelWithNoWinAndNoAd()
    {
        UI.Data.instance.currentLevel = 10;
        for (int i = 0; i < 3; i++) Win(skipped: true);
        Assert.Equal((13, 0), (UI.Data.instance.currentLevel, UI.Data.instance.winCount));
        Assert.Empty(Monetization.asked);
    }

    [Fact]
    public void AnAdComesOnceAdsFrequencyWinsAreCountedFromRateLevel()
    {
        int Ads(int level, int wins, bool removedAds = false)
        {
            // adsCount is a private static of GameManager that lasts between tests, so each call
            // resets it by reflection.
            typeof(GameManager).GetField("adsCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            Monetization.asked.Clear();
            UI.Data.instance.currentLevel = level;
            UI.Data.instance.removedAds = removedAds;
            for (int i = 0; i < wins; i++) Win();
            return Monetization.asked.Count;
        }
        Assert.Equal(0, Ads(1, 3));
        Assert.Equal(0, Ads(4, 2));
        // From level 4, three wins fall on levels 4, 5 and 6; only the last two are at rateLevel 5
        // or above, which with adsFrequency 2 makes one ad, while two wins from level 4 make none.
        Assert.Equal(1, Ads(4, 3));
        Assert.Equal(1, Ads(29, 2));
        Assert.Equal(0, Ads(10, 3, removedAds: true));
    }

    [Fact]
    public void RatingIsAskedAtLevelStartOnceWinCountReachesRateLevel()
    {
        UI.Data.instance.winCount = 4;
        Play();
        Assert.Equal((0, 4), (SocialManager.instance.ratingRequests, UI.Data.instance.winCount));
        UI.Data.instance.winCount = 5;
        Play();
        // winCount 4 asks for nothing; at 5 one rating request is made and winCount is left at 2.
        Assert.Equal((1, 2), (SocialManager.instance.ratingRequests, UI.Data.instance.winCount));
    }

    [Fact]
    public void PastTheLastLevelAnotherLevelFrom30IsReplayed()
    {
        GameConfig.instance.data.maxLevel = 32;
        UI.Data.instance.currentLevel = 30;
        foreach (int next in new[] { 31, 30, 31 })
        {
            Win();
            GameManager.instance.NextLevel();
            Assert.Equal("Level_" + next, SceneManager.requested);
        }
    }

    [Fact]
    public void PlayerReachedDropsWithEachWinButNotUnder001()
    {
        Win();
        Assert.InRange(UI.Data.instance.playerReached, 0.01f, 99.99f);
        UI.Data.instance.playerReached = 0.01f;
        Win();
        Assert.Equal(0.01f, UI.Data.instance.playerReached);
    }

    [Fact]
    public void DOSpiralMovesTheTargetAlongASpiral()
    {
        Transform target = new GameObject().transform;
        Vector3 start = target.localPosition = new Vector3(1, 2, 3);
        target.DOSpiral(1, Vector3.zero, speed: 0);
        Level.Run(0.3f);
        float distance = (target.localPosition - start).magnitude;
        Level.Run(0.3f);
        // z stays at 3, and the distance after 0.3 s is at least 0.25 and at least 0.25 below the
        // distance after 0.6 s.
        Assert.Equal(3, target.localPosition.z, 4);
        Assert.InRange(distance, 0.25f, (target.localPosition - start).magnitude - 0.25f);
        Rigidbody body = new GameObject().AddComponent<Rigidbody>();
        body.DOSpiral(1, Vector3.up, depth: 2);
        Level.Run(1);
        // With depth 2 along up over one second, y ends at 2.
        Assert.Equal(2, body.position.y, 4);
    }
}
