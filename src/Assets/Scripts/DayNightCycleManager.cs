/*
 * Runs a repeating day and night cycle for two 2D lights and a sun object, with every period
 * scaled by EnemyManager.wavetimes. Start copies the sun light's colour and both intensities into
 * the public fields, then starts three coroutines that tween those fields with DOTween. Update
 * writes the fields back to the lights each frame. ChangeSun flips the static IsDay, which
 * ChangeLight and EnemyManager both read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class DayNightCycleManager : MonoBehaviour
{
    public UnityEngine.Rendering.Universal.Light2D Sun;
    public UnityEngine.Rendering.Universal.Light2D map;
    public GameObject sun;
    public GameObject player;
    public float cg;
    public float cb;
    public float ca;
    public float ci;
    public float truei;
    public static bool IsDay = true;

    private void Update()
    {
        var k = Sun.color;
        k.g = cg;
        k.b = cb;
        k.a = ca;
        // Red stays at 1 while green, blue and alpha are tweened, so the sun light turns red and
        // fades toward night.
        k.r = 1;
        Sun.intensity = ci;
        Sun.color = k;
        map.intensity = truei;
    }
    private void Start()
    {
        cg = Sun.color.g;
        cb = Sun.color.b;
        ca = Sun.color.a;
        ci = Sun.intensity;
        truei = map.intensity;
        StartCoroutine(MoveSun());
        StartCoroutine(ChangeSun());
        StartCoroutine(ChangeLight());
    }

    public IEnumerator MoveSun()
    {
        // With wavetimes 30 each wait is 150 s: the sun rises to y 300, then sinks toward x -2000
        // and holds. It then jumps to x 2000 and holds again, and a new coroutine repeats the 600
        // s loop.
        sun.transform.DOMoveY(300, EnemyManager.wavetimes*5);
        sun.transform.DOMoveX(0, EnemyManager.wavetimes*5);
        yield return new WaitForSeconds(EnemyManager.wavetimes * 5);
        sun.transform.DOMoveY(0, EnemyManager.wavetimes * 5);
        sun.transform.DOMoveX(-2000, EnemyManager.wavetimes * 5);
        yield return new WaitForSeconds(EnemyManager.wavetimes * 5);
        yield return new WaitForSeconds(EnemyManager.wavetimes * 5);
        var vect = sun.transform.position;
        vect.x = 2000;
        sun.transform.position = vect;
        yield return new WaitForSeconds(EnemyManager.wavetimes * 5);
        StartCoroutine(MoveSun());
    }
    public IEnumerator ChangeSun()
    {
        while (true)
        {
            // Waits of 8 and then 2 wavetimes give a toggle every 300 s at wavetimes 30, the first
            // at 240 s.
            yield return new WaitForSeconds(EnemyManager.wavetimes * 8);
            if (IsDay == true)
            {
                IsDay = false;
                DOTween.To(() => cg, x => cg = x, 0f, EnemyManager.wavetimes * 2);
                DOTween.To(() => cb, x => cb = x, 0f, EnemyManager.wavetimes * 2);
                DOTween.To(() => ca, x => ca = x, 0f, EnemyManager.wavetimes * 3.2f);
                DOTween.To(() => ci, x => ci = x, 3f, EnemyManager.wavetimes * 1.5f);
            }
            else if (IsDay == false)
            {
                IsDay = true;
                DOTween.To(() => cg, x => cg = x, 1f, EnemyManager.wavetimes * 2);
                DOTween.To(() => cb, x => cb = x, 1f, EnemyManager.wavetimes * 2);
                DOTween.To(() => ca, x => ca = x, 1f, EnemyManager.wavetimes * 3.2f);
                DOTween.To(() => ci, x => ci = x, 0.5f, EnemyManager.wavetimes * 1.5f);
            }
            yield return new WaitForSeconds(EnemyManager.wavetimes*2);
        }
    }

    public IEnumerator ChangeLight()
    {
        while (true)
        {
            // This uses the same 10-wavetimes period offset to 9, so it runs one wavetimes after
            // each toggle and sees the new IsDay.
            yield return new WaitForSeconds(EnemyManager.wavetimes * 9);
            if (IsDay == false)
            {
                DOTween.To(() => truei, x => truei = x, 0.1f, EnemyManager.wavetimes * 2);
            }
            else
            {
                DOTween.To(() => truei, x => truei = x, 0.6f, EnemyManager.wavetimes * 2);

            }
            yield return new WaitForSeconds(EnemyManager.wavetimes);
        }
    }
}
