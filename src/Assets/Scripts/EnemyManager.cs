/*
 * Spawns enemy waves around the player on a timer read from TimeManager.ActualTime. Start hides
 * the templates and runs the intro text. Update starts SpawnWave whenever the elapsed second
 * reaches the next multiple of wavetimes. SpawnWave grows a running enemy count, trickles clones
 * in, then sends a burst and some carrots. It uses EnemyPos for positions and EnemyType to pick
 * tofu or broccoli by wave number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using TMPro;
using System;
using DG.Tweening;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

public class EnemyManager : MonoBehaviour
{
    public GameObject player;
    public GameObject broccoli;
    public GameObject tofu;
    public GameObject carrot;
    public List<Tuple<float, GameObject>> EnemyChances = new List<Tuple<float, GameObject>>();
    public TMP_Text wavedisplay;
    public static int waves = 0;
    public static int wavetimes = 30;
    bool DidTutorialEnd;
    private int addtime;
    public int enemies;
    public void Start()
    {
        addtime = wavetimes;
        // Instantiate copies the templates' inactive state, so each clone is set active after it
        // is created.
        broccoli.SetActive(false);
        tofu.SetActive(false);
        carrot.SetActive(false);
        wavedisplay.SetText("");
        enemies = UnityEngine.Random.Range(4, 7);
        StartCoroutine(DisplayWave());
    }
    
    public IEnumerator DisplayWave()
    {   
        yield return new WaitForSeconds(2);
        Color VictimColor = wavedisplay.faceColor;
        VictimColor.a = 0;
        wavedisplay.faceColor = VictimColor;
        wavedisplay.SetText("You have " + wavetimes + " seconds. Prepare!");
        for (int i = 0; i < 11; i++)
        {
            while (VictimColor.a < 1)
            {
                VictimColor.a = VictimColor.a + 0.01f;
                wavedisplay.faceColor = VictimColor;
                yield return new WaitForSeconds(0.008f);
            }
            while (VictimColor.a > 0.25)
            {
                VictimColor.a = VictimColor.a - 0.01f;
                wavedisplay.faceColor = VictimColor;
                yield return new WaitForSeconds(0.008f);
            }
        }
        while (VictimColor.a > 0)
        {
            VictimColor.a = VictimColor.a - 0.01f;
            wavedisplay.faceColor = VictimColor;
            yield return new WaitForSeconds(0.008f);
        }
        VictimColor.a = 0;
        wavedisplay.faceColor = VictimColor;
        
    }

    public IEnumerator FlickWaves()
    {
        Color VictimColor = wavedisplay.faceColor;
        for (int i = 0; i < 6; i++)
        {
            while (VictimColor.a < 1)
            {
                VictimColor.a = VictimColor.a + 0.01f;
                wavedisplay.faceColor = VictimColor;
                yield return new WaitForSeconds(0.008f);
            }
            while (VictimColor.a > 0.25)
            {
                VictimColor.a = VictimColor.a - 0.01f;
                wavedisplay.faceColor = VictimColor;
                yield return new WaitForSeconds(0.008f);
            }
        }
        while (VictimColor.a > 0)
        {
            VictimColor.a = VictimColor.a - 0.01f;
            wavedisplay.faceColor = VictimColor;
            yield return new WaitForSeconds(0.008f);
        }
    }

   
    public void Update()
    {
        if (DidTutorialEnd == true) { wavedisplay.SetText("Wave " + waves); }
        // addtime moves on by wavetimes at once, so the match holds in only one frame per wave: at
        // 30, 60 and 90 s when wavetimes is 30.
        if (TimeManager.ActualTime == addtime)
        {
            StartCoroutine(FlickWaves());
            DidTutorialEnd = true;
            addtime += wavetimes;
            StartCoroutine(SpawnWave());
        }
    }


    IEnumerator SpawnWave()
    {
        waves++;
        GameObject ist = Instantiate(tofu, EnemyPos(), player.transform.rotation);
        ist.SetActive(true);
        int x = UnityEngine.Random.Range(1, 11);
        // A roll of 1 to 10 adds 1 enemy on 8 to 10, 2 on 5 to 7, 3 on 2 to 4 and 4 on 1; the
        // total is then capped at 154.
        if (x >= 8) { enemies++; } else if (x >= 5) { enemies += 2; } else if (x >= 2) { enemies += 3; } else { enemies += 4; }
        enemies = Mathf.Min(154, enemies);
        int curr = enemies;


        int times = 15;
        while (times >= 0)
        {
            times--;
            // The integer Range excludes its top, so n is always enemies / 18. Over the 16
            // one-second steps, 36 enemies give 2 per step, 32 in all, leaving curr at 4.
            int n = UnityEngine.Random.Range(enemies / 18, (enemies / 18) + 1);
            if (n <= 0) { n = 0; }
            else { curr = curr - n; }
            for (int j = 1; j <= n; j++)
            {
                ist = Instantiate(EnemyType(), EnemyPos(), player.transform.rotation);
                ist.SetActive(true);
            }
            ist.SetActive(true);
            yield return new WaitForSeconds(wavetimes / 30f);
        }

        yield return new WaitForSeconds(2.5f);
        int final = UnityEngine.Random.Range(3,5);
        if (DayNightCycleManager.IsDay == false) { final = final * 2; }
        // Spawns one fewer than the smaller bound, pausing at every fifth. Curr 4, waves 1 and a
        // daytime final of 3 give a bound of 8, so 7 enemies spawn. Night doubles final.
        for (int i = 1; i < Mathf.Min(60 + final, curr + waves + final); i++)
        {
            
            if (i % 5 == 0) { yield return new WaitForSeconds(0.15f); }
            ist = Instantiate(EnemyType(), EnemyPos(), player.transform.rotation);
            ist.SetActive(true);
        }
        yield return new WaitForSeconds(0.3f);
        // One carrot spawns for waves 1 to 19, two from wave 20.
        int amnt = (waves + 20)/20;
        for (int i = 1; i <= amnt; i++)
        {
            ist = Instantiate(carrot, EnemyPos(), player.transform.rotation);
            ist.SetActive(true);
        }
    }


    Vector3 EnemyPos()
    {
        float z1; float z2;
        Vector3 EnemyPosition = new Vector3(player.transform.position.x, player.transform.position.y, 0);
        // Starting on the player forces at least one draw; offsets within 40 by 30 are redrawn
        // until the point is 25 units or more away.
        while (Vector3.Distance(player.transform.position, EnemyPosition) < 25)
        {
            z1 = UnityEngine.Random.Range(-40f, 40f);
            z2 = UnityEngine.Random.Range(-30f, 30f);
            EnemyPosition.x = z1 + player.transform.position.x;
            EnemyPosition.y = z2 + player.transform.position.y;
        }
        return EnemyPosition;
    }
    GameObject EnemyType()
    {
        // Tofu's weight falls by 2 per wave to 10 while broccoli's rises to 90, so the two always
        // sum to 100.
        float chance = Mathf.Max(100-(waves*2), 10);
        float chance2 = Mathf.Min(waves * 2, 90);
        if(EnemyChances.Count > 0) { EnemyChances.Clear(); }
        EnemyChances.Add(Tuple.Create(chance, tofu));
        EnemyChances.Add(Tuple.Create(chance2, broccoli));
        EnemyChances.Sort((p, q) => p.Item1.CompareTo(q.Item1));


        // Sorted ascending, the smaller weight comes first: at wave 10, rolls of 1 to 20 pick
        // broccoli and 21 to 100 pick tofu.
        float x = UnityEngine.Random.Range(1, 101);
        float sum = 0;
        for(int i= 0; i < EnemyChances.Count; i++)
        {
            sum = sum + EnemyChances[i].Item1;
            if (x <= sum) { return EnemyChances[i].Item2; }
        }
        Debug.Log(x+10+sum);
        return null;
    }

}
