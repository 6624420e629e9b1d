using UnityEngine;

// The xp orbs' flight to the player; the game sets how fast they fly.
public class XpAI : MonoBehaviour
{
    public static float xpspeed;
}
