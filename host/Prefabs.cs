using UnityEngine;

namespace Host
{
    /// <summary>The prefabs that GlobalPrefabs hands out. (being written)</summary>
    public static class Prefabs
    {
        public static GameObject[] All() { return new GameObject[0]; }
    }
}
