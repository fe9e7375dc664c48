using UnityEngine;

namespace Host
{
    /// <summary>Scene 2, a generated level. (being written)</summary>
    public static class LevelScene
    {
        public static void Build() { }
    }
}
