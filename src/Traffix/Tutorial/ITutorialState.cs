namespace Traffix.Tutorial
{
    /// <summary>
    /// One step of the tutorial. TutorialManager.SetState calls Init.
    /// </summary>
    public interface ITutorialState
    {
        void Init();

        void OnAccident();

        void OnCarAngry();

        void OnCarFinish();

        void OnTrafficLightDoubleTap();

        void OnTrafficLightTap();
    }
}
