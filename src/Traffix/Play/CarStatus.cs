public enum CarStatus
{
    Normal,
    VIP,
    Damaged
}
