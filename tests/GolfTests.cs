/*
 * Plays the golf game through text commands given to Game.Run (clicks, presses, drags in screen
 * pixels, key presses and waits) and checks the UI, ball, terrain, missions and saved preferences
 * that result. Parallel runs are switched off for the assembly because PlayerPrefs.path, Input,
 * Console.Out and singletons such as GameController.instance are static and shared by every test.
 * The helpers build on each other: Play opens the game and starts a round, ShootInto and Drag turn
 * a wanted shot into a screen drag, Miss and GameOver spend shots, and Open loads a scene after
 * editing one of its root objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, played through the start's own scenes with the typed commands and
/// PlayerPrefs in a fresh file; then the rules that play rests on.
/// </summary>
public class GolfTests
{
    public GolfTests()
    {
        // xUnit builds a new instance for each test, so every test gets a preferences file of its
        // own under a new name. PlayerPrefs reloads whenever path changes, so nothing saved by an
        // earlier test is seen, and the file only appears once a value is set.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines) Game.Run(line);
    }

    static string Printed(Action act)
    {
        // The previous writer is put back in finally, even when act throws, so a failing assertion
        // inside act does not leave later output going into this buffer.
        TextWriter before = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { act(); }
        finally { Console.SetOut(before); }
        return printed.ToString();
    }

    static GameController Golf => GameController.instance;
    static Vector3 BallAt => Golf.ball.transform.position;
    /// <summary>
    /// Single throws unless exactly one hole under the terrain controller has holeState set, so
    /// each use also checks that just one hole is enabled.
    /// </summary>
    static Hole EnabledHole => ZippyTerrain2DController.instance.GetComponentsInChildren<Hole>().Single(h => h.holeState);

    /// <summary>Loads a scene of the start after a change to its root object NAME, made before anything wakes.</summary>
    static Transform Open(Func<GameObject[]> scene, string name, Action<Transform> change)
    {
        Transform changed = null;
        Game.Settings();
        PlayerLoop.Load(() =>
        {
            GameObject[] roots = scene();
            change(changed = roots.Single(root => root.name == name).transform);
            return roots;
        });
        return changed;
    }

    static void Play()
    {
        Game.Open("golf");
        Run("click play", "wait 1");
    }

    /// <summary>Drags from the screen's centre for a high arc to just short of the hole (108 pixels a unit).</summary>
    static void ShootInto(Hole hole)
    {
        // d is the offset from the ball to a point 0.2 units left of the hole and 2 units above
        // it.
        Vector2 d = new Vector2(hole.transform.position.x - 0.2f, hole.transform.position.y + 2) - (Vector2)BallAt;
        float g = 9.81f, mass = Golf.ball.GetComponent<Rigidbody2D>().mass;
        // Each magnitude is taken to give speed 10 × magnitude / mass; the loop counts up from 1
        // and stops at the first speed that can reach d at all.
        for (int magnitude = 1; ; magnitude++)
        {
            // root is the discriminant of the launch angle equation for a projectile; below zero,
            // d is out of reach at speed v. For mass 1 and d = (4, 2), magnitude 1 gives v = 10
            // and root = 10000 − 9.81 × (156.96 + 400) ≈ 4536, so it is reachable.
            float v = 10 * magnitude / mass, root = v * v * v * v - g * (g * d.x * d.x + 2 * d.y * v * v);
            if (root < 0) continue;
            // The plus sign picks the steeper of the two angles that reach d. The pull length is
            // (magnitude + 0.5) / 2 units at 108 pixels a unit, so magnitude 1 gives a pull of 81
            // pixels.
            float angle = MathF.Atan((v * v + MathF.Sqrt(root)) / (g * d.x)), pixels = (magnitude + 0.5f) / 2 * 108;
            // The drag points opposite to the launch, as a pull-back: in
            // DragPastDeadZoneShowsDotsAndShoots, pulling down sends the ball up.
            Drag(-MathF.Cos(angle) * pixels, -MathF.Sin(angle) * pixels);
            return;
        }
    }

    static void Drag(float dx, float dy)
    {
        // Every drag starts at the centre of the 1920 by 1080 screen, which ScreenToWorldPoint
        // maps to the camera's own x and y.
        Run("down 960 540", $"drag {960 + dx} {540 + dy}", $"up {960 + dx} {540 + dy}");
    }

    static void Sink()
    {
        ShootInto(EnabledHole);
        Run("wait 4");
    }

    static void Miss()
    {
        // A 60 pixel pull straight down goes past the dead zone that a 20 pixel pull stays inside,
        // so it spends one shot without sinking.
        Drag(0, -60);
        Run("wait 1");
    }

    /// <summary>
    /// Three misses spend the three shots a round starts with, which ends the game.
    /// </summary>
    static void GameOver()
    {
        Miss();
        Miss();
        Miss();
    }

    [Fact]
    public void LaunchShowsMenuBestScoreAndSkinGrid()
    {
        // The launch reads values saved before it. Completed missions are stored as ids between
        // underscores, here 0 and 2.
        PlayerPrefs.SetInt("bestScore", 7);
        PlayerPrefs.SetString("completedMissions", "_0_2_");
        PlayerPrefs.SetInt("LastSelectedSkinID", 2);
        Game.Open("golf");
        Assert.True(UIManager.instance.menuPanel.activeInHierarchy);
        Assert.Equal("7", UIManager.instance.bestScoreText.text);
        SkinGridItem[] grid = Enumerable.Range(0, 6).Select(i => Golf.gridParent.GetChild(i).GetComponent<SkinGridItem>()).ToArray();
        // Mission 1 is not in that list, so its cell shows the task and a count against its goal
        // of 3 plays.
        Assert.Equal("PLAY 3 GAMES TO UNLOCK THIS SKIN", grid[1].missionDescriptionText.text);
        Assert.Equal("0/3", grid[1].percentageText.text);
        Assert.True(grid[2].selectedImage.gameObject.activeSelf);
        Assert.Equal(SkinManager.instance.skinEntityList[2].inGamebgColor, SkinManager.instance.background.GetComponent<SpriteRenderer>().color);
        Assert.True(SkinManager.instance.sunGo.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("gameOpenCount", 0));
    }

    [Fact]
    public void PlayLaysTilesAndEnablesOneHole()
    {
        Play();
        ZippyTerrain2D[] tiles = ZippyTerrain2DController.instance.GetComponentsInChildren<ZippyTerrain2D>();
        Assert.Equal(new[] { -20f, 0, 20 }, tiles.Select(t => t.transform.position.x).OrderBy(x => x));
        Assert.Equal(new Vector3(2.4f, 0, 0), BallAt);
        Assert.Equal(2.4f + 0.4f * 17.98f, Camera.main.transform.position.x, 2);
        Assert.True(EnabledHole.flagGo.activeInHierarchy);
        Assert.All(UIManager.instance.remainingImages, image => Assert.True(image.gameObject.activeInHierarchy));
        Assert.Equal("0", UIManager.instance.scoreText.text);
    }

    [Fact]
    public void DragPastDeadZoneShowsDotsAndShoots()
    {
        Play();
        // A 20 pixel pull stays inside the dead zone: no shot is taken, and the ball stays
        // Kinematic.
        Run("down 960 540", "drag 960 520", "up 960 520");
        Assert.Equal(RigidbodyType2D.Kinematic, Golf.ball.GetComponent<Rigidbody2D>().bodyType);
        Run("down 960 540", "drag 960 300");
        Assert.All(Golf.indicatorPoints, dot => Assert.True(dot.gameObject.activeSelf));
        Assert.Equal(4, Golf.indicatorPoints.Count(dot => dot.color.a == 1));
        Run("up 960 300");
        Rigidbody2D body = Golf.ball.GetComponent<Rigidbody2D>();
        Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
        // Releasing the pull down shoots straight up: 240 pixels gives a speed of 8.
        Assert.Equal(new Vector2(0, 8), body.velocity);
        Assert.True(UIManager.instance.lockIcon.activeSelf);
        Assert.Equal(new[] { 1f, 0.4f, 0.4f }, UIManager.instance.remainingImages.Select(image => image.color.a));
        Run("wait 3", "down 960 540", "drag 960 497", "up 960 497");
        // After the ball has settled, a 43 pixel pull gives a speed of 2, so speed does not rise
        // in proportion to the length of the pull.
        Assert.Equal(new Vector2(0, 2), body.velocity);
    }

    [Fact]
    public void ThirdMissEndsTheGame()
    {
        Play();
        // Pulling down and to the left shoots up and to the right, so the ball comes to rest away
        // from 2.4 with one shot gone.
        Drag(-30, -60);
        Run("wait 1");
        Assert.Equal(2, Golf.remainingShotCount);
        Assert.Equal(RigidbodyType2D.Kinematic, Golf.ball.GetComponent<Rigidbody2D>().bodyType);
        Vector3 rest = BallAt;
        Assert.NotEqual(2.4f, rest.x);
        Run("wait 1");
        Assert.Equal(rest, BallAt);
        Miss();
        Assert.False(UIManager.instance.endGamePanel.activeSelf);
        Miss();
        Assert.True(UIManager.instance.endGamePanel.activeSelf);
    }

    [Fact]
    public void SinkScoresAndMovesOn()
    {
        Play();
        Hole hole = EnabledHole;
        Transform midPart = SkyManager.instance.midLayerController.parts[3];
        float partBefore = midPart.localPosition.x, skyBefore = SkyManager.instance.mid0List[0].transform.localPosition.x;
        string printed = Printed(() =>
        {
            ShootInto(hole);
            // This waits in steps of 0.1, for at most 4 seconds, until a comment text is set,
            // which happens when the sink is scored.
            for (int i = 0; i < 40 && UIManager.instance.commentText.text == null; i++) Run("wait 0.1");
        });
        // The sink is scored while all 3 shots remain, which makes it a hole in one worth 2 as the
        // first of a streak.
        Assert.Contains("FOR COMMENT - remainingShotCount : 3", printed);
        Assert.Equal("HOLE IN ONE x2", UIManager.instance.commentText.text);
        Assert.Equal("2", UIManager.instance.scoreText.text);
        Assert.Contains("particle playing", PlayerLoop.Show());
        Run("wait 2");
        Assert.Equal(hole.transform.position.y + 1.82f, BallAt.y, 3);
        Assert.Equal(BallAt.x + 0.4f * 17.98f, Camera.main.transform.position.x, 2);
        Assert.Equal(partBefore - 15.6f * 0.2f, midPart.localPosition.x, 1);
        Assert.True(SkyManager.instance.mid0List[0].transform.localPosition.x < skyBefore);
        Assert.False(hole.holeState);
        Assert.True(EnabledHole.transform.position.x > BallAt.x + 1);
        Assert.Equal(3, Golf.remainingShotCount);
        Assert.True(Golf.ball.canShot);
    }

    [Fact]
    public void OutOfBoundsReturnsToCheckpoint()
    {
        Play();
        Drag(400, -100);
        Run("wait 0.5");
        Assert.Equal(new Vector3(2.4f, 0, 0), BallAt);
    }

    [Fact]
    public void GameOverOffersVideoThenRecords()
    {
        Play();
        // Key S 4 gives a score of 4, which is then followed through the video continue and into
        // the mission record.
        Run("key S 4");
        GameOver();
        Assert.True(UIManager.instance.videoButton.activeSelf);
        float fill = UIManager.instance.timerImage.fillAmount;
        Run("wait 1");
        // The countdown's fill drops by 0.2 each second, so a full timer empties in 5 seconds.
        Assert.Equal(fill - 0.2f, UIManager.instance.timerImage.fillAmount, 2);
        Run("click video", "wait 1");
        Assert.True(UIManager.instance.ingamePanel.activeSelf);
        Assert.Equal(4, Golf.score);
        Assert.Equal(3, Golf.remainingShotCount);
        GameOver();
        // A second game over in the same game offers no video, and the play is recorded once, with
        // its score of 4.
        Assert.False(UIManager.instance.videoButton.activeSelf);
        Assert.Equal(1, MissionManager.instance.PlayCount);
        Assert.Equal(4, MissionManager.instance.ScoreInOneGame);
        Assert.Contains("an ad is shown", Printed(() => Run("click tapcontinue")));
        Assert.True(UIManager.instance.menuPanel.activeSelf);
    }

    [Fact]
    public void MissionsRecordAndUnlockForGood()
    {
        Play();
        GameOver();
        Run("click tapcontinue");
        Assert.Equal(1, MissionManager.instance.PlayCount);
        SkinGridItem playSkin = Golf.gridParent.GetChild(1).GetComponent<SkinGridItem>();
        Assert.Equal("1/3", playSkin.percentageText.text);
        // Key P 1 adds one play, so together with the two games played the count reaches the goal
        // of 3.
        Run("key P 1", "click play", "wait 1");
        GameOver();
        Run("click tapcontinue");
        Assert.Equal("3/3", playSkin.percentageText.text);
        Assert.False(playSkin.perde.gameObject.activeSelf);
        Game.Open("golf");
        Assert.Contains("_1_", MissionManager.instance.completedMissions);
        Assert.False(Golf.gridParent.GetChild(1).GetComponent<SkinGridItem>().perde.gameObject.activeSelf);
    }

    [Fact]
    public void SkinClicksSelectOnlyUnlocked()
    {
        PlayerPrefs.SetString("completedMissions", "_0_1_");
        Game.Open("golf");
        Run("click skin2");
        Assert.Equal(0, SkinManager.instance.LastSelectedSkinID);
        // Skin 2 cannot be chosen while the panel is closed, nor while it is open, since only
        // missions 0 and 1 are done.
        Run("click skins", "click skin2");
        Assert.Equal(0, SkinManager.instance.LastSelectedSkinID);
        Run("click skin1");
        Assert.Equal(1, PlayerPrefs.GetInt("LastSelectedSkinID", 0));
        Assert.Equal(SkinManager.instance.skinEntityList[1].inGamebgColor, SkinManager.instance.background.GetComponent<SpriteRenderer>().color);
        Assert.True(Golf.gridParent.GetChild(1).GetComponent<SkinGridItem>().selectedImage.gameObject.activeSelf);
        Assert.False(Golf.gridParent.GetChild(0).GetComponent<SkinGridItem>().selectedImage.gameObject.activeSelf);
        Run("click closeskins");
        Assert.False(UIManager.instance.skinPanel.activeSelf);
    }

    [Fact]
    public void BestScoreRisesAndIsShownNextLaunch()
    {
        Play();
        Sink();
        Assert.Equal("2", UIManager.instance.bestScoreText.text);
        Game.Open("golf");
        Assert.Equal("2", UIManager.instance.bestScoreText.text);
    }

    [Fact]
    public void RateUsOnFirstGameOverFromSecondLaunch()
    {
        Play();
        GameOver();
        Assert.False(RateUs.instance.RateUsPanel.activeSelf);
        Play();
        GameOver();
        Assert.True(RateUs.instance.androidPopUp.activeInHierarchy);
        Assert.Equal("Like this game?", RateUs.instance.androidTitle.text);
        // Later declines the prompt for the rest of this launch only: the next launch asks again,
        // and answering yes opens the store page and closes the panel.
        Run("click ratelater", "click tapcontinue", "click play", "wait 1");
        GameOver();
        Assert.False(RateUs.instance.RateUsPanel.activeSelf);
        Play();
        GameOver();
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.sampleapp", Printed(() => Run("click rateyes")));
        Assert.False(RateUs.instance.RateUsPanel.activeSelf);
    }

    [Fact]
    public void ForeignIdentifierDestroysScriptsAndQuits()
    {
        Game.Open("golf");
        Assert.True(PlayerLoop.running);
        Game.Settings();
        Application.identifier = "com.example.copy";
        PlayerLoop.Load(Scenes.Golf);
        Assert.False(PlayerLoop.running);
        Assert.False(Golf.gameObject);
    }

    [Fact]
    public void FarSkyScrolls()
    {
        Game.Open("golf");
        Run("wait 2");
        Assert.Equal(0.02f, SkyManager.instance.bg0.material.mainTextureOffset.x, 4);
    }

    [Fact]
    public void KeysRaiseScoreAndPlayCount()
    {
        Play();
        Run("key S 10", "key P 3");
        Assert.Equal(10, Golf.score);
        Assert.Equal(3, MissionManager.instance.PlayCount);
    }

    [Fact]
    public void TerrainSceneRollsFollowsAndTesttt()
    {
        string printed = Printed(() => Game.Open("terrain"));
        Assert.Equal(2, printed.Split('\n').Count(line => line.StartsWith("e.points.Length: 5")));
        // Vector2 prints with two decimals, so this matches a hit at x 6 with y printed anywhere
        // from -2.00 to -2.99.
        Assert.Contains("hit.point: (6.00, -2.", printed);
        ZippyTerrain2D ground = Physics2D.Raycast(new Vector2(15, 5), Vector2.down, 20).collider.GetComponent<ZippyTerrain2D>();
        // Collider points are relative to the object, and Segments adds its position, so point 5
        // has no transform in its y.
        Assert.Equal(ground.posY[5] + ground.height, ground.GetComponent<EdgeCollider2D>().points[5].y);
        Assert.Equal(ground.transform.position.y + ground.posY[30] + ground.height, ground.transform.GetChild(0).position.y, 4);
        Transform ball = Camera.main.GetComponent<ZippyTerrain2DCameraFollow>().target;
        Run("wait 1");
        float restX = ball.position.x;
        Run("axis Horizontal 1", "wait 2");
        Assert.True(ball.position.x > restX + 4);
        Assert.Equal(ball.position.x, Camera.main.transform.position.x, 3);
        Assert.Contains("gui asdad: clicked", Printed(() => Run("gui asdad")));
        ground = Open(Scenes.Terrain, "Ground", moved => moved.position = new Vector3(-10, -5)).GetComponent<ZippyTerrain2D>();
        Assert.Equal(ground.transform.position.y + ground.posY[30] + ground.height, ground.transform.GetChild(0).position.y, 4);
    }

    [Fact]
    public void Scoring_ByShotsLeftWithStreak()
    {
        Play();
        // Each call scores one sink by the shots left. With 3 left it is a hole in one worth its
        // streak multiplier: 2 the first time and 3 straight after another. With 2 left it is a
        // bogey worth 1, and with 1 left a double bogey worth 0. The bogey breaks the streak, so
        // the fourth sink is x2 again, and the totals run 2, 5, 6, 8, 8.
        int[] shotsLeft = { 3, 3, 2, 3, 1 }, scores = { 2, 5, 6, 8, 8 };
        string[] comments = { "HOLE IN ONE x2", "HOLE IN ONE x3", "BOGEY", "HOLE IN ONE x2", "DOUBLE-BOGEY" };
        for (int i = 0; i < shotsLeft.Length; i++)
        {
            Golf.remainingShotCount = shotsLeft[i];
            Golf.arrangeCommentTextAndScore();
            Assert.Equal(comments[i], UIManager.instance.commentText.text);
            Assert.Equal(scores[i], Golf.score);
        }
    }

    [Fact]
    public void Missions_BestOfAgainstTotals()
    {
        Game.Open("golf");
        MissionManager missions = MissionManager.instance;
        // The arguments are score, balls sunk and holes in one for a game. The in-one-game values
        // keep the best, 5, 2 and 1, while the totals add up, 2 + 1 and 1 + 0, and the play count
        // reaches 2.
        missions.updateMissionValuesAtTheEndOfGame(5, 2, 1);
        missions.updateMissionValuesAtTheEndOfGame(3, 1, 0);
        Assert.Equal(new[] { 5, 2, 1 }, new[] { missions.ScoreInOneGame, missions.SinkedBallCountInOneGame, missions.HoleInOneCountInOneGame });
        Assert.Equal(new[] { 3, 1, 2 }, new[] { missions.SinkedBallCountInTotal, missions.HoleInOneCountInTotal, missions.PlayCount });
    }

    [Fact]
    public void RateUs_NoEndsPromptsAndLaunchesCount()
    {
        Game.Open("golf");
        Game.Open("golf");
        Assert.Equal(2, PlayerPrefs.GetInt("gameOpenCount", 0));
        RateUs.instance.GameOver();
        Assert.True(RateUs.instance.RateUsPanel.activeSelf);
        Run("click rateno");
        Assert.False(RateUs.instance.RateUsPanel.activeSelf);
        Game.Open("golf");
        RateUs.instance.GameOver();
        Assert.False(RateUs.instance.RateUsPanel.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("gameOpenCount", 0));
    }

    [Fact]
    public void Countdown_TimeoutRecordsAndClickStopsIt()
    {
        Play();
        GameOver();
        // When the countdown runs out, an ad is shown, the game goes back to the menu and the play
        // is recorded.
        Assert.Contains("an ad is shown", Printed(() => Run("wait 5")));
        Assert.True(UIManager.instance.menuPanel.activeSelf);
        Assert.Equal(1, MissionManager.instance.PlayCount);
        Run("click play", "wait 1");
        GameOver();
        Assert.True(UIManager.instance.videoButton.activeSelf);
        // A tap during the countdown ends the game at once. Waiting past the timeout afterwards
        // does not record the play again, so the count is 2, not 3.
        Run("click tapcontinue", "wait 6");
        Assert.Equal(2, MissionManager.instance.PlayCount);
    }

    [Fact]
    public void Terrain_RecyclesOnlyPastTheRightTile()
    {
        Play();
        ZippyTerrain2DController terrain = ZippyTerrain2DController.instance;
        terrain.moveToNextHole(EnabledHole);
        Assert.Equal(new[] { -20f, 0, 20 }, terrain.GetComponentsInChildren<ZippyTerrain2D>().Select(t => t.transform.position.x).OrderBy(x => x));
        Golf.ball.transform.position = new Vector3(20, 0);
        // With the ball on the right tile, the left tile moves to 40, past it.
        terrain.moveToNextHole(EnabledHole);
        Assert.Equal(new[] { 0f, 20, 40 }, terrain.GetComponentsInChildren<ZippyTerrain2D>().Select(t => t.transform.position.x).OrderBy(x => x));

        // Pool tiles asleep at load take the skin, and a recycled one goes back to the pool, not
        // to the scene's root.
        Transform pool = Open(Scenes.Golf, "Pool", asleep =>
        {
            for (int i = 0; i < asleep.childCount; i++) asleep.GetChild(i).gameObject.SetActive(false);
        });
        Run("click play", "wait 1");
        terrain = ZippyTerrain2DController.instance;
        Assert.All(pool.GetComponentsInChildren<ZippyTerrain2D>(true), t => Assert.Equal(SkinManager.instance.skinEntityList[0].terrain, t.GetComponent<MeshRenderer>().material.mainTexture));
        for (int i = 0; i < 3; i++)
        {
            ZippyTerrain2D[] inUse = terrain.GetComponentsInChildren<ZippyTerrain2D>().OrderBy(t => t.transform.position.x).ToArray();
            // Each round puts the ball on the rightmost tile and moves on at that tile's first
            // hole, which recycles the leftmost tile.
            Golf.ball.transform.position = inUse[2].transform.position;
            terrain.moveToNextHole(inUse[2].holeList[0]);
            Assert.NotNull(inUse[0].transform.parent);
        }
    }

    [Fact]
    public void OutOfBounds_TopIsOpen()
    {
        Play();
        Drag(0, -400);
        Run("wait 1.2");
        // A shot straight up that leaves the view through the top is not sent back: y is more than
        // 5 above the camera. A shot off to the side, by contrast, returns to 2.4 within half a
        // second.
        Assert.True(BallAt.y > Camera.main.transform.position.y + 5);
        Assert.Equal(2.4f, BallAt.x);
    }
}
