/*
 * Plays a short pulse effect: it spawns the green or red pulse prefab from the pool at a position
 * and returns it to the pool one second later.
 */
using UnityEngine;

namespace Traffix
{
    public class EffectsManager : GameHelper.Singleton<EffectsManager>
    {
        public Transform PulseRed;
        public Transform PulseGreen;

        public void CreatePulse(Vector3 position,bool positive)
        {
            Transform t = Lean.LeanPool.Spawn(positive ? PulseGreen : PulseRed,position,Quaternion.identity);
			GameHelper.Helper.Instance.WaitAndDo(1f,()=>
                {
                    Lean.LeanPool.Despawn(t);
                });
        }
    }
}
