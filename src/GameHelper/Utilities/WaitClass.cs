/*
 * Times a delay on Unity's frame clock. The component updates its Waiting object each frame until
 * it is Done. Waiting adds Time.deltaTime each frame and runs its OnFinish action once, when the
 * elapsed time reaches FinishTime. ResetTime restarts the count from zero.
 */
using System;
using UnityEngine;

namespace GameHelper.Utilities
{
    public class WaitClass : MonoBehaviour
    {
        public Waiting Wait;
        private void Update()
        {
            if (Wait != null && Wait.Done == false)
                Wait.Update();
        }

        public void ResetTime()
        {
            if (Wait != null)
                Wait.Reset();
            else
                Debug.LogError("Wait Is Null. Can Not Reset");
        }

        /// <summary>
        /// With no Waiting set, this logs an error and reports not done.
        /// </summary>
        public bool Done
        {
            get
            {
                if (Wait != null)
                    return Wait.Done;
                Debug.LogError("Wait Is Null. Returning false");
                return false;
            }
        }
        public class Waiting
        {
            private float time;
            public Waiting(float time)
            {
                FinishTime = time;
            }

            public Waiting(float time, Action task)
            {
                FinishTime = time;
                OnFinish = task;
                this.Reset();
            }

            public float FinishTime { get; private set; }

            public bool Done { get; private set; }
            public Action OnFinish { get; set; }

            public void Update()
            {
                if (Done)
                {
                    return;
                }

                // The check comes before this frame's time is added. With FinishTime 0.5 and
                // 0.2-second frames, time reads 0, 0.2, 0.4 and 0.6, so Done is set on the fourth
                // Update.
                if (Done == false && time >= FinishTime)
                {
                    Done = time >= FinishTime;
                    if (OnFinish != null)
                    {
                        OnFinish();
                    }
                }
                time += Time.deltaTime;
            }

            public void Reset()
            {
                this.time = 0;
                Done = false;
            }
        }
    }
}
