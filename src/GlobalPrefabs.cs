/*
 * Survives scene loads and, in Start, indexes the inspector-assigned prefabs by name into a static
 * lookup that stays null until Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalPrefabs : MonoBehaviour
{
    [SerializeField] private GameObject[] AllPrefabs;
    public static Dictionary<string, GameObject> Prefabs;
    
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        
    }
    private void Start()
    {
        Prefabs = new Dictionary<string, GameObject>();
        foreach (GameObject pfb in AllPrefabs)
        {
            // Add throws on a repeated name, so each prefab name must be unique.
            Prefabs.Add(pfb.name, pfb);
        }
    }
}
