/*
 * Gives each MonoBehaviour subclass a static Instance that finds the scene object of type T on
 * first access and caches it, searching again while none has been found.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

    static T instance;

    public static T Instance {
        get {
            if (instance == null) {
                instance = (T)FindObjectOfType(typeof(T));
            }

            return instance;
        }
    }
}
