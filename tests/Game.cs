using System.Linq;
using UnityEngine;
using Xunit;

// The tests' side of the example: what the screen shows, and the player's hand on the cards.
static class Game
{
    // A new start of the game, through the Loading scene into Battle1.
    public static void Battle(bool low = false)
    {
        Scenes.Start(low);
        // Longer than the 2.1 s the loading test allows for reaching Battle1.
        Scenes.Do("wait 2.2");
        Assert.Equal("Battle1", Scenes.Current);
    }

    // The line of `show` that starts with the name, less the name.
    public static string Shown(string name)
    {
        return Scenes.Show().Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "))?.Substring(name.Length + 2);
    }

    // How many active objects of that name `show` counts.
    public static int Count(string name)
    {
        string entry = Shown("objects").Split(", ").FirstOrDefault(e => e.StartsWith(name + " x"));
        // Entries read "name xN": "apple(Clone) x17" gives 17.
        return entry == null ? 0 : int.Parse(entry.Substring(name.Length + 2));
    }

    public static Vector3 Player() { return GameObject.Find("Player").transform.position; }

    // Picks up xp until the cards show, puts the upgrade on card 1 as Shuffle would, and clicks it.
    public static string Take(int category, int type)
    {
        while (GameObject.Find("Upgrade1") == null)
        {
            Scenes.Do("xp 1");
        }
        Movement.UpgradeCategory1 = category;
        Movement.UpgradeType1 = type;
        // One frame passes so the shown title follows the category and type set above.
        Scenes.Do("wait 0.02");
        string title = Shown("Title1");
        Scenes.Do("click 1");
        return title;
    }
}
