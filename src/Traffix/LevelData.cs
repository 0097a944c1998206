/*
 * Per-level settings asset holding the cars needed to win, a location label and the spawn data.
 * Goal builds the goal text, so CarNeeded 20 gives "Safely guide 20 cars to their destination."
 */
using UnityEngine;

namespace Traffix
{
    [CreateAssetMenu(fileName = "LevelData", menuName = "TapTraffic/Create Level Data")]
    public class LevelData : ScriptableObject
    {

        public int CarNeeded = 20;
        public string Location;

        public CarsSpawnData SpawnData;



        public string Goal
        {
            get
            {
                return string.Format("Safely guide {0} cars to their destination.", CarNeeded);
            }
        }
    }
}
