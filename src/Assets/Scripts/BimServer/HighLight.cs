/*
 * Highlights an object by giving every material under it a fixed yellowish emission while this
 * component exists. OnDestroy restores each material's emission colour and keyword. A static list
 * of live components lets Removeall strip the highlight from every object except one that is kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ARVRDeveloper
{
    /// <summary>
    /// 物体高亮：存在期间材质带自发光，销毁时还原
    /// </summary>
    public class HighLight : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake and emptied in OnDestroy, so it holds only components that still exist.
        /// </summary>
        private static List<HighLight> all = new List<HighLight>();
        private static readonly Color highlightColor = new Color(0.4f, 0.4f, 0.1f);

        /// <summary>
        /// These three lists run in parallel: index i of each list belongs to the same material.
        /// </summary>
        private List<Material> materials = new List<Material>();
        private List<Color> oldColors = new List<Color>();
        private List<bool> oldKeywords = new List<bool>();

        public static void Add(GameObject obj)
        {
            if (obj.GetComponent<HighLight>() == null)
                obj.AddComponent<HighLight>();
        }

        public static void Removeall(GameObject keep)
        {
            // The loop goes over a copy because DestroyImmediate runs OnDestroy at once, and
            // OnDestroy removes the entry from all.
            foreach (HighLight h in all.ToArray())
            {
                if (keep == null || h.gameObject != keep)
                    DestroyImmediate(h);
            }
        }

        void Awake()
        {
            all.Add(this);
            foreach (Renderer render in GetComponentsInChildren<Renderer>())
            {
                // Renderer.materials returns this renderer's own material instances, so the shared
                // material assets are left unchanged.
                foreach (Material mat in render.materials)
                {
                    if (mat == null)
                        continue;
                    materials.Add(mat);
                    oldColors.Add(mat.GetColor("_EmissionColor"));
                    oldKeywords.Add(mat.IsKeywordEnabled("_EMISSION"));
                    mat.EnableKeyword("_EMISSION");
                    mat.SetColor("_EmissionColor", highlightColor);
                }
            }
        }

        void OnDestroy()
        {
            all.Remove(this);
            for (int i = 0; i < materials.Count; i++)
            {
                if (materials[i] == null)
                    continue;
                materials[i].SetColor("_EmissionColor", oldColors[i]);
                if (!oldKeywords[i])
                    materials[i].DisableKeyword("_EMISSION");
            }
        }
    }
}
