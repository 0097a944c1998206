namespace GameHelper
{
    public interface IGameUI
    {
        void ActivateUI();
        void DeactivateUI();
    }
}
