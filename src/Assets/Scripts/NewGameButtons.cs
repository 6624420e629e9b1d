using UnityEngine;

// The main menu's buttons (the menu is not part of this code): the choices the game reads.
public class NewGameButtons : MonoBehaviour
{
    public static int difficulty;
    public static bool LowQuality;
}
