/*
 * Applies level-up upgrade cards and resets all run stats. One instance sits on each of three
 * cards tagged Upgrade1, Upgrade2 and Upgrade3. Every frame each card copies the category and type
 * that Movement holds for its slot and rewrites its title and description. When Ugrade is called
 * for a card, it routes to a per-category method that changes static fields on Movement,
 * AttackController or XpAI, or an object's scale. It then counts the pick in upg, hides all three
 * cards and resumes time. Reset_Abilities returns those same statics to their starting values for
 * a new run.
 */
using UnityEngine;
using TMPro;
public class Upgrading : MonoBehaviour
{
    /// <summary>
    /// The objects whose transform scale the size upgrades grow: the three orbit orbs, the shot,
    /// the rain, the fire ring and the candy bomb explosion.
    /// </summary>
    public GameObject Orb1, Orb2, Orb3, Upgrade, shot, rain, pulse, candybomb_exp;
    public GameObject Upgrade1, Upgrade2, Upgrade3;
    public TMP_Text UpTitle;
    public TMP_Text UpDesc;
    public GameObject BackgroundBlack;
    public GameObject pause;
    /// <summary>
    /// Counts how many times each upgrade was taken, indexed [category, type]. Ugrade adds one
    /// after applying an upgrade, and both indices must lie in 0..104.
    /// </summary>
    public static int[,] upg = new int[105,105];
    /// <summary>
    /// Category numbers are 1 player stats, 2 orbs, 3 daggers, 4 powershot, 5 rain, 6 dash, 7 fire
    /// ring and 8 candy bomb. Type selects the stat within the category, and category 0 matches no
    /// branch.
    /// </summary>
    public int UpgradeCategory = 0, UpgradeType = 0;
    /// <summary>
    /// Starts at 0.45, gains 0.11 with each fire ring size upgrade and is set back to 0.45 by
    /// Reset_Abilities.
    /// </summary>
    public static float ringoffset = 0.45f;
    /// <summary>
    /// Clears every cell of upg; Reset_Abilities calls it so pick counts start from zero.
    /// </summary>
    public static void MakeArrayZero()
    {
    for (int i = 0; i < 105; i++)
     {
       for (int j = 0; j < 105; j++)
       {
        upg[i,j] = 0;
       }
     }
    }
    /// <summary>
    /// Static fields keep their values across scene loads, so a new run that skipped this would
    /// inherit the last run's numbers. It restores base player stats, each attack's starting
    /// damage, cooldown and amount, unlock levels of 0, the time and wave counters, XP 0 and level
    /// 1.
    /// </summary>
    public static void Reset_Abilities()
    {
        Movement.speed = 10;
        Movement.health = 100;
        Movement.maxhealth = 100;
        Movement.critmultiplier = 2;
        Movement.critchance = 1;
        Movement.regen = 1;
        Movement.defence = 0;
        Movement.xprange = 1.5f;
        XpAI.xpspeed = 10f;
        MakeArrayZero();
        AttackController.DaggerDirection = 0;
        AttackController.DaggerLevel = 0;
        AttackController.DaggerDamage = 3;
        AttackController.DaggerAmount = 3;
        AttackController.DaggerCooldown = 2.5f;
        AttackController.DaggerSpeed = 18;
        AttackController.OrbitDamage = 10;
        AttackController.OrbitSpeed = 4;
        AttackController.ShotLevel = 0;
        AttackController.ShotDamage = 28;
        AttackController.ShotAmount = 1;
        AttackController.ShotCooldown = 8;
        AttackController.ShotSpeed = 22;
        AttackController.RainLevel = 0;
        AttackController.RainDamage = 0.4f;
        AttackController.RainSpeed = 15;
        AttackController.RainPower = 4;
        Movement.DashCooldown = 3;
        Movement.DashSpeed = 2;
        Movement.DashDuration = 0.2f;
        AttackController.PulseLevel = 0;
        AttackController.FirePulseDamage = 1.5f;
        AttackController.FirePulsePower = 0.2f;
        ringoffset = 0.45f;
        AttackController.CandyBombLevel = 0;
        AttackController.CandyBombDamage = 20;
        AttackController.CandyBombCooldown = 4;
        AttackController.CandyBombDrops = 1;
        TimeManager.time = 0.5f;
        EnemyManager.waves = 0;
        // Empties every attack icon slot and points AttackNumber back at slot 1, which is where
        // the next unlock records itself.
        for(int i = 0; i < IconManager.AttacksList.Length; i++)
        {
            IconManager.AttacksList[i] = 0;
        }
        Movement.xpcount = 0;
        Movement.LevelCounter = 1;
        IconManager.AttackNumber = 1;
    }
    /// <summary>
    /// A card with none of the three tags keeps its previous values. Because this runs every frame,
    /// the text follows a new choice as soon as Movement's slot values change.
    /// </summary>
    public void Update()
    {
        if(gameObject.CompareTag("Upgrade1"))
        {
            UpgradeCategory = Movement.UpgradeCategory1;
            UpgradeType = Movement.UpgradeType1;
        }
        else if(gameObject.CompareTag("Upgrade2"))
        {
            UpgradeCategory = Movement.UpgradeCategory2;
            UpgradeType = Movement.UpgradeType2;
        }
        else if(gameObject.CompareTag("Upgrade3"))
        {
            UpgradeCategory = Movement.UpgradeCategory3;
            UpgradeType = Movement.UpgradeType3;
        }
        ShowText();
    }
    /// <summary>
    /// A category and type pair with no branch here leaves the previous title and description in
    /// place.
    /// </summary>
    public void ShowText()
    {
        // Main
        if(UpgradeCategory == 1)
        {
            // max health
            if(UpgradeType == 1)
            {
                 UpTitle.SetText("Max Health");
                 UpDesc.SetText("Increases your health by 20%");
            }
            // speed
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Speed");
                UpDesc.SetText("Increases your speed by 0.25 m/s");
            }
            // regen
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Health Regen");
                UpDesc.SetText("Increases your health regeneration by 20%");
            }
            // crit chance
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Crit Hit Rate");
                UpDesc.SetText("Increases your critical hit chance by 1%");
            }
            // crit mult
            else if(UpgradeType == 5)
            {
                UpTitle.SetText("Crit Hit Damage");
                UpDesc.SetText("Increases your critical hit damage multiplier by 0.1x");
            }
            // Defence
            else if(UpgradeType == 6)
            {
                UpTitle.SetText("Defense");
                UpDesc.SetText("Increases your defense by 3");
            }
            //Magnetism
            else if(UpgradeType == 7)
            {
                UpTitle.SetText("Magnetism");
                UpDesc.SetText("Increases your Magnetism by 0.25 m");
            }
        }
        // Orbiting Orb attack
        else if(UpgradeCategory == 2)
        {
            // damage
            if(UpgradeType == 1)
            {
                UpTitle.SetText("Orb Damage");
                UpDesc.SetText("Your orb's damage is increased by 2");
            }
            // speed
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Orb Speed");
                UpDesc.SetText("Your orb's speed is increased by 0.5 m/s");
            }
            // scale
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Orb Scale");
                UpDesc.SetText("Your orb's scale is increased by 0.15 on both axis");
            }
            // number of orbs
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Number of Orbs");
                UpDesc.SetText("You now have one more orb");
            }
        }
        // Daggers attacks (up dagger, front dagger and back dagger)
        else if(UpgradeCategory == 3)
        {
            // Initial Unlock
            if(UpgradeType == 1)
            {
                // In categories 3, 4, 5, 7 and 8, type 1 is the unlock; the other types only
                // improve an attack.
                UpTitle.SetText("UNLOCK DAGGERS");
                UpDesc.SetText("Unlocks the daggers, a set of knives thrown in a fixed direction at constant intervals");
            }
            // dmg
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Dagger Damage");
                UpDesc.SetText("Increases each dagger's damage by 1");
            }
            // amount
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Dagger Pulses");
                UpDesc.SetText("Increases the number of daggers per pulse by 1");
            }
            // cooldown
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Dagger Cooldown");
                UpDesc.SetText("Daggers fire 0.3 seconds faster");
            }
            // directions
            else if(UpgradeType == 5)
            {
                UpTitle.SetText("Number of Directions");
                UpDesc.SetText("Adds more Dagger Waves in different directions");
            }
        }
        // Shotgun attacks (random directions with big dmg)
        else if(UpgradeCategory == 4)
        {
            // Initial Unlock
            if(UpgradeType == 1)
            {
                UpTitle.SetText("UNLOCK POWERSHOT");
                UpDesc.SetText("Unlocks the Powershot, a powerful randomized attack that deals huge damage to whoever gets hit");
            }
            // scale
            if(UpgradeType == 2)
            {
                UpTitle.SetText("Shot Size");
                UpDesc.SetText("Increases shot's size by 1 on both axis");
            }
            // dmg
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Shot Damage");
                UpDesc.SetText("Increases the shot's damage by 3");
            }
            // cd
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Shot Cooldown");
                UpDesc.SetText("The PowerShot fires 1 seconds faster");
            }
            // amount
            else if(UpgradeType == 5)
            {
                UpTitle.SetText("Shot Amount");
                UpDesc.SetText("The PowerShot fires one more time in a random direction");
            }
        }
        // Acid Rain
        else if(UpgradeCategory == 5)
        {
            // Initial Unlock
            if(UpgradeType == 1)
            {
                UpTitle.SetText("UNLOCK LAVA RAIN");
                UpDesc.SetText("Unlocks the Lava Rain, an acid passive attack that deals chip damage to enemies");
            }
            // dmg
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Rain Damage");
                UpDesc.SetText("Increases the damage of each drop by 0.25");
            }
            // speed
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Rain Intensity");
                UpDesc.SetText("Increases the rain's intensity by 10 drops/second");
            }
            // scale
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Rain Size");
                UpDesc.SetText("Increases size of each drop by 1 on both axis");
            }
        }
        // Active Abilities
        else if(UpgradeCategory == 6)
        {
            // Decrease Dash cooldown
            if(UpgradeType == 1)
            {
                UpTitle.SetText("Dash Cooldown");
                UpDesc.SetText("Decreases Dash cooldown by 0.5s");
            }
            // Increase Dash Duration
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Dash Length");
                UpDesc.SetText("Increases Dash length by 10% of original power");
            }
        }
        else if(UpgradeCategory == 7)
        {
            // Initial Unlock
            if(UpgradeType == 1)
            {
                UpTitle.SetText("UNLOCK FIRE RING");
                UpDesc.SetText("Unlocks the Fire Ring, a fire aura that deals fire damage to enemies around you");
            }
            // Fire Ring Size
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Fire Ring Size");
                UpDesc.SetText("Increases the ring's size by 0.5m");
            }
            // Fire Ring Damage
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Fire Ring Damage");
                UpDesc.SetText("Increases Fire Ring's damage by 0.25/interval");
            }
            // Fire Ring Cooldown
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Fire Ring Cooldown");
                UpDesc.SetText("Enemies damage interval is decreased by 0.02s");
            }
        }
        else if(UpgradeCategory == 8)
        {
            // Initial Unlock
            if(UpgradeType == 1)
            {
                UpTitle.SetText("UNLOCK CANDY BOMB");
                UpDesc.SetText("Unlocks the Candy Bomb, a sweet bomb that deals huge AOE and is randomly thrown on the battlefield");
            }
            // Bomb Damage
            else if(UpgradeType == 2)
            {
                UpTitle.SetText("Candy Bomb Damage");
                UpDesc.SetText("Increases the bomb's damage by 5");
            }
            // Bomb Cooldown
            else if(UpgradeType == 3)
            {
                UpTitle.SetText("Candy Bomb Cooldown");
                UpDesc.SetText("Decreases the bomb's cooldown by 0.5s");
            }
            // Bomb Size
            else if(UpgradeType == 4)
            {
                UpTitle.SetText("Candy Bomb Size");
                UpDesc.SetText("Increases the bomb's size by 2 on both axis");
            }
            // Bomb Drops
            else if(UpgradeType == 5)
            {
                UpTitle.SetText("Candy Bomb Drops");
                UpDesc.SetText("Increases the number of Candy bombs dropped at a time by 1");
            }
        }
    }
    /// <summary>
    /// Dispatches on category to the method that applies the change. A category of 0 or above 8
    /// changes nothing but is still counted below.
    /// </summary>
    public void Ugrade()
    {
        if(UpgradeCategory == 1)
        {
            UpgradeMain();
        }
        else if(UpgradeCategory == 2)
        {
            UpgradeBaseAttack();
        }
        else if(UpgradeCategory == 3)
        {
            UpgradeDaggers();
        }
        else if(UpgradeCategory == 4)
        {
            UpgradeShot();
        }
        else if(UpgradeCategory == 5)
        {
            UpgradeRain();
        }
        else if(UpgradeCategory == 6)
        {
            UpgradeActives();
        }
        else if(UpgradeCategory == 7)
        {
            UpgradePulse();
        }
        else if(UpgradeCategory == 8)
        {
            UpgradeBomb();
        }
        // The pick is counted after the change is applied. A category or type outside 0..104 would
        // throw here, before the cards are hidden and time resumes.
        upg[UpgradeCategory,UpgradeType] = upg[UpgradeCategory,UpgradeType] + 1;
        // Closes the choice: the three cards and the black backdrop are hidden and the pause
        // object is reactivated. timeScale returns to 1 so game time runs again, and IsUpgrading
        // is cleared.
        Upgrade1.SetActive(false);
        Upgrade2.SetActive(false);
        Upgrade3.SetActive(false);
        BackgroundBlack.SetActive(false);
        pause.SetActive(true);
        Time.timeScale = 1f;
        Movement.IsUpgrading = false;
    }
    public void UpgradeMain()
    {
        if(UpgradeType == 1)
        {
            // Adds a rounded fifth of max health, so 100 becomes 120 and then 144. Current health
            // is not changed here.
            Movement.maxhealth = Movement.maxhealth + Mathf.Round(Movement.maxhealth/5);
        }
        else if (UpgradeType == 2)
        {
            Movement.speed = Movement.speed + 0.25f;
            // The new speed is also copied into the techspeed field of the Movement instance that
            // FindObjectOfType returns.
            FindObjectOfType<Movement>().techspeed = Movement.speed;
        }
        else if (UpgradeType == 3)
        {
            // Adds a fifth of the current regen, rounded to two decimals by decimal.Round. For
            // example, 1 becomes 1.2, then 1.44, then 1.44 + 0.29 = 1.73.
            Movement.regen = Movement.regen + (float)decimal.Round((decimal)Movement.regen/5, 2);
        }
        else if (UpgradeType == 4)
        {
            Movement.critchance = Movement.critchance + 1;
        }
        else if (UpgradeType == 5)
        {
            Movement.critmultiplier = Movement.critmultiplier + 0.1f;
        }
        else if (UpgradeType == 6)
        {
            Movement.defence = Movement.defence + 3;
        }
        else if (UpgradeType == 7)
        {
            // Magnetism raises XP pickup range by 0.25 and also raises XpAI.xpspeed by 0.5.
            Movement.xprange = Movement.xprange + 0.25f;
            XpAI.xpspeed = XpAI.xpspeed + 0.5f;
        }
    }
    public void UpgradeBaseAttack()
    {
        if(UpgradeType == 1)
        {
            // Orb damage goes from the base 10 to 12; the speed type adds 0.5 to the base 4.
            AttackController.OrbitDamage = AttackController.OrbitDamage + 2;
        }
        if(UpgradeType == 2)
        {
            AttackController.OrbitSpeed = AttackController.OrbitSpeed + 0.5f;
        }
        if(UpgradeType == 3)
        {
            // All three orbs receive Orb1's enlarged scale, so they match afterwards even if they
            // differed before. An x scale of 1 becomes 1.15, and z is left alone.
            Vector3 scale = Orb1.transform.localScale;
            scale.x += 0.15f;
            scale.y += 0.15f;
            Orb1.transform.localScale = scale;
            Orb2.transform.localScale = scale;
            Orb3.transform.localScale = scale;
        }
    }
    public void UpgradeDaggers()
    {
        if(UpgradeType == 1)
        {
            AttackController.DaggerLevel = AttackController.DaggerLevel + 1;
            // Unlocking writes code 3, the dagger category number, into the icon slot at
            // AttackNumber. Shot, rain, fire ring and bomb store 4, 5, 7 and 8 the same way.
            IconManager.AttacksList[IconManager.AttackNumber] = 3;
        }
        if(UpgradeType == 2)
        {
            AttackController.DaggerDamage = AttackController.DaggerDamage + 1;
        }
        if(UpgradeType == 3)
        {
            // More daggers per pulse also makes each dagger faster: 3 daggers at speed 18 become 4
            // daggers at speed 21.
            AttackController.DaggerAmount = AttackController.DaggerAmount + 1;
            AttackController.DaggerSpeed += 3f;
        }
        if(UpgradeType == 4)
        {
            // Subtracts 0.3 with no lower bound in this method, so the starting 2.5 s becomes 2.2
            // s and reaches 0.1 s after eight picks.
            AttackController.DaggerCooldown = AttackController.DaggerCooldown - 0.3f;
        }
        if(UpgradeType == 5)
        {
            AttackController.DaggerDirection = AttackController.DaggerDirection + 1;
        }
    }
    public void UpgradeShot()
    {
        if(UpgradeType == 1)
        {
            AttackController.ShotLevel = AttackController.ShotLevel + 1;
            IconManager.AttacksList[IconManager.AttackNumber] = 4;
        }
        if(UpgradeType == 2)
        {
            // Grows the shot object's x and y scale by 1 each and leaves z unchanged.
            Vector3 scale = shot.transform.localScale;
            scale.x = scale.x + 1;
            scale.y = scale.y + 1;
            shot.transform.localScale = scale;
        }
        if(UpgradeType == 3)
        {
            AttackController.ShotDamage = AttackController.ShotDamage + 3;
        }
        if(UpgradeType == 4)
        {
            // The cooldown drops by 1 per pick, so the starting 8 reaches 1 after seven picks.
            AttackController.ShotCooldown = AttackController.ShotCooldown - 1;
        }
        if(UpgradeType == 5)
        {
            AttackController.ShotAmount = AttackController.ShotAmount + 1;
        }
    }
    public void UpgradeRain()
    {
        if(UpgradeType == 1)
        {
            AttackController.RainLevel = AttackController.RainLevel + 1;
            IconManager.AttacksList[IconManager.AttackNumber] = 5;
        }
        if(UpgradeType == 2)
        {
            AttackController.RainDamage = AttackController.RainDamage + 0.25f;
        }
        if(UpgradeType == 3)
        {
            // Intensity raises RainPower by 1 and RainSpeed by 1.2 together, so the base 4 and 15
            // become 5 and 16.2.
            AttackController.RainPower = AttackController.RainPower + 1;
            AttackController.RainSpeed = AttackController.RainSpeed + 1.2f;
        }
        if(UpgradeType == 4)
        {
            Vector3 scale = rain.transform.localScale;
            scale.x = scale.x + 1;
            scale.y = scale.y + 1;
            rain.transform.localScale = scale;
        }
    }
    public void UpgradeActives()
    {
        if(UpgradeType == 1)
        {
            // Each pick takes 0.5 off the starting 3 s: 2.5, then 2, and so on.
            Movement.DashCooldown = Movement.DashCooldown - 0.5f;
        }
        if(UpgradeType == 2)
        {
            // Each pick adds 10% of the starting values set by Reset_Abilities: 0.2 on a DashSpeed
            // of 2 and 0.02 on a DashDuration of 0.2.
            Movement.DashSpeed = Movement.DashSpeed + 0.2f;
            Movement.DashDuration = Movement.DashDuration + 0.02f;
        }
    }
    public void UpgradePulse()
    {
        if(UpgradeType == 1)
        {
            AttackController.PulseLevel = AttackController.PulseLevel + 1;
            IconManager.AttacksList[IconManager.AttackNumber] = 7;
        }
        // Types are tested in the order 1, 3, 4, 2, but only one can match, so the order has no
        // effect.
        if(UpgradeType == 3)
        {
            AttackController.FirePulseDamage = AttackController.FirePulseDamage + 0.25f;
        }
        if(UpgradeType == 4)
        {
            // Lowers FirePulsePower by 0.02 per pick, so the starting 0.2 reaches 0.1 after five
            // picks.
            AttackController.FirePulsePower = AttackController.FirePulsePower - 0.02f;
        }
        if(UpgradeType == 2)
        {
            Vector3 scale = pulse.transform.localScale;
            scale.x = scale.x + 0.5f;
            scale.y = scale.y + 0.5f;
            // Ring scale and ringoffset move together: two size picks add 1.0 to the x and y scale
            // and take ringoffset from 0.45 to 0.67.
            ringoffset = ringoffset + 0.11f;
            pulse.transform.localScale = scale;
        }
    }
    public void UpgradeBomb()
    {
        if(UpgradeType == 1)
        {
            AttackController.CandyBombLevel = AttackController.CandyBombLevel + 1;
            IconManager.AttacksList[IconManager.AttackNumber] = 8;
        }
        // Damage adds 5 (the base 20 becomes 25) and cooldown drops by 0.5 (4 becomes 3.5). Size
        // adds 2 to the explosion's x and y scale, and drops raise the bombs per throw from 1 to
        // 2.
        if(UpgradeType == 2)
        {
            AttackController.CandyBombDamage = AttackController.CandyBombDamage + 5;
        }
        if(UpgradeType == 3)
        {
            AttackController.CandyBombCooldown = AttackController.CandyBombCooldown - 0.5f;
        }
        if(UpgradeType == 4)
        {
            Vector3 scale = candybomb_exp.transform.localScale;
            scale.x = scale.x + 2;
            scale.y = scale.y + 2;
            candybomb_exp.transform.localScale = scale;
        }
        if(UpgradeType == 5)
        {
            AttackController.CandyBombDrops = AttackController.CandyBombDrops + 1;
        }
    }
}
