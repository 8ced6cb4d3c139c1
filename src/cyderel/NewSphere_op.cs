/*
 * Adds the "qiu" model from the current project. If the folder EditProjectUI.btn_path + "/Model"
 * exists, it creates an empty GameObject named "qiu", tagged "Obj" and on layer 8. It gives that
 * object an OBJ component pointing at Model/qiu/qiu.obj, runs go_create(null), sets its local
 * position to zero, and passes it to ParentObj.Instance.SetParent(null, folder). Nothing is
 * created when the Model folder is absent.
 */
using UnityEngine;
using UnityEngine.UI;
namespace cyderel
{
    public class NewSphere_op : MonoBehaviour
    {
        public NewSphere_op() { }
        //-------进入 退出
        private volatile static NewSphere_op instance = null;
        private static object lockHelper = new object();
        #region 单例
        public static NewSphere_op Instance//NewSphere_op
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    lock (lockHelper)
                    {
                        if (instance == null)
                            instance = new NewSphere_op();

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
                folder.name = "qiu";
                // objPath must be set before go_create runs. For example, a btn_path of "/proj"
                // gives "/proj/Model/qiu/qiu.obj".
                folder.AddComponent<OBJ>().objPath = EditProjectUI.btn_path + "/Model/qiu" + "/qiu" + ".obj";
                folder.GetComponent<OBJ>().go_create(null);
                folder.layer = 8;
                // Unlike the plane, this object is placed by setting its transform's local
                // position, not the OBJ tem_position field.
                folder.transform.localPosition = Vector3.zero;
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
