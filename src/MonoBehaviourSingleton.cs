/*
 * Finds the T in the scene on first access and caches it. If none exists, it instantiates a prefab
 * registered in GlobalPrefabs under the type's name, or else adds T to a new hidden GameObject
 * that is never saved.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : Component
{
	private static T _instance = null;
    public static T Instance
    {
        get
        {
			// Unity's overloaded null check also treats a destroyed cached object as null, so the
			// lookup runs again after it is destroyed.
			if(_instance == null)
			{
				T[] allObjects = FindObjectsOfType(typeof(T)) as T[];
				if(allObjects.Length > 0)
					_instance = allObjects[0];
				
				if(allObjects.Length > 1)
					Debug.LogError("There is more than one " + typeof(T).Name + " in the scene.");
					
				if(_instance == null)
				{
					GameObject go = null;
            		if (GlobalPrefabs.Prefabs != null && GlobalPrefabs.Prefabs.TryGetValue(typeof(T).Name, out go)) {
						_instance = GameObject.Instantiate(go).GetComponent<T>();
					} else { 
						go = new GameObject();
						go.hideFlags = HideFlags.HideAndDontSave;
						_instance = go.AddComponent<T>();
					}
				}
			}
			return _instance;
        }  
    }
}
