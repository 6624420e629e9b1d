/*
 * Drives the player character: each physics step it reads input to move and dash, and moves the
 * camera to the player's position, clamped to the map's limits. It also tracks health,
 * regeneration, experience and level. Most player stats are static, so other scripts can read and
 * change them directly. For example, TakeDamage lowers the shared health, and SpawnXP clones
 * pickup templates that Start finds and hides, so Start must run before any SpawnXP call. When
 * xpcount reaches the threshold, UpdateXp raises the level and runs StartShuffle, which draws
 * three distinct upgrade offers through Shuffle and pauses time to show the cards. Update
 * refreshes bars and text every frame, loads the main screen at zero health and saves high scores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;


// ################################################
//    variables
public class Movement : MonoBehaviour
{

    /// <summary>
    /// Base movement speed; techspeed holds the speed actually applied, and CharacterMove treats
    /// techspeed == speed as "not dashing".
    /// </summary>
    public static float speed = 10;
    /// <summary>
    /// Static initializers run once, when the class is first used, so these use the difficulty at
    /// that moment; difficulty 2 gives 60 + 40 = 100 hp.
    /// </summary>
    public static float health = 60 + NewGameButtons.difficulty*20, maxhealth = 60 + NewGameButtons.difficulty*20;
    /// <summary>
    /// critchance is a percentage compared against a roll of 1 to 100 in crit(), so 1 means a 1%
    /// chance.
    /// </summary>
    public static float critmultiplier = 2f, critchance = 1f;
    /// <summary>
    /// Hit points per second. RegenHealth heals regenmultiplier hp every (1/regen)*regenmultiplier
    /// seconds; difficulty 2 gives 1.0, one hp per second.
    /// </summary>
    public static float regen = 0.8f + NewGameButtons.difficulty/10f;
    /// <summary>
    /// Experience needed for the next level; UpdateXp subtracts it from xpcount and then grows it.
    /// </summary>
    private int LevelThreshold = 10;
    public static float defence = 0;
    /// <summary>
    /// xpcount is compared with LevelThreshold; xprange is only shown here, as "Magnetism".
    /// </summary>
    public static float xprange = 1.5f, xpcount = 0.0f;
    /// <summary>
    /// Hit points added per regeneration tick; RegenHealth raises it once ticks get shorter than
    /// 0.02 s.
    /// </summary>
    public int regenmultiplier = 1;
    public static int LevelCounter = 1;
    /// <summary>
    /// Category and type of each of the three offered cards, written by Shuffle(card) for cards 1,
    /// 2 and 3.
    /// </summary>
    public static int UpgradeCategory1 = 0, UpgradeCategory2 = 0, UpgradeCategory3 = 0;
    public static int UpgradeType1 = 0, UpgradeType2 = 0, UpgradeType3 = 0;
    /// <summary>
    /// Cap on how many attacks can be owned; Shuffle uses it to stop offering new attacks.
    /// </summary>
    private static int max_attacks = 5;
    public GameObject Camera;
    public GameObject PlayerBack;
    public GameObject PlayerEyes;
    public GameObject BaseAttack;
    public GameObject Shot;
    public GameObject rain;
    public GameObject ring;
    public GameObject XpFill;
    public GameObject HpBarfill;
    public GameObject pause;
    public GameObject XpUnFill;
    public GameObject HpBarUnfill;
    public GameObject DashSensor;
    /// <summary>
    /// Set by UpdateXp while a level-up is in progress, so further experience can't start a second
    /// one.
    /// </summary>
    public static bool IsUpgrading = false;
    public TMP_Text FullDisplay;
    public TMP_Text StatDisplay;
    public TMP_Text XpDisplay;
    public TMP_Text LevelDisplay;
    public TMP_Text FPSDisplay;
    public TMP_Text CoordsDisplay;
    public TMP_Text HpDisplay;
    /// <summary>
    /// Start records these before DisplayBars rescales the fills, and the saved scales are used as
    /// full-bar widths.
    /// </summary>
    private Vector3 XPPos;
    private Vector3 HPPos;
    private Vector3 HPScale;
    private Vector3 XPScale;
    /// <summary>
    /// Templates found by name in Start and hidden; SpawnXP clones and activates them.
    /// </summary>
    public static GameObject xp;
    public static GameObject bigxp;
    /// <summary>
    /// Applied to DamageAura's sprite every frame in Update.
    /// </summary>
    private static Color aura;
    public GameObject BackgroundBlack;
    public GameObject Upgrade1;
    public GameObject Upgrade2;
    public GameObject Upgrade3;
    public GameObject DashParticles;
    public bool DoHeal;

    public AudioClip LevelUP;

    public GameObject chat_manager;
    /// <summary>
    /// DashSpeed multiplies speed, DashDuration is the dash length in seconds, and DashCooldown is
    /// the wait in seconds before the next dash.
    /// </summary>
    public static float DashCooldown = 3, DashSpeed = 2, DashDuration = 0.2f;
    /// <summary>
    /// True from the start of a dash until its cooldown ends. It blocks new dashes and hides
    /// DashParticles.
    /// </summary>
    public bool DoDash;
    public float techspeed;

    /// <summary>
    /// Kept between physics steps so a dash continues in the direction it started.
    /// </summary>
    private Vector3 movement;
    /// <summary>
    /// Latched in Update and cleared in FixedUpdate, so a key press that falls between physics
    /// steps is not lost.
    /// </summary>
    private bool DashPressed;

    public static GameObject DamageAura;

    // ################################################
    //    functions

    void Start()
    {
        // Starts in the non-dashing state that CharacterMove checks for.
        techspeed = speed;
        Upgrading.Reset_Abilities();
        // GameObject.Find only returns active objects, so both templates must be active in the
        // scene when Start runs. They are hidden here so only their clones appear.
        xp = GameObject.Find("xp");
        bigxp = GameObject.Find("bigxp");
        xp.SetActive(false);
        bigxp.SetActive(false);
        if (NewGameButtons.LowQuality)
        {
            // Low quality drops the background parts of both bars.
            Destroy(XpUnFill); Destroy(HpBarUnfill);
        }
        XPPos = XpFill.transform.position;
        HPPos = HpBarfill.transform.position;
        HPScale = HpBarfill.transform.localScale;
        XPScale = XpFill.transform.localScale;
        // These coroutines run for the lifetime of this component.
        StartCoroutine(FPS());
        StartCoroutine(Coords());
        StartCoroutine(RegenHealth());

        // Integer Random.Range excludes its maximum, so x lies in -30..29 and y in -12..11.
        int random1 = Random.Range(-30, 30); int random2 = Random.Range(-12, 12);
        gameObject.transform.position = new Vector3(random1, random2, 0);
        // Marks the spawn cell and its four neighbours in Decorations. DecorationsOffset turns
        // world coordinates into indices, and with x as low as -31 the offset must be at least 31.
        MapGenerator.Decorations[random1 + MapGenerator.DecorationsOffset, random2 + MapGenerator.DecorationsOffset] = 1;
        MapGenerator.Decorations[random1 + 1 + MapGenerator.DecorationsOffset, random2 + MapGenerator.DecorationsOffset] = 1;
        MapGenerator.Decorations[random1 - 1 + MapGenerator.DecorationsOffset, random2 + MapGenerator.DecorationsOffset] = 1;
        MapGenerator.Decorations[random1 + MapGenerator.DecorationsOffset, random2 - 1 + MapGenerator.DecorationsOffset] = 1;
        MapGenerator.Decorations[random1 + MapGenerator.DecorationsOffset, random2 + 1 + MapGenerator.DecorationsOffset] = 1;

        // Physics tuning applies only if the object has a Rigidbody or Collider.
        Rigidbody cRigidbody = GetComponent<Rigidbody>();
        if (cRigidbody != null)
        {
            cRigidbody.solverIterations = 10;
            cRigidbody.solverVelocityIterations = 10;
            cRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            cRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        }
        Collider cCollider = GetComponent<Collider>();
        if (cCollider != null)
        {
            // Each player gets its own new material rather than a shared one.
            PhysicMaterial material = new PhysicMaterial();
            material.dynamicFriction = 0.6f;
            material.staticFriction = 0.6f;
            material.bounciness = 0.2f;
            cCollider.material = material;
        }
        
    }

    void Update()
    {
        // |= keeps the press until FixedUpdate clears it. Presses are ignored while timeScale is
        // 0, as on the upgrade screen.
        DashPressed |= Input.GetKeyDown(KeyCode.Space) && Time.timeScale > 0;
    if (DamageAura != null)
        {
            DamageAura.GetComponent<SpriteRenderer>().color = aura;
        }

        DisplayBars();
        StatsDisplay();
        UpdateXp();

        // Static stats keep their values when the scene is loaded again.
        if (health <= 0)
        {
            SceneManager.LoadScene("Main Screen");
        }
        // Runs every frame and writes PlayerPrefs each time.
        SetHighScore();
    }

    void SetHighScore()
    {
        // Keeps the larger of the stored value and the current one; the score stored is waves
        // minus one.
        int score = PlayerPrefs.GetInt("highscore");
        int stime = PlayerPrefs.GetInt("hightime");
        if (EnemyManager.waves - 1 > score)
        {
            score = EnemyManager.waves - 1;
        }
        if (TimeManager.ActualTime > stime)
        {
            stime = TimeManager.ActualTime;
        }
        PlayerPrefs.SetInt("highscore", score);
        PlayerPrefs.SetInt("hightime", stime);
    }

    void FixedUpdate()
    {
        // While chat_manager is active the player doesn't move, but a pending dash press is still
        // discarded.
        if (!chat_manager.activeSelf)
        {
            CharacterMove();
        }
        DashPressed = false;
    }

    /// <summary>
    /// Draws one random (category, upgrade) offer and stores it in the given card's slots. Any pick
    /// at its cap restarts the whole draw, category included.
    /// </summary>
    public static void Shuffle(int card)
    {
        int category;
        int upgrade = 0;
        while(true)
        {
            // With a roll of 1 to 100, rolls up to 20 give category 1 and rolls above 20 up to 25
            // give category 6. Rolls above that go to orbs or attacks.
            float gener = Random.Range(1f, 100f);
            if(gener <= 20)
            {
                category = 1;
            }
            else if (gener <= 25)
            {
                category = 6;
            }
            else
            {
                // The orb band narrows as attacks are owned: with AttackNumber 3 it is 36, so
                // rolls above 25 up to 61 give category 2.
                float orbChance = (6-IconManager.AttackNumber)*12f;
                if(gener <= 25 + orbChance)
                {
                    category = 2;
                }
                else if(IconManager.AttackNumber < max_attacks)
                {
                    // Below max_attacks any attack category in Attack_idx can be offered. At the
                    // cap, only owned ones from AttacksList indices 1..AttackNumber are offered.
                    int i = Random.Range(0, IconManager.Attack_idx.Length);
                    category = IconManager.Attack_idx[i];
                }
                else
                {
                    int i = Random.Range(1, IconManager.AttackNumber+1);
                    category = IconManager.AttacksList[i];
                }
            }
            if(category == 1)
            {
                // Integer Random.Range excludes the maximum, so this gives types 1 to 7.
                upgrade = Random.Range(1, 8);
            }
            if (category == 2)
            {
                upgrade = Random.Range(1, 5);
            }
            else if (category == 3)
            {
                // An attack not yet owned (upg[x,1] is 0) can only be offered as type 1, its
                // unlock. Once it is owned, only its later types are offered.
                if (Upgrading.upg[3, 1] == 0)
                {
                    upgrade = 1;
                }
                else
                {
                    upgrade = Random.Range(2, 6);
                }
            }
            else if (category == 4)
            {
                if (Upgrading.upg[4, 1] == 0)
                {
                    upgrade = 1;
                }
                else
                {
                    upgrade = Random.Range(2, 6);
                }
            }
            else if (category == 5)
            {
                if (Upgrading.upg[5, 1] == 0)
                {
                    upgrade = 1;
                }
                else
                {
                    upgrade = Random.Range(2,5);
                }
            }
            else if (category == 6)
            {
                upgrade = Random.Range(1, 3);
            }
            else if (category == 7)
            {
                if (Upgrading.upg[7, 1] == 0)
                {
                    upgrade = 1;
                }
                else
                {
                    upgrade = Random.Range(2, 5);
                }
            }
            else if(category == 8)
            {
                if (Upgrading.upg[8, 1] == 0)
                {
                    upgrade = 1;
                }
                else
                {
                    upgrade = Random.Range(2, 6);
                }
            }

            //See if it is upgradable
            if(category == 1)
            {
                // Each continue redraws from the start. In category 1, types 1, 2, 3 and 6 have no
                // cap here.
                if (upgrade == 4 && Upgrading.upg[1, 4] >= 14)
                    continue;
                if (upgrade == 5 && Upgrading.upg[1, 5] >= 12)
                    continue;
                if (upgrade == 7 && Upgrading.upg[1, 7] >= 10)
                    continue;
                break;
            }
            else if(category == 2)
            {
                if (upgrade == 1 && Upgrading.upg[2, 1] >= 5)
                    continue;
                if (upgrade == 2 && Upgrading.upg[2, 2] >= 4)
                    continue;
                if (upgrade == 3 && Upgrading.upg[2, 3] >= 3)
                    continue;
                if (upgrade == 4 && Upgrading.upg[2, 4] >= 2)
                    continue;
                break;
            }
            else if (category == 3)
            {
                if (upgrade == 1 && Upgrading.upg[3, 1] >= 1)
                    continue;
                if (upgrade == 2 && Upgrading.upg[3, 2] >= 4)
                    continue;
                if (upgrade == 3 && Upgrading.upg[3, 3] >= 2)
                    continue;
                if (upgrade == 4 && Upgrading.upg[3, 4] >= 4)
                    continue;
                if (upgrade == 5 && Upgrading.upg[3, 5] >= 4)
                    continue;
                // Offers to unlock a new attack are rejected once max_attacks attacks are owned.
                if(upgrade == 1 && IconManager.AttackNumber >= max_attacks)
                    continue;
                break;
            }
            else if (category == 4)
            {
                if (upgrade == 1 && Upgrading.upg[4, 1] >= 1)
                    continue;
                if (upgrade == 2 && Upgrading.upg[4, 2] >= 4)
                    continue;
                if (upgrade == 3 && Upgrading.upg[4, 3] >= 4)
                    continue;
                if (upgrade == 4 && Upgrading.upg[4, 4] >= 3)
                    continue;
                if (upgrade == 5 && Upgrading.upg[4, 5] >= 3)
                    continue;
                if(upgrade == 1 && Upgrading.upg[4, 1] >= 1)
                    continue;
                if(upgrade == 1 && IconManager.AttackNumber >= max_attacks)
                    continue;
                break;
            }
            else if (category == 5)
            {
                if (upgrade == 1 && Upgrading.upg[5, 1] >= 1)
                    continue;
                if (upgrade == 2 && Upgrading.upg[5, 2] >= 4)
                    continue;
                if (upgrade == 3 && Upgrading.upg[5, 3] >= 6)
                    continue;
                if (upgrade == 4 && Upgrading.upg[5, 4] >= 4)
                    continue;
                if(upgrade == 1 && IconManager.AttackNumber >= max_attacks)
                    continue;
                break;
            }
            else if(category == 6)
            {
                if (upgrade == 1 && Upgrading.upg[6, 1] >= 3)
                    continue;
                if (upgrade == 2 && Upgrading.upg[6, 2] >= 3)
                    continue;
                break;
            }
            else if (category == 7)
            {
                if (upgrade == 1 && Upgrading.upg[7, 1] >= 1)
                    continue;
                if (upgrade == 2 && Upgrading.upg[7, 2] >= 6)
                    continue;
                if (upgrade == 3 && Upgrading.upg[7, 3] >= 4)
                    continue;
                if (upgrade == 4 && Upgrading.upg[7, 4] >= 4)
                    continue;
                if(upgrade == 1 && IconManager.AttackNumber >= max_attacks)
                    continue;
                break;
            }
            else if (category == 8)
            {
                if (upgrade == 1 && Upgrading.upg[8, 1] >= 1)
                    continue;
                if (upgrade == 2 && Upgrading.upg[8, 2] >= 5)
                    continue;
                if (upgrade == 3 && Upgrading.upg[8, 3] >= 4)
                    continue;
                if (upgrade == 4 && Upgrading.upg[8, 4] >= 3)
                    continue;
                if (upgrade == 5 && Upgrading.upg[8, 5] >= 2)
                    continue;
                if(upgrade == 1 && IconManager.AttackNumber >= max_attacks)
                    continue;
                break;
            }
        }
        // Card numbers other than 1 to 3 discard the draw.
        if (card == 1)
        {
            UpgradeCategory1 = category;
            UpgradeType1 = upgrade;
        }
        else if (card == 2)
        {
            UpgradeCategory2 = category;
            UpgradeType2 = upgrade;
        }
        else if (card == 3)
        {
            UpgradeCategory3 = category;
            UpgradeType3 = upgrade;
        }
    }

    public IEnumerator StartShuffle()
    {
        Shuffle(1);
        Shuffle(2);
        Shuffle(3);
        // Redraws all three cards until no two share the same category and type.
        while ((UpgradeCategory1 == UpgradeCategory2 && UpgradeType1 == UpgradeType2) ||
            (UpgradeCategory2 == UpgradeCategory3 && UpgradeType2 == UpgradeType3) ||
            (UpgradeCategory3 == UpgradeCategory1 && UpgradeType3 == UpgradeType1))
        {
            Shuffle(1);
            Shuffle(2);
            Shuffle(3);
        }
        // After the wait it shows the cards. Setting timeScale to 0 freezes gameplay and
        // scaled-time coroutines until it is restored.
        yield return new WaitForSeconds(0.001f);
        BackgroundBlack.SetActive(true);
        Time.timeScale = 0;
        Upgrade1.SetActive(true);
        Upgrade2.SetActive(true);
        Upgrade3.SetActive(true);
        // The pause control is hidden while the cards are open.
        pause.SetActive(false);
    }

    public void UpdateXp()
    {
        // Surplus experience carries over. If it covers several levels, each one waits until
        // IsUpgrading is cleared.
        if (xpcount >= LevelThreshold && !IsUpgrading)
        {
            IsUpgrading = true;
            xpcount -= LevelThreshold;
            // Integer arithmetic: 10 becomes 10 + (10-0)*10/100 = 11, and 100 becomes 100 +
            // (10-1)*100/100 = 109. The percentage step falls as the threshold grows.
            LevelThreshold = LevelThreshold + ((10 - (LevelThreshold / 51)) * LevelThreshold) / 100;
            LevelCounter++;
            SoundFXManager.instance.PlaySoundFXClip(LevelUP, transform, 0.6f);

            // SoundFXManager.instance must exist before a level-up, or this method fails before
            // the shuffle starts.
            StartCoroutine(StartShuffle());

            //Reset speed in case it got modified during dash
            techspeed = speed;
        }
    }

    /// <summary>
    /// Rebuilds every text each frame from AttackController's statics and the prefabs' current
    /// scales.
    /// </summary>
    void StatsDisplay()
    {
        //Wepons damage and cooldown
        FullDisplay.SetText("Candy Bomb Damage: " + AttackController.CandyBombDamage.ToString()
            + "\nCandy Bomb Cooldown: " + AttackController.CandyBombCooldown.ToString()
            + "\nCandy Bomb Drops: " + AttackController.CandyBombDrops.ToString()
            + "\n\nFire Ring Size: " + ring.transform.localScale.x.ToString()
            + "\nFire Ring Power: " + AttackController.FirePulsePower.ToString()
            + "\nFire Ring Damage: " + AttackController.FirePulseDamage.ToString()
            + "\n\nRain Size: " + rain.transform.localScale.x.ToString()
            + "\nRain Intensity: " + (AttackController.RainPower*10).ToString() + "drops/s"
            + "\nRain speed: " + AttackController.RainSpeed.ToString() + "m/s"
            + "\nRain damage: " + AttackController.RainDamage.ToString()
            + "\n\nShot size: " + Shot.transform.localScale.x.ToString()
            + "\nShot Cooldown: " + AttackController.ShotCooldown.ToString() + "s"
            + "\nShot Amount: " + AttackController.ShotAmount.ToString()
            + "\nShot Damage: " + AttackController.ShotDamage.ToString()
            + "\n\nDagger Directions: " + AttackController.DaggerDirection.ToString()
            + "\nDagger Pulses: " + AttackController.DaggerAmount.ToString()
            + "\nDagger Cooldown: " + decimal.Round((decimal)AttackController.DaggerCooldown, 2).ToString() + "s"
            + "\nDagger Damage: " + decimal.Round((decimal)AttackController.DaggerDamage, 2).ToString()
            + "\n\nOrb Count: " + (Upgrading.upg[2, 4] + 1).ToString()
            + "\nOrb Speed: " + decimal.Round((decimal)(AttackController.OrbitSpeed), 2).ToString() + "m/s"
            + "\nOrb Size: " + decimal.Round((decimal)BaseAttack.transform.localScale.x, 2).ToString()
            + "\nOrb Damage: " + AttackController.OrbitDamage.ToString() + "\n"
            , true);

        StatDisplay.SetText("Speed: " + decimal.Round((decimal)(speed), 2).ToString() + "m/s"
            + "\n\nRegen: " + regen.ToString() + "hp/s"
            + "\n\nMax Health: " + maxhealth.ToString() + "hp"
            + "\n\nCrit Chance : " + decimal.Round((decimal)(critchance), 2).ToString() + "%"
            + "\n\nCrit Multiplier : " + decimal.Round((decimal)(critmultiplier), 2).ToString() + "x"
            + "\n\nDefence: " + defence.ToString()
            + "\n\nMagnetism: " + xprange.ToString() + " m"
            , true);

        XpDisplay.SetText("Xp: " + xpcount.ToString() + "/" + LevelThreshold.ToString(), true);
        HpDisplay.SetText(health.ToString(), true);
        LevelDisplay.SetText(LevelCounter.ToString(), true);
        // Shrinks the level number once it has three or four digits so it still fits.
        if(LevelCounter >= 1000)
        {
            LevelDisplay.fontSize = 15f;
        }
        else if(LevelCounter >= 100)
        {
            LevelDisplay.fontSize = 18f;
        }
        // The particles show that a dash is available.
        if (DoDash == false)
        {
            DashParticles.SetActive(true);
        }
        else
        {
            DashParticles.SetActive(false);
        }
    }

    void CharacterMove()
    {
        // Get movement induced by player
        float moveHorizontal = Input.GetAxis("Horizontal");
        // GetAxis returns smoothed values between -1 and 1.
        float moveVertical = Input.GetAxis("Vertical");

        // Check if dash
        if((Input.GetKeyDown(KeyCode.Space) || DashPressed) && DoDash == false)
        {
            // GetKeyDown is unreliable inside FixedUpdate, so the latched DashPressed from Update
            // is also accepted.
            DoDash = true;
            // StopDash restores techspeed after DashDuration.
            techspeed = speed * DashSpeed;
            StartCoroutine(StopDash());
        }

        //animation updates
        if(moveVertical > 0)
        {
            // Moving upward shows the back sprite; any other input shows the eyes.
            PlayerBack.SetActive(true);
            PlayerEyes.SetActive(false);
        }
        else
        {
            PlayerBack.SetActive(false);
            PlayerEyes.SetActive(true);
        }

        // Get max movement (can be normalized to 1 if it exceeds)
        // Reset movement to old if currently dashing
        if (techspeed == speed)
        {
            // Input is read only when not dashing, so a dash keeps its starting direction. The
            // equality holds because techspeed is always set from speed exactly.
            movement = new Vector3(moveHorizontal, moveVertical, 0f);
        }
        if (movement.magnitude >= 1)
        {
            // Caps diagonal input: (1,1) has magnitude 1.41 and becomes (0.71,0.71). Smaller input
            // is kept for slow movement.
            movement.Normalize();
        }

        // Move character
        transform.Translate(movement * techspeed * Time.deltaTime);
        Vector3 temp = transform.position;

        // Check if inside walls and make camera follow
        if (temp.y > 75)
        {
            // The clamped copy is written only to the camera, so these limits stop the camera at
            // the map edges while the player's own position is left as moved.
            temp.y = 75;            //N Wall
        }
        if (temp.y < -75.75)
        {
            temp.y = -75.75f;       //S Wall
        }
        if (temp.x > 189.75)
        {
            temp.x = 189.75f;       //E Wall
        }
        if (temp.x < -190.75)
        {
            temp.x = -190.75f;      //W  Wall
        }
        // Keeps the camera at z -5, off the sprites' plane.
        temp.z = -5;
        Camera.transform.position = temp;
    }

    // Dash Cooldown
    IEnumerator StopDash()
    {
        // The dash lasts DashDuration, then the cooldown starts.
        yield return new WaitForSeconds(DashDuration);
        techspeed = speed;
        float time = DashCooldown;
        while (time > 0)
        {
            RectTransform t = DashSensor.GetComponent<RectTransform>();
            Vector2 changerect = t.sizeDelta;
            // Sensor width grows from 0 to 45 as the cooldown runs out; halfway through it is
            // 22.5.
            changerect.x = 45 - (time/DashCooldown)*(45);
            t.sizeDelta = changerect;
            float cur_time = Time.deltaTime;
            // Waits about one frame and subtracts that frame's length from the remaining time.
            yield return new WaitForSeconds(cur_time);
            time -= cur_time;
        }
        // Only here does a new dash become possible.
        DoDash = false;
    }

    void DisplayBars()
    {
        Vector3 temp = XpFill.transform.localScale;
        // Fill width is the progress fraction capped at 1; 5 of 10 xp gives half of the saved full
        // width.
        temp.x = System.Math.Min(1, xpcount / LevelThreshold)*XPScale.x;
        XpFill.transform.localScale = temp;

        Vector3 thealth = HpBarfill.transform.localScale;
        thealth.x = System.Math.Min(1, health/maxhealth)*HPScale.x;
        HpBarfill.transform.localScale = thealth;
    }

    // ################################################
    //    static functions

    public static IEnumerator DamageTaken(GameObject victim)
    {
        // Flashes the victim's alpha to 0.7 and back twice over about 0.4 s. The null checks stop
        // the loop if the victim is destroyed while the coroutine waits.
        Renderer renderer = victim.GetComponent<Renderer>();
        if(renderer != null)
        {
            Color VictimColor = renderer.material.color;
            for(int i=1; i<=2; i++)
            {
                if (renderer == null)
                    break;
                VictimColor.a = 0.7f;
                renderer.material.color = VictimColor;
                yield return new WaitForSeconds(0.1f);
                if (renderer == null)
                    break;
                VictimColor.a = 1f;
                renderer.material.color = VictimColor;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    public static void SpawnXP(int amount, Vector3 pos)
    {
        // Each big orb counts as five: 13 xp spawns 2 big and 3 small orbs. Each lands within 1.1
        // units of pos at z -0.6.
        int lower = amount % 5, higher = amount / 5;
        for(int i=1; i<=lower; i++)
        {
            float random1 = Random.Range(-1.1f, 1.1f);
            float random2 = Random.Range(-1.1f, 1.1f);
            GameObject vv = Instantiate(xp, new Vector3(pos.x + random1, pos.y + random2, -0.6f), xp.transform.rotation);
            vv.SetActive(true);
        }
        for (int i = 1; i <= higher; i++)
        {
            float random1 = Random.Range(-1.1f, 1.1f);
            float random2 = Random.Range(-1.1f, 1.1f);
            GameObject vv = Instantiate(bigxp, new Vector3(pos.x + random1, pos.y + random2, -0.6f), bigxp.transform.rotation);
            vv.SetActive(true);
        }
    }
    public IEnumerator RegenHealth()
    {
        // Heals one tick, waits, then starts a fresh copy of itself instead of looping.
        if (health < maxhealth)
        {
            health += regenmultiplier;
        }
        yield return new WaitForSeconds((1 / regen) * regenmultiplier);
        // Once ticks would be under 0.02 s (regen above 50), more hp is healed per tick with
        // longer waits. This keeps the rate near regen hp per second.
        if((1 / regen) * regenmultiplier < 0.02f)
        {
            regenmultiplier += 1;
        }
        StartCoroutine(RegenHealth());
    }
    public static float crit()
    {
        // Rolls 1 to 100; with critchance 25.5 rolls 1 to 25 crit, a 25% chance.
        int num = Random.Range(1, 101);
        if(num <= critchance)
        {
            return critmultiplier;
        }
        return 1f;
    }

    public static void TakeDamage(float dmg)
    {
        // Defence is subtracted flat and damage never goes negative: 10 damage against 3 defence
        // removes 7, and 2 against 3 removes nothing.
        health -= Mathf.Max(0, dmg - defence);
    }

    // ################################################
    //    coroutines

    // Update fps display every second
    IEnumerator FPS()
    {
        while (true)
        {
            // Measures a single frame's rate, not an average. WaitForSeconds uses scaled time, so
            // the display doesn't update while timeScale is 0.
            fps = (1f / Time.unscaledDeltaTime);
            FPSDisplay.SetText(decimal.Round((decimal)fps, 0).ToString() + " fps", true);
            yield return new WaitForSeconds(1);
        }
    }

    // Update coords display every 0.1 seconds
    IEnumerator Coords()
    {
        while (true)
        {
            // Shows position rounded to whole units.
            CoordsDisplay.SetText("X: " + decimal.Round((decimal)gameObject.transform.position.x, 0).ToString() +
                "  Y: " + decimal.Round((decimal)gameObject.transform.position.y, 0).ToString(), true);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Last rate sampled by FPS.
    /// </summary>
    private float fps;

}
