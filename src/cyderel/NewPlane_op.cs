/*
 * Adds a plane model from the current project. If the folder EditProjectUI.btn_path + "/Model"
 * exists, it creates an empty GameObject named "plane", tagged "Obj" and on layer 8. It gives that
 * object an OBJ component pointing at Model/plane/plane.obj, runs go_create(null), sets
 * tem_position, and passes the object to ParentObj.Instance.SetParent(null, folder). Nothing is
 * created when the Model folder is absent.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class NewPlane_op : MonoBehaviour
    {
        public NewPlane_op() { }
        //-------进入 退出
        private volatile static NewPlane_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static NewPlane_op Instance//NewPlane_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new NewPlane_op();

                    }
                }
                return instance;
            }
        }
        #endregion
        public static void active()
        {
            if (System.IO.Directory.Exists(EditProjectUI.btn_path + "/Model"))
            {
                System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(EditProjectUI.btn_path + "/Model");
                System.IO.DirectoryInfo[] Objectfiles = directoryInfo.GetDirectories();
                foreach (System.IO.DirectoryInfo DiTemp in Objectfiles)
                {

                }
                GameObject folder = new GameObject();
                // Unity throws if the tag "Obj" is not defined in the project's tag list.
                folder.tag = "Obj";
                folder.name = "plane";
                // objPath must be set before go_create runs. For example, a btn_path of "/proj"
                // gives "/proj/Model/plane/plane.obj".
                folder.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "/Model/plane" + "/plane" + ".obj";
                folder.GetComponent<OBJ>().go_create(null);
                folder.layer = 8;
                // Stores (0, 0.1, 0), a tenth of a unit up on y, in the OBJ component instead of
                // moving the transform directly.
                folder.GetComponent<OBJ>().tem_position = new Vector3(0, 0.1f, 0);
                ParentObj.Instance.SetParent(null, folder);
            }
        }
        public static void inactive()
        {
            cancall = 0;
        }
        public static void create() { }
        public static string test = string.Empty;
        public static int cancall = 0;//防止频繁触发调用函数
        static GameObject uiObj;
        static int sum = 1;
    }
}
