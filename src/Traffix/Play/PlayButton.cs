using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Traffix
{
    /// <summary>
    /// An end screen button: its label, and the colour of its Image.
    /// </summary>
    public class PlayButton : MonoBehaviour
    {
        public TextMeshProUGUI text;

        public Color negativeSpace
        {
            get
            {
                return GetComponent<Image>().color;
            }
            set
            {
                GetComponent<Image>().color = value;
            }
        }
    }
}
