using UnityEngine;

namespace Traffix
{
    public class RandomiseCarType : MonoBehaviour
    {
        [Range(0f, 1f)]
        [Tooltip("Chance that a car which can be VIP becomes one.")]
        public float VIPChance = 0.2f;

        public void TestCar(Cars car)
        {
            if (car.CanBeVIP && Random.value < VIPChance)
            {
                car.SetVIP();
            }
        }
    }
}
