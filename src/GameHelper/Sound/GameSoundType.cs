namespace GameHelper.Sound
{
    public enum GameSoundType
    {
        Music,
        SFX
    }
}
