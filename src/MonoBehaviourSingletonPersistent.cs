/*
 * The first instance to Awake becomes Instance and survives scene loads; any later copy destroys
 * its own GameObject.
 */
using UnityEngine;

public class MonoBehaviourSingletonPersistent<T> : MonoBehaviour where T : Component
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            DontDestroyOnLoad(this);
        } else
        {
            Destroy(gameObject);
        }
    }

}
