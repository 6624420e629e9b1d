/*
 * Tests for the rules the features depend on: which upgrade cards the shuffle may offer, the dash
 * cooldown, the camera limits, steering after a speed upgrade, defence, crit chance, the kept best
 * score and the damage flash. They use the same Game helpers as the feature tests, and several set
 * static game state directly before checking the result.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;
using Object = UnityEngine.Object;

// The rules the jobs rest on, each through the example's scenes as a new start of the game.
public class RuleTests
{
    /// <summary>
    /// Shuffles 400 times and records the first card slot each time, so rare outcomes still show up
    /// in the list.
    /// </summary>
    static List<(int category, int type)> Draws()
    {
        return Enumerable.Range(0, 400).Select(_ =>
        {
            Movement.Shuffle(1);
            return (Movement.UpgradeCategory1, Movement.UpgradeType1);
        }).ToList();
    }

    [Fact]
    public void ShuffleOffersNoCappedUpgradeLockedAttackUpgradeOrSixthAttack()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // Each row is category, type and count. Setting these counts to their caps must remove
        // those cards from the offer.
        int[,] caps = { { 1, 4, 14 }, { 1, 5, 12 }, { 1, 7, 10 }, { 2, 1, 5 }, { 2, 2, 4 }, { 2, 3, 3 }, { 2, 4, 2 }, { 6, 1, 3 }, { 6, 2, 3 } };
        for (int i = 0; i < caps.GetLength(0); i++)
        {
            Upgrading.upg[caps[i, 0], caps[i, 1]] = caps[i, 2];
        }
        List<(int category, int type)> draws = Draws();
        Assert.All(draws, d => Assert.Contains(d, new[] { (1, 1), (1, 2), (1, 3), (1, 6), (3, 1), (4, 1), (5, 1), (7, 1), (8, 1) }));
        // The dagger unlock must really come up, so the check above cannot pass on a shuffle that
        // offers only one card.
        Assert.Contains((3, 1), draws);

        int[] unlocked = { 3, 4, 5, 7 };
        for (int i = 0; i < 4; i++)
        {
            // Attack slots 1–4 are filled and their unlocks marked as taken, so with slot 0 the
            // player holds five attacks.
            IconManager.AttacksList[i + 1] = unlocked[i];
            Upgrading.upg[unlocked[i], 1] = 1;
        }
        IconManager.AttackNumber = 5;
        draws = Draws();
        // With five attacks held, no unlock card and no category 8 card may appear, but upgrades
        // for the unlocked attack 7 still do.
        Assert.DoesNotContain(draws, d => d.category == 8 || d.category > 2 && d.type == 1);
        Assert.Contains(draws, d => d.category == 7);
    }

    [Fact]
    public void SpaceDuringTheDashCooldownDoesNothing()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Scenes.Do("move 1 0 0.02");
        Scenes.Do("dash");
        Scenes.Do("wait 0.3");
        float x = Player().x;
        Scenes.Do("move 1 0 0.02");
        Scenes.Do("dash");
        Scenes.Do("wait 0.3");
        // The second Space press falls inside the cooldown, so only the 0.2 of walking (0.02 s at
        // 10 m/s) is added.
        Assert.Equal(x + 0.2f, Player().x, 3);
        Scenes.Do("wait 3");
        Scenes.Do("move 1 0 0.02");
        Scenes.Do("dash");
        Scenes.Do("wait 0.3");
        // After the cooldown the dash works again: 4.4–5 units, counting the walk step.
        Assert.InRange(Player().x - x, 4.4, 5);
    }

    [Fact]
    public void CameraStaysInsideTheWallsAndChatStopsMoving()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        // Walking diagonally for 35 s and then the other way for 70 s pushes the camera against
        // opposite corners, where it stops at the fixed limits.
        Scenes.Do("move 1 -1 35");
        Assert.Equal(new Vector3(189.75f, -75.75f, -5), GameObject.Find("Main Camera").transform.position);
        Scenes.Do("move -1 1 70");
        Assert.Equal(new Vector3(-190.75f, 75, -5), GameObject.Find("Main Camera").transform.position);
        // With the chat object active, movement input leaves the player where it is.
        Object.FindObjectOfType<Movement>().chat_manager.SetActive(true);
        Vector3 still = Player();
        Scenes.Do("move 1 0 1");
        Assert.Equal(still, Player());
    }

    [Fact]
    public void SpeedUpgradeLeavesThePlayerSteering()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Take(1, 2);
        Vector3 before = Player();
        Scenes.Do("move 0 1 1");
        // After one speed upgrade, 1 s of upward input covers 10.25 units, and the direction is
        // still kept.
        Assert.Equal(before.y + 10.25f, Player().y, 3);
    }

    [Fact]
    public void DefenceCritAndTheBestScoreKept()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        Movement.defence = 30;
        // Defence 30 absorbs all of a 10-point hit and cuts a 50-point hit to 20, leaving 80–81
        // with regeneration.
        Scenes.Do("hit 10");
        Assert.Equal("100", Shown("HpDisplay"));
        Scenes.Do("hit 50");
        Assert.InRange(int.Parse(Shown("HpDisplay")), 80, 81);
        Movement.critchance = 100;
        // Crit chance 100 always doubles the damage, and 0 never does.
        Assert.Equal(2f, Movement.crit());
        Movement.critchance = 0;
        Assert.Equal(1f, Movement.crit());
        PlayerPrefs.SetInt("highscore", 7);
        PlayerPrefs.SetInt("hightime", 900);
        // The stored best values appear after a short wait.
        Scenes.Do("wait 0.1");
        Assert.Equal("7  hightime: 900", Shown("highscore"));
    }

    [Fact]
    public void DamageTakenFlashesTheVictimTwice()
    {
        if (FreshStart.Elsewhere()) return;
        Battle();
        SpriteRenderer victim = new GameObject("tofu(Clone)").AddComponent<SpriteRenderer>();
        Object.FindObjectOfType<Movement>().StartCoroutine(Movement.DamageTaken(victim.gameObject));
        List<float> alphas = new List<float> { victim.material.color.a };
        for (int i = 0; i < 25; i++)
        {
            Scenes.Do("wait 0.02");
            // Only changes in alpha are recorded, so the sequence shows two dips to 0.7, each
            // followed by a return to 1.
            if (victim.material.color.a != alphas.Last()) alphas.Add(victim.material.color.a);
        }
        Assert.Equal(new[] { 0.7f, 1, 0.7f, 1 }, alphas);
    }
}
