using TMPro;
using UnityEngine;

namespace GameHelper.UI
{
    /// <summary>
    /// A short message that fades in, stays Wait seconds and fades out.
    /// </summary>
    public class Toast : Singleton<Toast>
    {
        public float FadeDuration = 0.5f;
        public float Wait = 2f;

        [SerializeField]
        private TextMeshProUGUI Text;

        private static readonly Color Transparent = new Color(1f, 1f, 1f, 0f);

        private void Start()
        {
            Text.color = Transparent;
        }

        public static void ShowNotification()
        {
            var toast = Instance;
            toast.Text.text = LocalizationManager.GetMessage("exit toast");
            toast.Text.color = Transparent;
            Helper.ChangeUIColor(toast.Text, Color.white, toast.FadeDuration);
            Helper.Instance.WaitAndDo(toast.FadeDuration + toast.Wait, () =>
            {
                Helper.ChangeUIColor(toast.Text, Transparent, toast.FadeDuration);
            });
        }
    }
}
