/*
 * Shows an animated loading label, then loads the Battle1 scene after a short random delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadManager : MonoBehaviour
{
    public TMP_Text Loading;

    private void Start()
    {
        StartCoroutine(LoadGame());
        StartCoroutine(ModifyText());
    }

    public IEnumerator LoadGame()
    {
        float time = UnityEngine.Random.Range(1.5f, 2.1f);
        // The delay is 1.5 to 2.1 s, or 1.0 to 1.6 s when low quality is chosen.
        if (NewGameButtons.LowQuality == true) { time = time - 0.5f; }
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("Battle1");
    }

    public IEnumerator ModifyText()
    {
        int alternant = 0;
        // Ten rounds of three steps of about 0.2 s cycle the dots for roughly 6 s, longer than the
        // load delay.
        while(alternant < 10)
        {
            float time = UnityEngine.Random.Range(0.19f, 0.21f);
            yield return new WaitForSeconds(time);
            Loading.SetText("Loading..");
            time = UnityEngine.Random.Range(0.19f, 0.21f);
            yield return new WaitForSeconds(time);
            Loading.SetText("Loading...");
            time = UnityEngine.Random.Range(0.19f, 0.21f);
            yield return new WaitForSeconds(time);
            Loading.SetText("Loading.");
            alternant++;
        }
    }
}
