/*
 * Shared static values used across the game: sprite sorting orders, Animator parameter hashes, tag
 * names, collision layer masks and screen fader image indices. Hashes and masks are computed once,
 * when their nested class is first used, so callers pass ready-made ints and masks instead of
 * converting names on each call. Sorting orders come in road/bridge pairs, so everything on a
 * bridge draws above everything on the road.
 */
using UnityEngine;

namespace Traffix
{
    public class Constant
    {
        /// <summary>
        /// Each bridge value sits 10 above its road counterpart: Road 1/Bridge 11, car 6/16, shadow
        /// 2/12, status 7/17 and traffic light 10/20. Airplane is 21, one above the bridge traffic
        /// light, so it draws over every other order listed here.
        /// </summary>
        public class LayerOrder
        {
            public static readonly int Road = 1;
            public static readonly int Bridge = 11;

            public static readonly int Car_Road = 6;
            public static readonly int Car_Bridge = 16;

            /// <summary>
            /// Shadows, statuses and traffic lights are derived from their base orders, so changing
            /// Road, Bridge or a car order shifts the derived values with it.
            /// </summary>
            public static readonly int Shadow_Road = Road + 1;
            public static readonly int Shadow_Bridge = Bridge + 1;

            public static readonly int Status_Road = Car_Road + 1;
            public static readonly int Status_Bridge = Car_Bridge + 1;

            public static readonly int TrafficLight_Road = Road + 9;
            public static readonly int TrafficLight_Bridge = Bridge + 9;

            public static readonly int Airplane = TrafficLight_Bridge + 1;
        }

        public class Animations
        {
            public static int Light_Yellow = Animator.StringToHash("Yellow");
            public static int Light_Red = Animator.StringToHash("Red");
            public static int Light_Green = Animator.StringToHash("Green");
            public static int TrainLight_Toggle = Animator.StringToHash("Toggle");

            /// <summary>
            /// Each value matches only an Animator parameter or state whose name is exactly the
            /// hashed string, including case.
            /// </summary>
            public class CarStatus
            {
                public static int Null = Animator.StringToHash("Null");
                public static int Moving = Animator.StringToHash("Moving");
                public static int Waiting = Animator.StringToHash("Waiting");
                public static int VIP = Animator.StringToHash("VIP");
                public static int Breakdown = Animator.StringToHash("Breadown");
                public static int Breadown_Start = Animator.StringToHash("Status_Breakdown_Start");
                public static int Breakdown_Tag = Animator.StringToHash("Status_Breakdown_Tag");
                public static int Crashed = Animator.StringToHash("Crashed");
                public static int Crashed_Start = Animator.StringToHash("Status_Crash_Start");
                public static int Tick = Animator.StringToHash("NearEnd");
            }

            public class UI
            {
				public static int Progress_Gain = Animator.StringToHash ("Progress_Gain");
				public static int Progress_Lose = Animator.StringToHash ("Progress_Lose");                
                public static int UI_Cross = Animator.StringToHash("Cross");
            }
        }

        /// <summary>
        /// These strings are compared against GameObject tags, so each one must match a tag defined
        /// in the project exactly.
        /// </summary>
        public class Tags
        {
            public static readonly string Vehicle = "Vehicle";
            public static readonly string ExtraVehicle = "ExtraVehicle";
            public static readonly string LayerChanger = "Change";
            public static readonly string RoadEnd = "RoadEnd";
            public static readonly string TrafficLight = "TrafficLight";
            public static readonly string TrafficLightLeave = "TrafficLight_Leave";
            public static readonly string TrafficLightCenter = "TrafficLight_Center";
            public static readonly string TickState = "NearEnd";
            public static readonly string CarZoom = "CarZoom";
        }

        /// <summary>
        /// GetMask turns layer names into a bit mask, and each mask here covers a single named
        /// layer.
        /// </summary>
        public class LayerMasks
        {
            public static readonly LayerMask CollisionLayer1 = LayerMask.GetMask("CarCollisionLayer1");
            public static readonly LayerMask CollisionLayer2 = LayerMask.GetMask("CarCollisionLayer2");
        }

        /// <summary>
        /// Indices passed to ScreenFader.ChangeFadeImage. LoadLevelSelectAsynced uses Purple.
        /// </summary>
        public class FadeImages
        {
            public const int White = 0;
            public const int Purple = 1;
            public const int Green = 2;
            public const int Orange = 3;
        }
    }
}
