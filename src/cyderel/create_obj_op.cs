/*
 * Builds a GameObject for a .obj file and hands it to an OBJ component to load. active raises
 * cancall to 1, and create does nothing unless the flag is 1 and the file name contains ".obj".
 * inactive, or destroying a create_obj_op component, lowers the flag again. The call order is
 * therefore active first, then any number of create calls.
 */
using UnityEngine;

namespace cyderel
{
    public class create_obj_op : MonoBehaviour
    {
        private static volatile create_obj_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static create_obj_op Instance
        {
            get
            {
                if (instance == null)
                {
                    cancall = 0;
                    //分开判断可以提高效率，避免每次都进入该区域（类似厕所）排队  
                    lock (lockHelper) //厕所门口排队  
                    {
                        if (instance == null) //双保险（开门看下，确认里面没人，或者说加塞）  
                        {
                            instance = new create_obj_op();
                        }
                    }
                }
                return instance;
            }
        }

        public static GameObject go;
        private bool short_xml = true;

        

        /// <summary>
        /// create depends on this flag; until active runs, every create call is ignored.
        /// </summary>
        public static void active()
        {
            if (cancall == 0)
            {
                cancall = 1;
            }
        }



        private void OnDestroy()
        {
            cancall = 0;
        }

        public static void inactive()
        {
            cancall = 0;
        }

        /// <summary>
        /// parent may be null, in which case the new object goes under ParentObj.
        /// </summary>
        public static void create(string filename, GameObject parent)
        {
            // Contains is case-sensitive and matches anywhere in the string: "a.obj" passes,
            // "a.OBJ" does not, and "a.objx" also passes. A null filename throws here when cancall
            // is 1.
            if (cancall == 1&&filename.Contains(".obj"))
            {
                GameObject obj = new GameObject();
                obj.AddComponent<OBJ>();
                // With no parent given, ParentObj must exist in the scene, or Find returns null
                // and the assignment throws.
                if(parent == null)
                {
                    obj.transform.parent = GameObject.Find("ParentObj").transform;
                }
                else
                {
                    obj.transform.parent = parent.transform;
                }
                // Backslashes become forward slashes, so "C:\\m\\a.obj" is stored as "C:/m/a.obj".
                obj.GetComponent<OBJ>().objPath = filename.Replace("\\","/");
                
                // Loading starts only after objPath and the parent are set, since go_create is
                // called last with a null argument.
                obj.GetComponent<OBJ>().go_create(null);
                
            }
        }
    }
}
