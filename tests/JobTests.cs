/*
 * Acceptance tests that drive the game through the shared Game helpers: each test opens with
 * FreshStart.Elsewhere on its arguments and stops there when it reports true. Otherwise the test
 * reaches a scene with Scenes.Start or Battle, advances it with text commands passed to Scenes.Do,
 * and reads results through Shown, Count, Player and Take. The "wait" and "move" durations add up
 * within a test, so each assertion holds only after everything before it has run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

// One test a job of JOBS.md, each through the example's scenes, as a new start of the game.
public class JobTests
{
    [Theory]
    [InlineData(false, 1.5, 2.1)]
    [InlineData(true, 1.0, 1.6)]
    public void LoadingTextCyclesThenBattle1Loads(bool low, double earliest, double latest)
    {
        // The test's inline arguments are passed on so the check sees the same case xUnit is
        // running.
        if (FreshStart.Elsewhere(new object[] { low, earliest, latest })) return;
        Scenes.Start(low);
        Scenes.Do("wait 0.1");
        Assert.Equal("Loading.", Shown("LoadingText"));
        Scenes.Do("wait 0.2");
        Assert.Equal("Loading..", Shown("LoadingText"));
        Scenes.Do("wait 0.2");
        Assert.Equal("Loading...", Shown("LoadingText"));
        Scenes.Do("wait 0.2");
        Assert.Equal("Loading.", Shown("LoadingText"));
        // 0.1 + 0.2 + 0.2 + 0.2 = 0.7 seconds have passed by this point, so time starts there.
        double time = 0.7;
        // The clock advances in 0.02 s steps until the scene changes, so time can overshoot the
        // real switch by up to one step.
        while (Scenes.Current == "Loading")
        {
            Scenes.Do("wait 0.02");
            time += 0.02;
        }
        Assert.Equal("Battle1", Scenes.Current);
        // The extra 0.03 covers that final 0.02 step plus rounding from adding 0.02 many times as
        // a double.
        Assert.InRange(time, earliest, latest + 0.03);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Battle1StartsOnAGeneratedMap(bool low)
    {
        if (FreshStart.Elsewhere(new object[] { low })) return;
        Battle(low);
        // Spawned pieces are grouped by their name with "(Clone)" removed, and only their
        // positions are kept.
        ILookup<string, Vector3> pieces = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.EndsWith("(Clone)"))
            .ToLookup(t => t.gameObject.name.Replace("(Clone)", ""), t => t.position);
        // An ILookup returns an empty sequence for a missing key, so a name that was never spawned
        // counts as 0.
        int Pieces(params string[] names) { return names.Sum(n => pieces[n].Count()); }

        Assert.Equal(188, Pieces("wall"));
        // Horizontal wall pieces lie on two rows only, and vertical ones on two columns only.
        Assert.All(pieces["wall"], p => Assert.Contains(p.y, new[] { 80.5f, -82.5f }));
        Assert.Equal(648, Pieces("verticalwall"));
        Assert.All(pieces["verticalwall"], p => Assert.Contains(p.x, new[] { 201f, -202f }));
        Assert.True(Math.Abs(pieces["egg1"].Single().x) >= 150);
        // The two barrel kinds share one fixed total, and the second kind is limited to 0–25 of
        // it.
        Assert.Equal(73, Pieces("barrel", "barrel2"));
        Assert.InRange(Pieces("barrel2"), 0, 25);
        Assert.Equal(181, Pieces("stone1", "stone2", "stone3", "stone4"));
        Assert.Equal(16, Pieces("apple"));
        // The mushroom count may vary between runs but never reaches zero, and its upper limit is
        // lower in low mode.
        Assert.InRange(Pieces("mushroom1", "mushroom2", "mushroom3"), 1, low ? 74 : 221);
        Assert.Equal(low ? 775 : 2324, Pieces("grass1", "grass2", "grass3", "grass4", "smallgrass1", "smallgrass2", "smallgrass3", "leaf1", "leaf2"));

        // Walls and eggs are left out here, so only the scattered pieces are checked for overlap.
        Transform[] placed = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.EndsWith("(Clone)")
            && !t.gameObject.name.Contains("wall") && !t.gameObject.name.StartsWith("egg")).ToArray();
        Vector3 player = Player();
        // The player position is added as one extra point. If every piece has its own x,y and none
        // sits on the player, the distinct count is Length + 1, and subtracting 1 gives back
        // Length.
        Assert.Equal(placed.Length, placed.Select(t => (t.position.x, t.position.y)).Append((player.x, player.y)).Distinct().Count() - 1);
        // Mirrored pieces, with x scale −1, appear only when low is false.
        Assert.Equal(!low, placed.Any(t => t.localScale.x == -1));

        Scenes.Do("wait 30");
        // After 30 more seconds one more apple is present: 16 becomes 17.
        Assert.Equal(17, Count("apple(Clone)"));
    }

    [Fact]
    public void PlayerMovesAndDashesWithTheCameraFollowing()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Vector3 start = Player();
        Scenes.Do("move 1 0 1");
        // Moving right for 1 s adds 10 to x, which fits the 10 m/s speed in the HUD, checked to 3
        // decimal places.
        Assert.Equal(start.x + 10, Player().x, 3);
        Assert.Equal(start.y, Player().y);
        // The camera shares the player's x and y and stays at z −5.
        Assert.Equal($"({Player().x:F2}, {start.y:F2}, 0.00)  camera: ({Player().x:F2}, {start.y:F2}, -5.00)", Shown("player"));
        // Moving sideways shows the eyes; moving up swaps them for the back view.
        Assert.Equal((1, 0), (Count("PlayerEyes"), Count("PlayerBack")));
        Scenes.Do("move 0 1 0.02");
        Assert.Equal((0, 1), (Count("PlayerEyes"), Count("PlayerBack")));

        Scenes.Do("move 1 0 0.02");
        float before = Player().x;
        Scenes.Do("dash");
        Scenes.Do("wait 0.3");
        // A dash followed by 0.3 s of waiting carries the player 4–4.5 units.
        Assert.InRange(Player().x - before, 4, 4.5);
        RectTransform bar = GameObject.Find("DashSensor").GetComponent<RectTransform>();
        // The dash bar starts near empty after the dash and refills over about three seconds:
        // roughly 20–28 wide at 1.5 s and 44–45 at 3 s. The particles return only once it is full.
        Assert.InRange(bar.sizeDelta.x, 0, 3);
        Assert.Equal(0, Count("DashParticles"));
        Scenes.Do("wait 1.5");
        Assert.InRange(bar.sizeDelta.x, 20, 28);
        Scenes.Do("wait 1.5");
        Assert.InRange(bar.sizeDelta.x, 44, 45);
        Assert.Equal(1, Count("DashParticles"));

        // At 100 fps the physics step runs every other frame: Space in a frame without one still dashes.
        Input.axes["Horizontal"] = 1;
        // One 0.02 s frame with the axis held gets the player moving before the start point is
        // measured.
        Engine.Frame(0.02f);
        before = Player().x;
        Input.keysDown.Add(KeyCode.Space);
        // Thirty frames of 0.01 s make the same 0.3 s as the earlier wait, but at twice the frame
        // rate.
        for (int i = 0; i < 30; i++) { Engine.Frame(0.01f); }
        Assert.InRange(Player().x - before, 4.5, 5.5);
    }

    [Fact]
    public void HudShowsHealthXpLevelFpsCoordsAndTimer()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // 4 of the first 10 XP fills the XP bar to 0.4, and a hit of 30 from 100 leaves the health
        // bar at 0.7.
        Scenes.Do("xp 4");
        Scenes.Do("hit 30");
        Assert.Equal("70", Shown("HpDisplay"));
        Assert.Equal(0.7f, GameObject.Find("HpBarFill").transform.localScale.x, 3);
        Assert.Equal("Xp: 4/10", Shown("XpDisplay"));
        Assert.Equal(0.4f, GameObject.Find("XpFill").transform.localScale.x, 3);
        Assert.Equal("1", Shown("LevelDisplay"));
        Assert.Equal("50 fps", Shown("FPSDisplay"));
        Assert.Equal($"X: {Player().x}  Y: {Player().y}", Shown("CoordsDisplay"));
        Assert.StartsWith("Speed: 10m/s |  | Regen: 1hp/s |  | Max Health: 100hp", Shown("StatDisplay"));
        Assert.EndsWith("Orb Count: 1 | Orb Speed: 4m/s | Orb Size: 1 | Orb Damage: 10 | ", Shown("FullDisplay"));
        Scenes.Do("wait 3");
        // Battle leaves about 0.5–1.5 s already elapsed, so 3 more seconds puts the clock at
        // 3.5–4.5.
        Assert.InRange(TimeManager.time, 3.5f, 4.5f);
        // The timer shows the whole seconds elapsed, or one less.
        Assert.InRange(int.Parse(Shown("TimeDisplay")), (int)TimeManager.time - 1, (int)TimeManager.time);
    }

    [Fact]
    public void LevelUpDrawsThreeCardsAndStopsTheGame()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // 12 XP against a cap of 10 raises the level to 2 and carries 2 over toward the new cap of
        // 11.
        Scenes.Do("xp 12");
        Assert.Equal("2", Shown("LevelDisplay"));
        Assert.Equal("Xp: 2/11", Shown("XpDisplay"));
        // Time scale 0 freezes the game. The 5-second wait below therefore changes neither the
        // timer nor the XP.
        Assert.Equal("0", Shown("time scale"));
        Assert.Equal(1, Count("SoundFXObject(Clone)"));
        Assert.Equal((1, 1, 1, 1, 0), (Count("BackgroundBlack"), Count("Upgrade1"), Count("Upgrade2"), Count("Upgrade3"), Count("Pause")));
        string[] titles = { Shown("Title1"), Shown("Title2"), Shown("Title3") };
        Assert.All(titles, t => Assert.NotEmpty(t));
        // The three offered cards must all have different titles.
        Assert.Equal(3, titles.Distinct().Count());
        string timer = Shown("TimeDisplay");
        Scenes.Do("wait 5");
        Assert.Equal(timer, Shown("TimeDisplay"));
        Assert.Equal("Xp: 2/11", Shown("XpDisplay"));
    }

    [Theory]
    [InlineData(1, 1, "Max Health", "StatDisplay", "Max Health: 120hp")]
    [InlineData(1, 2, "Speed", "StatDisplay", "Speed: 10.25m/s")]
    [InlineData(2, 3, "Orb Scale", "FullDisplay", "Orb Size: 1.15")]
    [InlineData(3, 5, "Number of Directions", "FullDisplay", "Dagger Directions: 1")]
    [InlineData(4, 2, "Shot Size", "FullDisplay", "Shot size: 2")]
    [InlineData(5, 4, "Rain Size", "FullDisplay", "Rain Size: 2")]
    [InlineData(7, 2, "Fire Ring Size", "FullDisplay", "Fire Ring Size: 1.5")]
    public void ClickedCardAppliesItsUpgradeAndResumes(int category, int type, string title, string panel, string shown)
    {
        if (FreshStart.Elsewhere(new object[] { category, type, title, panel, shown })) return;
        Battle();
        // Take picks the card for this category and type and returns its title.
        Assert.Equal(title, Take(category, type));
        // Adding " | " makes the match include the separator after the value, so a value such as
        // "Speed: 10.25m/s" cannot pass on a shorter prefix.
        Assert.Contains(shown + " | ", Shown(panel));
        Assert.Equal(1, Upgrading.upg[category, type]);
        // Once a card is picked, the overlay and all three cards are gone, the Pause control is
        // back, and time runs again.
        Assert.Equal((0, 0, 0, 0, 1), (Count("BackgroundBlack"), Count("Upgrade1"), Count("Upgrade2"), Count("Upgrade3"), Count("Pause")));
        Assert.Equal("1", Shown("time scale"));
    }

    [Fact]
    public void UnlockedAttacksGetTheNextIconWithTheirUpgradeCount()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Assert.Equal("UNLOCK DAGGERS", Take(3, 1));
        Assert.Equal((1, 0), (Count("DaggerIcon"), Count("ShotIcon")));
        Assert.Equal("UNLOCK POWERSHOT", Take(4, 1));
        Take(3, 2);
        Take(2, 1);
        // Icons are laid out from the orb icon in the order attacks were unlocked, each one
        // Screen.width / 25.5 further right.
        float slot = GameObject.Find("OrbIcon").transform.position.x;
        Assert.Equal(slot + Screen.width / 25.5f, GameObject.Find("DaggerIcon").transform.position.x, 3);
        Assert.Equal(slot + 2 * Screen.width / 25.5f, GameObject.Find("ShotIcon").transform.position.x, 3);
        // Each icon's number counts the upgrades on that attack. The orb goes from 1 to 2 with one
        // upgrade, daggers reach 2 through the unlock plus one upgrade, and the shot has only its
        // unlock.
        Assert.Equal(("2", "2", "1"), (Shown("OrbText"), Shown("DaggerText"), Shown("ShotText")));
        // Lava rain was never unlocked, so it has no icon.
        Assert.Equal(0, Count("LavaRainIcon"));
    }

    [Fact]
    public void HealthRegeneratesAndDeathEndsTheRunKeepingTheBest()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Scenes.Do("hit 30");
        // The one-unit range allows for regeneration at 1 hp/s: 70 becomes about 80 after 10 s.
        Assert.InRange(int.Parse(Shown("HpDisplay")), 70, 71);
        Scenes.Do("wait 10");
        Assert.InRange(int.Parse(Shown("HpDisplay")), 80, 81);
        Scenes.Do("wait 30");
        // After 30 s more, health is capped at 100 and does not go past it.
        Assert.Equal("100", Shown("HpDisplay"));
        Scenes.Do("wait 25");
        Scenes.Do("hit 500");
        Assert.Equal("Main Screen", Scenes.Current);
        Assert.True(Scenes.Stopped);
        // The highscore text starts with the score and ends with the kept time, which must be
        // within one second of TimeManager.ActualTime.
        Assert.Equal("1", Shown("highscore").Split(' ')[0]);
        Assert.InRange(int.Parse(Shown("highscore").Split(' ').Last()), TimeManager.ActualTime - 1, TimeManager.ActualTime);
    }

    [Theory]
    [InlineData(false, new[] { 3, 4 })]
    [InlineData(true, new[] { 6, 8 })]
    public void WavesComeEvery30SecondsWithMoreAtNight(bool night, int[] lastGroup)
    {
        if (FreshStart.Elsewhere(new object[] { night, lastGroup })) return;
        Battle();
        // The day flag is set after Battle, so the wave size follows the chosen time of day.
        DayNightCycleManager.IsDay = !night;
        Scenes.Do("wait 2");
        Assert.Equal("You have 30 seconds. Prepare!", Shown("WaveDisplay"));
        // At 28.4 s after the prompt there are still no enemies, and by 29.5 s wave 1 has begun
        // with a single tofu.
        Scenes.Do("wait 26.4");
        Assert.Equal(0, Count("tofu(Clone)"));
        Scenes.Do("wait 1.1");
        Assert.Equal("Wave 1", Shown("WaveDisplay"));
        Assert.Equal(1, Count("tofu(Clone)"));
        Scenes.Do("wait 22");
        Assert.Equal(1, Count("carrot(Clone)"));
        int enemies = Object.FindObjectsOfType<EnemyManager>().Single().enemies;
        // The last group's size is computed from the shown tofu and broccoli counts and the
        // manager's enemies field. It must be one of the listed sizes: 3 or 4 by day, and twice
        // that at night.
        Assert.Contains(Count("tofu(Clone)") + Count("broccoli(Clone)") - 1 - enemies, lastGroup);
    }

    [Fact]
    public void DayTurnsToNightAndBack()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // Waits add up: 149 s with the sun at its peak (0, 300), 239 s for full daylight at 0.5,
        // 300 s for red light at 3, 330 s for a dim map, 600 s for white again, and 631 s for the
        // map light back at 0.6.
        Scenes.Do("wait 149");
        Vector3 sun = GameObject.Find("Sun Sprite").transform.position;
        Assert.Equal((0, 300), (Math.Round(sun.x), Math.Round(sun.y)));
        Scenes.Do("wait 90");
        Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000) intensity 0.5", Shown("light Sun"));
        Scenes.Do("wait 61");
        Assert.Matches(@"^RGBA\(1\.000, 0\.000, 0\.000, 0\.[0-9]+\) intensity 3$", Shown("light Sun"));
        Scenes.Do("wait 30");
        Assert.EndsWith("intensity 0.1", Shown("light Map Light"));
        Scenes.Do("wait 270");
        Assert.Matches(@"^RGBA\(1\.000, 1\.000, 1\.000, 0\.[0-9]+\) intensity 0\.5$", Shown("light Sun"));
        Scenes.Do("wait 31");
        Assert.EndsWith("intensity 0.6", Shown("light Map Light"));
    }

    [Fact]
    public void SoundPlaysFromACopyAndTheSlidersSetTheMixer()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Scenes.Do("volume master -20");
        Scenes.Do("volume fx -5");
        Scenes.Do("volume music -80");
        // Each slider writes its decibel value to its own mixer parameter.
        Assert.Equal("MasterVolume -20 dB SoundFxVolume -5 dB MusicVolume -80 dB", Shown("mixer"));
        Scenes.Do("xp 10");
        // The level-up sound is the only audio source, and it plays at the player's position.
        AudioSource sound = Object.FindObjectsOfType<AudioSource>().Single();
        Assert.Equal(("LevelUP", 0.6f, true), (sound.clip.name, sound.volume, sound.isPlaying));
        Assert.Equal(Player(), sound.transform.position);
        Scenes.Do("click 1");
        // The sound copy lasts past 1.2 s but is destroyed by 1.5 s after the card click.
        Scenes.Do("wait 1.2");
        Assert.Equal(1, Count("SoundFXObject(Clone)"));
        Scenes.Do("wait 0.3");
        Assert.Equal(0, Count("SoundFXObject(Clone)"));
    }

    [Fact]
    public void StatsPanelSlidesOnHoverEvenWhilePaused()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // Hovering slides the panel from −210 to 0 in 0.4 s.
        Assert.Equal("-210", Shown("stats panel x"));
        Scenes.Do("hover");
        Scenes.Do("wait 0.4");
        Assert.Equal("0", Shown("stats panel x"));
        Scenes.Do("xp 10");
        // The level-up leaves time scale at 0, yet the panel still slides back, so its motion does
        // not stop when time scale is 0.
        Scenes.Do("leave");
        Scenes.Do("wait 0.4");
        Assert.Equal("0", Shown("time scale"));
        Assert.Equal("-210", Shown("stats panel x"));
    }

    [Fact]
    public void XpDropsAsSmallAndBigOrbsAroundThePlace()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // Twelve XP at (5, 5) splits into two small and two big orbs, each placed within 1.1 units
        // of that point on both axes.
        Movement.SpawnXP(12, new Vector3(5, 5, 0));
        Scenes.Do("wait 0.02");
        Assert.Equal((2, 2), (Count("xp(Clone)"), Count("bigxp(Clone)")));
        Assert.All(Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.Contains("xp(Clone)")), t =>
        {
            Assert.InRange(t.position.x, 3.9f, 6.1f);
            Assert.InRange(t.position.y, 3.9f, 6.1f);
        });
    }
}
