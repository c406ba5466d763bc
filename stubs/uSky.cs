// Stand-in for the uSky sky asset from outside: the two components and the fields the game sets;
// nothing is drawn.
using UnityEngine;

public class uSkyManager : MonoBehaviour
{
    // Hour of the day.
    public float Timeline;
}

namespace uSky
{
    public class uSkyLight : MonoBehaviour
    {
        public float SunIntensity;
    }
}
