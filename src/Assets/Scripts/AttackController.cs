/*
 * Holds the player's attack stats as public static fields, so they belong to the class rather than
 * to any component instance and read as zero until something assigns them.
 */
using UnityEngine;

// The player's attacks: the stats that Upgrading sets and the stats panel shows.
public class AttackController : MonoBehaviour
{
    public static int DaggerDirection, DaggerLevel, DaggerDamage, DaggerAmount;
    public static float DaggerCooldown, DaggerSpeed;
    public static int OrbitDamage;
    public static float OrbitSpeed;
    /// <summary>
    /// Unlike the dagger's, the shot's cooldown and speed are whole numbers.
    /// </summary>
    public static int ShotLevel, ShotDamage, ShotAmount, ShotCooldown, ShotSpeed;
    public static int RainLevel, RainPower;
    public static float RainDamage, RainSpeed;
    public static int PulseLevel;
    public static float FirePulseDamage, FirePulsePower;
    public static int CandyBombLevel, CandyBombDamage, CandyBombDrops;
    public static float CandyBombCooldown;
}
