using UnityEngine;

namespace Traffix
{
    /// <summary>
    /// A road that cars follow from the first waypoint to the last. Spawns a car every
    /// SpawnInterval seconds while enabled and active.
    /// </summary>
    public class Path : MonoBehaviour
    {
        public Transform[] Waypoints;

        [Tooltip("Cars finishing this path add to the score.")]
        public bool CountPoint = true;

        [Tooltip("Optional light that holds this path's cars.")]
        public TrafficLight Light;

        [Tooltip("Waypoint where cars wait while the light is not green.")]
        public int StopIndex;

        public float SpawnInterval = 3f;

        private float _timer;

        void Update()
        {
            _timer += Time.deltaTime;

            if (_timer >= SpawnInterval)
            {
                _timer = 0;
                CreateCar();
            }
        }

        public Cars CreateCar()
        {
            return GameManager.Instance.CreateCar(this, Waypoints[0].position);
        }

        public void CorrectDirection(out Vector2 dir)
        {
            dir = ((Vector2)(Waypoints[1].position - Waypoints[0].position)).normalized;
        }
    }
}
