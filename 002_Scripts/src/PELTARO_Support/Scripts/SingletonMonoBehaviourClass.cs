using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// Base of the PELTARO managers: the one T in the scene, found on first use.
    /// </summary>
    public class SingletonMonoBehaviourClass<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T instance
        {
            get
            {
                // Unity's == treats a destroyed object as null, so a destroyed instance is looked
                // up again; with no T in the scene this stays null and every call searches again.
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                }

                return _instance;
            }
        }
    }
}
