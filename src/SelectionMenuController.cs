/*
 * Sets up the scene's look when it starts. With SelectedLevel 0 it always uses Timeline index 1
 * and clear weather; otherwise it picks one of four environment indices at random. Each
 * environment applies a texture set to the shared materials, then a random time index and a random
 * weather index. The texture methods write into the Material assets referenced here, so every
 * renderer that shares them changes at once. The weather method then sets global fog, sun
 * intensity and the particle objects, and may overwrite the time that was set just before it.
 */
using UnityEngine;

public class SelectionMenuController : MonoBehaviour
{
    public uSkyManager usky;

    public Material RainyClouds;

    public Material SunnyClouds;


    public GameObject[] RainParticles;

    public GameObject SnowParticles;

    public GameObject FallingLeafParticles;

    public GameObject DirtParticles;

    public GameObject[] ThunderStorm;

    public Material[] Trees;

    public Material WallMaterial;

    public Material CliffMaterial;

    public Material GroundMat;

    public Material RoadMat;

    public Texture GenericWallTexture;

    public Texture[] SummerRoadTexture;

    public Texture SummerGroundTexture;

    public Texture SummerCliffTexture;

    public Texture[] SummerTrees;

    public Texture DirtRoadTexture;

    public Texture DirtGroundTexture;

    public Texture DirtCliffTexture;






    void Start()
    {
        // GetInt returns 0 when the key was never saved, so a first run takes this fixed branch.
        if(PlayerPrefs.GetInt("SelectedLevel") == 0)
        {
            TimeLine(1);
            WeatherSelection(0);
        }
        else
        {
            // The int overload of Random.Range excludes its upper bound, so this yields 0 to 3 and
            // never reaches the default case of SelectEnvironment.
            int randomEnvironment = Random.Range(0, 4);

            SelectEnvironment(randomEnvironment);
        }
    }


    void Update()
    {
        
    }


    void SelectEnvironment(int i)
    {
        // These give a time of 0–3 and a weather of 0–2, matching the cases of TimeLine and
        // WeatherSelection. Each case calls TimeLine before WeatherSelection, so rainy weather (1)
        // can replace the chosen time with 6.3.
        int randomTime = Random.Range(0, 4);
        int randomWeather = Random.Range(0, 3);
        switch (i)
        {
            // Cases 0, 2 and 3 all apply the summer set and only case 1 uses dirt textures, so
            // dirt comes up about one time in four.
            case 0:
                SummerTexture();
                TimeLine(randomTime);
                WeatherSelection(randomWeather);
                break;

            case 1:
                DirtTexture();
                TimeLine(randomTime);
                WeatherSelection(randomWeather);
                break;

            case 2:
                SummerTexture();
                TimeLine(randomTime);
                WeatherSelection(randomWeather);
                break;

            case 3:
                SummerTexture();
                TimeLine(randomTime);
                WeatherSelection(randomWeather);
                break;

            // Reached only with a value outside 0–3; it applies textures but leaves time, weather
            // and fog as they were.
            default:
                SummerTexture();
                break;
        }
    }


    

    public void DirtTexture()

    {
        // The tree materials are not touched here, so the trees keep whatever textures they last
        // had.
        RoadMat.SetTexture("_MainTex", DirtRoadTexture);

        GroundMat.SetTexture("_MainTex", DirtGroundTexture);

        CliffMaterial.SetTexture("_MainTex", DirtCliffTexture);

        WallMaterial.SetTexture("_MainTex", GenericWallTexture);




        // Colours are reset to white so that a ground tint left by RandomRoadTexture does not
        // carry over onto the dirt textures.
        GroundMat.SetColor("_Color", Color.white);

        RoadMat.SetColor("_Color", Color.white);

        CliffMaterial.SetColor("_Color", Color.white);


        // No method in this class switches DirtParticles off again.
        DirtParticles.SetActive(true);
    }





    public void SummerTexture()

    {
        GroundMat.SetTexture("_MainTex", SummerGroundTexture);

        CliffMaterial.SetTexture("_MainTex", SummerCliffTexture);

        WallMaterial.SetTexture("_MainTex", GenericWallTexture);

        // SummerTrees is indexed with the same i, so it must hold at least as many textures as
        // Trees has materials, or this throws IndexOutOfRangeException.
        for(int i = 0; i < Trees.Length; i++)
        {
            Trees[i].SetTexture("_MainTex", SummerTrees[i]);
        }

        #region SpecialTextures
        // RandomRoadTexture, called last, overwrites this ground tint with one that depends on the
        // road; the cliff keeps white.
        GroundMat.SetColor("_Color", Color.white);


        CliffMaterial.SetColor("_Color", Color.white);

        #endregion

        RandomRoadTexture();
    }



    public void RandomRoadTexture()
    {
        // Gives 0, 1 or 2, so SummerRoadTexture needs at least three entries, and each road gets
        // its own ground tint. For example, road 1 tints the ground (136/255, 1, 39/255), about
        // (0.53, 1, 0.15).
        int randomRoad = Random.Range(0, 3);

        RoadMat.SetTexture("_MainTex", SummerRoadTexture[randomRoad]);

        if (randomRoad == 0)
        {
            GroundMat.SetColor("_Color", new Color(253f/255f, 239f/255f, 56f/255f));
        }
        else if (randomRoad == 1)
        {
            GroundMat.SetColor("_Color", new Color(136/255f, 255/255f, 39/255f));
        }
        else if (randomRoad == 2)
        {
            GroundMat.SetColor("_Color", new Color(131/255f, 244/255f, 77/255f));
        }
        else
        {
            GroundMat.SetColor("_Color", Color.white);
        }
    }


    #region Environment_Control

    /// <summary>
    /// Maps an index to a uSky Timeline value: 0→6.5, 1→14.5, 2→17.8, 3→20; any other value falls
    /// back to the same 14.5 as index 1.
    /// </summary>
    public void TimeLine(int value)
    {
        switch (value)
        {
            case 0:
                usky.Timeline = 6.5f;
                break;

            case 1:
                usky.Timeline = 14.5f;
                break;

            case 2:
                usky.Timeline = 17.8f;
                break;

            case 3:
                usky.Timeline = 20f;
                break;

            default:
                usky.Timeline = 14.5f;
                break;
        }
    }


    /// <summary>
    /// Rain and thunder objects are always switched as one group, so no weather shows one without
    /// the other.
    /// </summary>
    void SetRainy(bool flag)
    {
        for (int i = 0; i < RainParticles.Length; i++)
        {
            RainParticles[i].SetActive(flag);
        }

        for(int i =0; i< ThunderStorm.Length; i++)
        {
            ThunderStorm[i].SetActive(flag);
        }
    }

    /// <summary>
    /// 0 - Normal
    /// 1 - Rainy
    /// 2 - Foggy
    /// </summary>

    public void WeatherSelection(int value)
    {
        // Fog lives in RenderSettings and applies to the whole scene. Mode and density are written
        // only when fog is turned on, so case 0 and the default leave the last values in place.
        // Each case looks up uSkyLight on the usky object, which must carry that component.
        switch (value)
        {
            case 0:
                usky.GetComponent<uSky.uSkyLight>().SunIntensity = 0.7f;
                RenderSettings.fog = false;
                SetRainy(false);
                break;

            case 1:
                usky.GetComponent<uSky.uSkyLight>().SunIntensity = 0.15f;
                RenderSettings.fog = true;
                RenderSettings.fogMode = FogMode.Exponential;
                RenderSettings.fogDensity = 0.009f;
                SetRainy(true);
                // Overrides whatever TimeLine set before, so rainy weather always ends at this
                // Timeline value regardless of the random time.
                usky.Timeline = 6.3f;
                break;

            case 2:
                usky.GetComponent<uSky.uSkyLight>().SunIntensity = 0.15f;
                RenderSettings.fog = true;
                RenderSettings.fogMode = FogMode.Exponential;
                RenderSettings.fogDensity = 0.0092f;
                SetRainy(false);
                break;

            default:
                usky.GetComponent<uSky.uSkyLight>().SunIntensity = 0.7f;
                RenderSettings.fog = false;
                SetRainy(false);
                break;
        }
    }
    #endregion
}
