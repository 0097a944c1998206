using UnityEngine;

namespace GameHelper
{
    /// <summary>
    /// Gives the live instance of T in the loaded scenes, found again when the cached one is gone.
    /// Null when there is none; never creates one.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (!_instance)
                    _instance = FindObjectOfType<T>();
                return _instance;
            }
        }

        /// <summary>
        /// Makes this component the cached instance (GameManager calls it in Awake).
        /// </summary>
        protected void Init()
        {
            _instance = this as T;
        }
    }
}
