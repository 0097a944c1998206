/*
 * Asset that lists the cars a level can spawn: one Main prefab plus extra prefabs, each with a 0–1
 * chance. GameManager.CreateCar treats index 0 as Main and index i+1 as otherCars[i].
 */
using UnityEngine;

namespace Traffix
{
    [CreateAssetMenu(fileName = "CarSpawnData1", menuName = "TapTraffic/Create Spawn Data")]
    public class CarsSpawnData : ScriptableObject
    {
        public Cars Main;
        public Other[] otherCars;

        [System.Serializable]
        public struct Other
        {
            public Cars Prefab;
            [Range(0f, 1f)]
            public float Probabilty;

            public override string ToString()
            {
                if (Prefab != null)
                {
                    return string.Format("{0}({1})", Prefab.name, Probabilty);
                }

                return base.ToString();
            }
        }
    }
}
