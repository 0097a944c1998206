using TMPro;
using UnityEngine;

namespace Traffix.Tutorial
{
    public class LocalizedTutorial : MonoBehaviour
    {
        /// <summary>
        /// Shows the message of code "Tutorial" + n.
        /// </summary>
        public void SetMessage(int n)
        {
            GetComponent<TextMeshProUGUI>().text = LocalizationManager.GetMessage("Tutorial" + n);
        }
    }
}
