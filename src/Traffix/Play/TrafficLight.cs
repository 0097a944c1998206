using UnityEngine;

namespace Traffix
{
    /// <summary>
    /// Red or green, toggled by a tap. Starts red. While deactivated it stays red and ignores taps.
    /// </summary>
    public class TrafficLight : MonoBehaviour
    {
        [Tooltip("Taps toggle the light only while this is true.")]
        public bool ProcessInput = true;

        private Animator _animator;
        private bool _active = true;

        public bool IsGreen { get; private set; }

        void Awake()
        {
            _animator = GetComponent<Animator>();
            PlayColor();
        }

        public void OnTapDown()
        {
            if (!_active || !ProcessInput)
            {
                return;
            }

            IsGreen = !IsGreen;
            PlayColor();
        }

        public void Activate()
        {
            _active = true;
        }

        public void Deactivate()
        {
            _active = false;
            IsGreen = false;
            PlayColor();
        }

        public void SetAnimationController(RuntimeAnimatorController controller)
        {
            _animator.runtimeAnimatorController = controller;
            PlayColor();
        }

        void PlayColor()
        {
            _animator.Play(IsGreen ? Constant.Animations.Light_Green : Constant.Animations.Light_Red);
        }
    }
}
