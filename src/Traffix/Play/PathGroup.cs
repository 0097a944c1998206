using UnityEngine;

namespace Traffix
{
    /// <summary>
    /// A level part with no behaviour here; GameManager.ToggleInteractables turns it on and off.
    /// </summary>
    public class PathGroup : MonoBehaviour
    {
    }
}
