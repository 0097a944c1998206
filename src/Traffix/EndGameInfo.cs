/*
 * Holds one level's end statistics and derives a single outcome from them, which LevelEndScreen
 * reads to pick its background, title, sounds and stars. GetCarCrossed formats the crossed and
 * needed counts for display.
 */
namespace Traffix
{ 
    public class EndGameInfo
    {
        public enum EndGameStatus
        {
            Success,
            VIPCrashed,
            Failure
        }

        public EndGameStatus Status;

        public int TotalCarsCrossed;
        public int CarNeeded;
        public int TotalAngryDriver;
        public int TotalAccident;
        public bool ChaosModeUnlocked;
        public bool VIPCrashed;

        public EndGameInfo(int crossed, int needed, int angry, int accident, bool vipCrashed, bool chaosUnlocked)
        {
            this.TotalCarsCrossed = crossed;
            this.CarNeeded = needed;
            this.TotalAngryDriver = angry;
            this.TotalAccident = accident;
            this.VIPCrashed = vipCrashed;
            this.ChaosModeUnlocked = chaosUnlocked;

            // The checks run in order, so meeting the car target wins over the rest: crossed 20 of
            // 20 with vipCrashed true still gives Success.
            if(crossed == needed)
                this.Status = EndGameStatus.Success;
            else if(accident + angry == 10)
                this.Status = EndGameStatus.Failure;
            else if (vipCrashed)
                this.Status = EndGameStatus.VIPCrashed;
        }

        public string GetCarCrossed()
        {
            return TotalCarsCrossed + " / " + CarNeeded;
        }
    }
}
