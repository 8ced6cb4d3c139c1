/*
 * active starts one scene load. It copies path and the project folder into xml_to_scene's statics,
 * clears the loader's list and calls go. cancall blocks further loads until inactive is called.
 */
using UnityEngine;

namespace cyderel
{
    /// <summary>读取工程的场景文件，在 ParentObj 下重建场景</summary>
    public class xml_to_scene_op : MonoBehaviour
    {
        public static int cancall = 0;
        public static string path;

        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
                xml_to_scene.path = path;
                xml_to_scene.all_Path = EditProjectUI.btn_path;
                // An xml_to_scene must exist in the scene, because FindObjectOfType returns null
                // otherwise.
                xml_to_scene loader = GameObject.FindObjectOfType<xml_to_scene>();
                loader.is_sum_List.Clear();//每次加载重新放置模型物体（列表只防止同一次加载重复放置）
                loader.go();
            }
        }

        public static void inactive()
        {
            cancall = 0;
        }
    }
}
