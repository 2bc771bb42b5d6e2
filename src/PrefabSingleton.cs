/*
 * Gives each MonoBehaviour type T one lazily found instance. The instance comes from the cache,
 * then from the scene, then from a prefab under Resources "Singletons/<type name>", and finally
 * from a new empty GameObject.
 */
using UnityEngine;

public class PrefabSingleton<T> : MonoBehaviour where T : MonoBehaviour {
    /// <summary>
    /// Each closed generic type has its own static field, so every T keeps a separate instance.
    /// </summary>
    private static T _instance;

    public static T Instance {
        get {
            // Unity's overloaded == treats a destroyed object as null, so a destroyed instance is
            // looked up again.
            if (_instance == null) {
                _instance = FindObjectOfType<T>();
                if (_instance == null) {
                    var tName = typeof(T).ToString();
                    var prefab =
                        Resources.Load(PoopDriverConfigs.singletonsResourcePath + tName) as
                            GameObject;
                    if (prefab != null) {
                        var newGO =  Instantiate(prefab);
                        _instance = newGO.GetComponent<T>();
                    }

                    if (_instance == null) {
                        _instance = new GameObject().AddComponent<T>();
                    }

                    // The object is renamed only when it is created here, not when it is found in
                    // the scene.
                    _instance.name = tName;
                }
            }

            return _instance;
        }
    }
}
