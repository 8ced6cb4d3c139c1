/*
 * Asks Unity to unload assets that nothing references, then forces a managed garbage collection.
 */
using System;
using UnityEngine;

namespace PlusService
{
    /// <summary>Frees unused assets and memory.</summary>
    public static class ARVRMemeory
    {
        public static void ClearMemory()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }
    }
}
