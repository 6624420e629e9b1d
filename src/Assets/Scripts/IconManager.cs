/*
 * Shows one icon and level number per attack in a HUD row, reading levels from Upgrading.upg.
 * Start finds the icons by name and hides all but the orb. Each Update recomputes the levels,
 * places any newly unlocked icon in the next slot and refreshes the texts. The icon fields and
 * AttackNumber are static, so the slot counter is shared across instances.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IconManager : MonoBehaviour
{
    public static int[] AttacksList = new int[6];
    public static int[] Attack_idx = new int[] {3, 4, 5, 7, 8};
    public static GameObject OrbIcon = null;

    public static GameObject DaggerIcon = null;
    public static GameObject ShotIcon = null;
    public static GameObject LavaRainIcon = null;
    public static GameObject FireRingIcon = null;
    public static GameObject CandyBombIcon = null;
    public static int AttackNumber = 1;

    public TMP_Text OrbText;
    public TMP_Text DaggerText;
    public TMP_Text ShotText;
    public TMP_Text LavaRainText;
    public TMP_Text FireRingText;
    public TMP_Text CandyBombText;


    private void Start()
    {
        OrbIcon = GameObject.Find("OrbIcon");

        DaggerIcon = GameObject.Find("DaggerIcon");
        DaggerIcon.SetActive(false);

        ShotIcon = GameObject.Find("ShotIcon");
        ShotIcon.SetActive(false);

        LavaRainIcon = GameObject.Find("LavaRainIcon");
        LavaRainIcon.SetActive(false);

        FireRingIcon = GameObject.Find("FireRingIcon");
        FireRingIcon.SetActive(false);

        CandyBombIcon = GameObject.Find("CandyBombIcon");
        CandyBombIcon.SetActive(false);
    }


    public void Update()
    {
        SetDisplayIcons();
    }

    public void LoadIcon(GameObject icon)
    {
        Vector3 vect = OrbIcon.transform.position;
        // Slots are spaced a 25.5th of the screen width to the right of the orb icon. On a 2550 px
        // screen the first unlocked attack sits 100 px right and the second 200 px.
        vect.x = vect.x + Screen.width / 25.5f * AttackNumber;
        icon.transform.position = vect;
        icon.SetActive(true);
        AttackNumber++;
    }

    public void SetDisplayIcons()
    {
        // Each level sums one row of upgrade flags. The orb adds 1 because it is owned from the
        // start, while the other attacks show 0 until bought.
        int orbLevel = Upgrading.upg[2, 1] + Upgrading.upg[2, 2] + Upgrading.upg[2, 3] + Upgrading.upg[2, 4] + 1;
        int daggerLevel = Upgrading.upg[3, 1] + Upgrading.upg[3, 2] + Upgrading.upg[3, 3] + Upgrading.upg[3, 4] + Upgrading.upg[3, 5];
        int shotLevel = Upgrading.upg[4, 1] + Upgrading.upg[4, 2] + Upgrading.upg[4, 3] + Upgrading.upg[4, 4] + Upgrading.upg[4, 5];
        int lavaRainLevel = Upgrading.upg[5, 1] + Upgrading.upg[5, 2] + Upgrading.upg[5, 3] + Upgrading.upg[5, 4];
        int fireRingLevel = Upgrading.upg[7, 1] + Upgrading.upg[7, 2] + Upgrading.upg[7, 3] + Upgrading.upg[7, 4];
        int candyBombLevel = Upgrading.upg[8, 1] + Upgrading.upg[8, 2] + Upgrading.upg[8, 3] + Upgrading.upg[8, 4] + Upgrading.upg[8, 5];

        // An icon is placed only when its level is exactly 1 and it is still hidden. It therefore
        // takes one slot in the order attacks are unlocked and is not moved again.
        if (daggerLevel == 1 && DaggerIcon.activeSelf == false) { LoadIcon(DaggerIcon); }
        if (shotLevel == 1 && ShotIcon.activeSelf == false) { LoadIcon(ShotIcon); }
        if (lavaRainLevel == 1 && LavaRainIcon.activeSelf == false) { LoadIcon(LavaRainIcon); }
        if (fireRingLevel == 1 && FireRingIcon.activeSelf == false) { LoadIcon(FireRingIcon); }
        if (candyBombLevel == 1 && CandyBombIcon.activeSelf == false) { LoadIcon(CandyBombIcon); }
            
        OrbText.SetText(orbLevel.ToString());
        DaggerText.SetText(daggerLevel.ToString());
        ShotText.SetText(shotLevel.ToString());
        LavaRainText.SetText(lavaRainLevel.ToString());
        FireRingText.SetText(fireRingLevel.ToString());
        CandyBombText.SetText(candyBombLevel.ToString());
    }
}
