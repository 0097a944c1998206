// Stand-in for the UI Extensions package's vertical snapping scroller: it keeps which element is selected.
// When enabled it selects StartingIndex; SnapToElement selects another, as a drag would (play's "scroll" command).
namespace UnityEngine.UI.Extensions
{
    public class UIVerticalScroller : MonoBehaviour
    {
        public GameObject[] _arrayOfElements;
        public int StartingIndex;
        public int SelectedIndex { get; private set; }

        void OnEnable()
        {
            SnapToElement(StartingIndex);
        }

        public void SnapToElement(int index)
        {
            SelectedIndex = Mathf.Clamp(index, 0, _arrayOfElements == null ? 0 : _arrayOfElements.Length - 1);
        }
    }
}
