/*
 * Runs one tutorial step on timed callbacks. The traffic light is disabled, one car is spawned and
 * stored at once, and a second car is spawned on path B after 2.25 seconds. At 3.8 seconds the
 * light is re-enabled, tapped once by code and closed to player input. OnAccident is passed to a
 * WaitWhile on the stored car not being Damaged, and it shows message 5 and calls
 * SetDiamondCross(1). OnFinish waits until no car captured at Init is active, then moves to
 * State5.
 */
using GameHelper;
using UnityEngine;

namespace Traffix.Tutorial
{
    class State4 : ITutorialState
    {
        TutorialManager Manager;
        Cars[] listCars;

        public State4(TutorialManager manager)
        {
            Manager = manager;
        } 

        #region ITutorial
        public void Init()
        {
            Manager.Light.Deactivate();

            Helper.Instance.WaitAndDo(3.8f, () =>
            {
                Manager.Light.Activate();
                Manager.Light.OnTapDown();
                Manager.Light.ProcessInput = false;
                Manager.FadeOutText();
            });

            Manager.CreateAndStoreCar();

            Helper.Instance.WaitAndDo(2.25f, () =>
            {
                Manager.PathB.CreateCar();
            });

            Helper.Instance.WaitWhile(() =>
            {
                return Manager.CarSpawned.CurrentCarStatus != global::CarStatus.Damaged;

            }, OnAccident);

            // The car list is captured once, here. The path B car, which is created 2.25 seconds
            // later, is therefore not in it, but the stored car created just above is.
            listCars = GameObject.FindObjectsOfType<Cars>();

            Helper.Instance.WaitWhile(() =>
            {
                bool result = false;

                // The result stays true while at least one captured car is still active in the
                // hierarchy.
                for (int i = 0; i < listCars.Length; i++)
                {
                    result = result || listCars[i].gameObject.activeInHierarchy;
                }

                return result;

            }, OnFinish);

        }

        public void OnAccident()
        {
            Manager.localizedTutorial.SetMessage(5);
            Manager.FadeInText();
            Manager.SetDiamondCross(1);
        }

        public void OnCarAngry() { }

        public void OnCarFinish() { }

        public void OnTrafficLightDoubleTap() { }

        public void OnTrafficLightTap() { }
        #endregion

        public void OnFinish()
        {
            Manager.FadeOutDiamonds();
            Manager.FadeOutText();
            Manager.SetState(new State5(Manager));
        }
    }
}
