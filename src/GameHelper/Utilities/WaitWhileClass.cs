/*
 * Waits for a condition rather than a time. The component calls its While object's Update each
 * frame until Done. While calls FinishTest each time, and the first time it returns true it sets
 * Done and runs OnFinish once. Reset clears Done, so the test is polled again.
 */
using System;
using UnityEngine;

namespace GameHelper.Utilities
{
    public class WaitWhileClass : MonoBehaviour
    {
        public While WaitWhile;
        private void Update()
        {
            if (WaitWhile != null && WaitWhile.Done == false)
                WaitWhile.Update();
        }

        public void ResetTime()
        {
            if (WaitWhile != null)
                WaitWhile.Reset();
            else
                Debug.LogError("Wait Is Null. Can Not Reset");
        }

        /// <summary>
        /// With no While set, this logs an error and reports not done.
        /// </summary>
        public bool Done
        {
            get
            {
                if (WaitWhile != null)
                    return WaitWhile.Done;
                Debug.LogError("Wait Is Null. Returning false");
                return false;
            }
        }
        public class While
        {

            public While(Func<bool> test)
            {
                FinishTest = test;
            }

            public While(Func<bool> test, Action task)
            {
                FinishTest = test;
                OnFinish = task;
                this.Reset();
            }

            public Func<bool> FinishTest { get; private set; }

            public bool Done { get; private set; }
            public Action OnFinish { get; set; }

            public void Update()
            {
                if (Done)
                {
                    return;
                }

                // The test runs once per frame until it first returns true. Done then stops
                // further calls, and OnFinish runs in that same frame.
                if (FinishTest())
                {
                    Done = true;
                    if (OnFinish != null)
                    {
                        OnFinish();
                    }
                }
            }

            public void Reset()
            {
                Done = false;
            }
        }
    }
}
