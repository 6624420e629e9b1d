/*
 * Scatters the level's props once at scene start and then keeps adding apples over time. Start
 * builds the border walls first, then places an easter egg, barrels, stones, apples, mushrooms and
 * grass in that order. Each prop goes on a whole-number cell drawn at random with x in -200..199
 * and y in -80..79, because Unity's integer Random.Range excludes its upper bound. The static
 * Decorations grid records which cells are taken, so each generator redraws until it finds a free
 * cell, and props placed earlier claim space before the dense grass pass fills the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MapGenerator : MonoBehaviour{
  public GameObject mushroom1;
  public GameObject mushroom2;
  public GameObject mushroom3;

  public GameObject stone1;
  public GameObject stone2;
  public GameObject stone3;
  public GameObject stone4;

  public GameObject grass1;
  public GameObject grass2;
  public GameObject grass3;
  public GameObject grass4;

  public GameObject smallgrass1;
  public GameObject smallgrass2;
  public GameObject smallgrass3;

  public GameObject leaf1;
  public GameObject leaf2;

  public GameObject wall;
  public GameObject verticalwall;
  public GameObject player;
  public GameObject barrel;
  public GameObject barrel2;
  public GameObject apple;
  public GameObject egg1;

  /// <summary>
  /// The cell drawn on MushroomGenerate's previous pass, which the next clustered mushroom is
  /// placed next to. Before the first pass it holds whatever the field was set to, which is 0
  /// unless set in the Inspector.
  /// </summary>
  public int LastX;
  public int LastY;

  /// <summary>
  /// Occupancy grid where 1 means a prop has claimed the cell. Cell (x, y) is stored at [x +
  /// DecorationsOffset, y + DecorationsOffset], so x = -200 maps to index 800, and the ±1
  /// neighbours marked around barrels stay well inside the 2005 bound. Because the field is static,
  /// every instance shares it and its marks outlive any one generator.
  /// </summary>
  public static int [,] Decorations = new int[2005,2005];
  public static int DecorationsOffset = 1000;
  
  private GameObject Ist;
  /// <summary>
  /// Call order matters because each generator only avoids cells marked by the ones before it.
  /// Regenerate places its first apple at once, before its first wait.
  /// </summary>
  void Start(){
    WallGenerate();
    EasterEggs();
    BarrelGenerate();
    StoneGenerate();
    AppleGenerate();
    MushroomGenerate();
    GrassGenerate();
    StartCoroutine(Regenerate());
  }

  void Update(){

  }

  void EasterEggs(){
    print("EggsPlaced");
    //Easter Eggs
    int x = UnityEngine.Random.Range(-200,200);
    int y = UnityEngine.Random.Range(-80,80);
    // Rejects the middle band, so the egg lands only with x in -200..-150 or 150..199. Its own
    // cell is not marked afterwards.
    while(Decorations[x+DecorationsOffset,y+DecorationsOffset] == 1 || (x < 150 && x > -150))
    {
       x = UnityEngine.Random.Range(-200,200);
       y = UnityEngine.Random.Range(-80,80);
    }
    Instantiate(egg1, new Vector3(x,y,10), transform.rotation);
  }

  void AppleGenerate(){
    print("ApplesPlaced");
      // The loop runs i from 0 to 14, which places 15 apples.
      for(int i = 0; i <= 14; i++)
      {
        int x = UnityEngine.Random.Range(-200,200);
        int y = UnityEngine.Random.Range(-80,80);
        // This redraw loop ends because the area has 400 × 160 = 64,000 cells, far more than the
        // few thousand props placed here.
        while(Decorations[x+DecorationsOffset,y+DecorationsOffset] == 1)
        {
           x = UnityEngine.Random.Range(-200,200);
           y = UnityEngine.Random.Range(-80,80);
        }
        Ist = Instantiate(apple, new Vector3(x,y,10), transform.rotation);
        RotateObj(Ist);
        Decorations[x+DecorationsOffset,y+DecorationsOffset] = 1;
      }
  }

  void WallGenerate()
  {
    print("WallsPlaced");
    // Borders
    for(float i = -201; i < 201; i+=4.3f)
    {
      Instantiate(wall, new Vector3(i,80.5f,0.1f), transform.rotation);
      Instantiate(wall, new Vector3(i,-82.5f,-0.5f), transform.rotation);
    }
    for(float i = -81; i < 81; i+=0.5f)
    {
      Instantiate(verticalwall, new Vector3(201,i,-0.5f), transform.rotation);
      Instantiate(verticalwall, new Vector3(-202,i,-0.5f), transform.rotation);
    }
  }

  void RotateObj(GameObject obj)
  {
    // Skipped in low-quality mode. Otherwise Range(1,3) returns 1 or 2, so half of all objects get
    // their x scale negated and appear mirrored.
    if(!NewGameButtons.LowQuality)
    {
      int rand =UnityEngine.Random.Range(1,3);
      Vector3 scale = obj.transform.localScale;
      if(rand == 1)
      {
        scale.x = -scale.x;
      }
      obj.transform.localScale = scale;
    }
  }
  void BarrelGenerate()
  {
    print("BarrelsPlaced");
      for (int i = 0; i <= 72; i++)
        {
          int x2 = UnityEngine.Random.Range(-200,200);
          int y2 = UnityEngine.Random.Range(-80,80);
          int r2 = UnityEngine.Random.Range(1,101);
          while(Decorations[x2+DecorationsOffset,y2+DecorationsOffset] == 1)
          {
            x2 = UnityEngine.Random.Range(-200,200);
            y2 = UnityEngine.Random.Range(-80,80);
          }
          // r2 lies in 1..100. Values 1..10 pick barrel2 (10%) and the other 90 values pick
          // barrel, so Ist always holds the new barrel.
          if(r2 <= 10)
          {
            Ist = Instantiate(barrel2, new Vector3(x2,y2, -0.5f), transform.rotation);
          }
          else if(r2 <=100)
          {
            Ist = Instantiate(barrel, new Vector3(x2,y2, -0.5f), transform.rotation);
          }
          RotateObj(Ist);
          // A barrel claims its own cell plus the four orthogonal neighbours, which keeps other
          // props from touching it.
          Decorations[x2+DecorationsOffset,y2+DecorationsOffset] = 1;
          Decorations[x2+1+DecorationsOffset,y2+DecorationsOffset] = 1;
          Decorations[x2-1+DecorationsOffset,y2+DecorationsOffset] = 1;
          Decorations[x2+DecorationsOffset,y2-1+DecorationsOffset] = 1;
          Decorations[x2+DecorationsOffset,y2+1+DecorationsOffset] = 1;
        }
  }
  /// <summary>
  /// Spawns one apple, waits, then starts a fresh copy of itself, so apples keep appearing for as
  /// long as this component runs coroutines.
  /// </summary>
  IEnumerator Regenerate()
  {
      int appleX= UnityEngine.Random.Range(-200,200);
      int appleY = UnityEngine.Random.Range(-80,80);
      while(Decorations[appleX+DecorationsOffset,appleY+DecorationsOffset] == 1)
      {
        appleX= UnityEngine.Random.Range(-200,200);
        appleY = UnityEngine.Random.Range(-80,80);
      }
      Ist = Instantiate(apple, new Vector3(appleX,appleY, -0.5f), transform.rotation);
      RotateObj(Ist);
    // The delay is 30 - LevelCounter/5 seconds with a floor of 10. Level 1 waits about 30 s, level
    // 50 waits 20 s, and from level 100 on the delay stays at 10 s.
    yield return new WaitForSeconds(Mathf.Max(10, 30 - Movement.LevelCounter/5));
    StartCoroutine(Regenerate());
  }
  void MushroomGenerate()
  {
    print("ShroomsPlaced");
      // Since i runs 0..runs, a normal game makes 221 passes. Low quality divides by 3 with
      // integer division (220 / 3 = 73), which gives 74 passes.
      int runs = 220;
      if(NewGameButtons.LowQuality)
      {
        runs /= 3;
      }
      for (int i = 0; i <= runs; i++)
        {
          int r2 = UnityEngine.Random.Range(1,101);
          int x2 = UnityEngine.Random.Range(-200,200);
          int y2 = UnityEngine.Random.Range(-80,80);
          while(Decorations[x2+DecorationsOffset,y2+DecorationsOffset] == 1)
          {
            x2 = UnityEngine.Random.Range(-200,200);
            y2 = UnityEngine.Random.Range(-80,80);
          }
          // Range(1,40) yields 1..39, so 10 out of 39 passes try the cell diagonally next to the
          // previous pass's drawn cell instead of the fresh x2, y2.
          if(UnityEngine.Random.Range(1,40) <= 10)
          {
            int outx = UnityEngine.Random.Range(1,2);
            int outy = UnityEngine.Random.Range(1,2);
            // Up to 10 redraws are allowed. If the target is still taken, skip reaches 0 and this
            // pass places nothing.
            int skip = 10;
            while(Decorations[LastX+outx+DecorationsOffset,LastY+outy+DecorationsOffset] == 1)
            {
              outx = UnityEngine.Random.Range(1,2);
              outy = UnityEngine.Random.Range(1,2);
              skip--;
              if(skip == 0)
              {
                break;
              }
            }
            if(skip != 0)
            {
              // Mushroom type follows r2: 1..40 gives mushroom1, 41..80 gives mushroom2 and
              // 81..100 gives mushroom3, a 40/40/20 split.
              if(r2 <= 40)
              {
                Ist = Instantiate(mushroom1, new Vector3(LastX+outx,LastY+outy,10), transform.rotation);
              }
              else if(r2 <= 80)
              {
                Ist = Instantiate(mushroom2, new Vector3(LastX+outx,LastY+outy,10), transform.rotation);
              }
              else if(r2 <= 100)
              {
                Ist = Instantiate(mushroom3, new Vector3(LastX+outx,LastY+outy,10), transform.rotation);
              }
              RotateObj(Ist);
              Decorations[LastX+outx+DecorationsOffset,LastY+outy+DecorationsOffset] = 1;
            }
          }
          else
          {
            if(r2 <= 40)
            {
              Ist = Instantiate(mushroom1, new Vector3(x2,y2,10), transform.rotation);
            }
            else if(r2 <= 80)
            {
              Ist = Instantiate(mushroom2, new Vector3(x2,y2,10), transform.rotation);
            }
            else if(r2 <= 100)
            {
              Ist = Instantiate(mushroom3, new Vector3(x2,y2,10), transform.rotation);
            }
            RotateObj(Ist);
            Decorations[x2+DecorationsOffset,y2+DecorationsOffset] = 1;
          }
          // Updated on every pass, including clustered ones, so the next cluster is anchored on
          // the cell this pass drew.
          LastX = x2;
          LastY = y2;
        }
  }
  void StoneGenerate()
  {
    print("StonesPlaced");
    int nstones = 180;
    for (int i = 0; i <= nstones; i++)
    {
      int r2 = UnityEngine.Random.Range(1,101);
      int x2 = UnityEngine.Random.Range(-200,200);
      int y2 = UnityEngine.Random.Range(-80,80);
      while(Decorations[x2+DecorationsOffset,y2+DecorationsOffset] == 1)
      {
        x2 = UnityEngine.Random.Range(-200,200);
        y2 = UnityEngine.Random.Range(-80,80);
      }
      // Stone type follows r2 in 30/30/30/10 bands, and only stone2 is placed at z 10. Stones are
      // never mirrored by RotateObj.
      if(r2 <= 30)
      {
        Ist = Instantiate(stone1, new Vector3(x2,y2, -0.5f), transform.rotation);
      }
      else if(r2 <= 60)
      {
        Ist = Instantiate(stone2, new Vector3(x2,y2,10), transform.rotation);
      }
      else if(r2 <= 90)
      {
        Ist = Instantiate(stone3, new Vector3(x2,y2, -0.5f), transform.rotation);
      }
      else if(r2 <= 100)
      {
        Ist = Instantiate(stone4, new Vector3(x2,y2, -0.5f), transform.rotation);
      }
      Decorations[x2+DecorationsOffset,y2+DecorationsOffset] = 1;
      // Only stone2 also claims its four neighbours the way a barrel does; every other stone takes
      // just its own cell.
      if(r2 > 30 && r2 <= 60)
        {
          Decorations[x2+1+DecorationsOffset,y2+DecorationsOffset] = 1;
          Decorations[x2-1+DecorationsOffset,y2+DecorationsOffset] = 1;
          Decorations[x2+DecorationsOffset,y2-1+DecorationsOffset] = 1;
          Decorations[x2+DecorationsOffset,y2+1+DecorationsOffset] = 1;
        }
    }
  }
  void GrassGenerate()
  {
    print("GrassAndLeavesPlaced");
      int r2, x2, y2;
      // A normal game makes 2,324 passes (i from 0 to 2323). Low quality gives 2323 / 3 = 774, so
      // 775 passes.
      int grsCount = 2323;
      if(NewGameButtons.LowQuality)
      {
        grsCount /= 3;
      }
      for (int i = 0; i <= grsCount; i++)
        {
          r2 = UnityEngine.Random.Range(1,101);
          x2 = UnityEngine.Random.Range(-200,200);
          y2 = UnityEngine.Random.Range(-80,80);
          while(Decorations[x2+DecorationsOffset,y2+DecorationsOffset] == 1)
          {
            x2 = UnityEngine.Random.Range(-200,200);
            y2 = UnityEngine.Random.Range(-80,80);
          }
          // How r2 splits: grass1 to grass4 take 14 values each (1..56) and smallgrass1 takes 14
          // (57..70). smallgrass2 and smallgrass3 take 13 each (71..96), and leaf1 and leaf2 take
          // 2 each (97..100).
          if(r2 <= 14)
          {
            Ist = Instantiate(grass1, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 28)
          {
            Ist = Instantiate(grass2, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 42)
          {
            Ist = Instantiate(grass3, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 56)
          {
            Ist = Instantiate(grass4, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 70)
          {
            Ist = Instantiate(smallgrass1, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 83)
          {
            Ist = Instantiate(smallgrass2, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 96)
          {
            Ist = Instantiate(smallgrass3, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 98)
          {
            Ist = Instantiate(leaf1, new Vector3(x2,y2,10), transform.rotation);
          }
          else if(r2 <= 100)
          {
            Ist = Instantiate(leaf2, new Vector3(x2,y2,10), transform.rotation);
          }
          RotateObj(Ist);
          Decorations[x2+DecorationsOffset,y2+DecorationsOffset] = 1;
        }
  }
}
