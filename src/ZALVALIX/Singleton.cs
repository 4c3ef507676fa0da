using UnityEngine;

namespace ZALVALIX
{
    /// <summary>
    /// instance is the live object of T: each loaded scene's object takes over when it wakes.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T instance { get; private set; }

        protected virtual void Awake()
        {
            instance = (T)this;
        }
    }
}
