// Stand-in for the cloud save and sign-in service: it is never signed in, and says what was asked of it.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace CloudOnce
{
    public static class Cloud
    {
        /// <summary>Never raised: nothing is ever loaded from the cloud.</summary>
        public static event Action<bool> OnCloudLoadComplete { add { } remove { } }

        public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
        {
            Debug.Log("Cloud: sign in (not signed in)");
            callback?.Invoke(false);
        }

        public static void SignOut()
        {
            Debug.Log("Cloud: sign out");
        }
    }
}
