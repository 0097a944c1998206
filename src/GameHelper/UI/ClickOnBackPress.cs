/*
 * Invokes the Button's click handlers in each frame that the Escape key goes down, as if the
 * button were pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHelper.UI
{
    [RequireComponent(typeof(Button))]
    public class ClickOnBackPress : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                GetComponent<Button>().onClick.Invoke();
            }
        }
    }
}
