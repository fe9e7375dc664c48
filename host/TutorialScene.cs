using UnityEngine;

namespace Host
{
    /// <summary>Scene 3, the tutorial levels. (being written)</summary>
    public static class TutorialScene
    {
        public static void Build() { }
    }
}
