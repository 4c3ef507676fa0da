using System;
using System.Collections;
using UnityEngine;

namespace ZALVALIX
{
    public static class Delegate
    {
        /// <summary>Runs action after the given seconds, as a coroutine on the given behaviour.</summary>
        public static Coroutine Schedule(MonoBehaviour behaviour, float seconds, Action action)
        {
            return behaviour.StartCoroutine(Wait(seconds, action));
        }

        private static IEnumerator Wait(float seconds, Action action)
        {
            yield return new WaitForSecondsRealtime(seconds);
            action();
        }
    }
}
