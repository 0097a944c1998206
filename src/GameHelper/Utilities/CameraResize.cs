using UnityEngine;

namespace GameHelper.Utilities
{
    public class CameraResize : MonoBehaviour
    {
        public bool mainMenu;
        public float targetAspect;

        private void Start()
        {
            // determine the game window's current aspect ratio
            float windowAspect = (float)Screen.width / Screen.height;

            // current viewport height should be scaled by this amount
            float scaleheight = windowAspect / targetAspect;

            // obtain camera component so we can modify its viewport
            Camera camera = GetComponent<Camera>();

            // Narrow main menu windows, below an aspect of 1.4, get a fixed size of 10.
            if (windowAspect < 1.4f && mainMenu)
            {
                camera.orthographicSize = 10;
            }

            else if (scaleheight >= 1.0f)
            {
                // Target 1.5 in a 16:9 window gives scale 1.185, so size 5 becomes about 4.22.
                // Narrower windows keep their size.
                camera.orthographicSize = camera.orthographicSize / scaleheight;
            }
        }
    }
}
