/*
 * Runs a tutorial step that disables the traffic light and spawns a car on path A. After four
 * seconds it re-enables the light, shows message 6 and calls ReturnLevelToNormal, then fades the
 * text out four seconds after that. All of its tutorial event handlers are empty.
 */
using GameHelper;
using UnityEngine;

namespace Traffix.Tutorial
{
    class State5 : ITutorialState
    {
        TutorialManager Manager;
        Cars[] listCars;

        public State5(TutorialManager manager)
        {
            Manager = manager;
        }

        #region ITutorial

        public void Init()
        {
            Manager.Light.Deactivate();

            Helper.Instance.WaitAndDo(4, () =>
            {
                Manager.Light.Activate();
                Manager.localizedTutorial.SetMessage(6);
                Manager.FadeInText();
                Manager.ReturnLevelToNormal();

                Helper.Instance.WaitAndDo(4, () => Manager.FadeOutText());
            });

            Manager.PathA.CreateCar();
        }

        public void OnAccident() { }

        public void OnCarAngry() { }

        public void OnCarFinish() { }

        public void OnTrafficLightDoubleTap() { }

        public void OnTrafficLightTap() { }
        #endregion
    }
}
