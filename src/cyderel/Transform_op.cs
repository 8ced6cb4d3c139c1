/*
 * Creates the shared move/rotate/scale gizmo that Rotation_op and Scale_op later look up by name.
 * active loads the "Transform" object and renames it "transform". It wires the ForwardCamera
 * camera and the "Cube" object into all three controls, shrinks the gizmo to half size and
 * registers it as Hitinfo.tra on ParentObj. inactive destroys it. This must run before
 * Rotation_op.active or Scale_op.active.
 */
using UnityEngine;

namespace cyderel
{
    public class Transform_op : MonoBehaviour
    {
        private static volatile Transform_op instance = null; //声明一个实例  
        private static object lockHelper = new object(); //声明一块（锁、小黑屋、厕所）  

        public static int cancall = 0;
        public static string test = string.Empty;
        public static Transform_op Instance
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
                            instance = new Transform_op();
                        }
                    }
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }


        private static GameObject uiObj;
        public static void active()
        {
            if (cancall == 0)
            {

                cancall = 1;

                // GetObjName is used here rather than the GetName the UI classes call.
                uiObj = AssetBundleManager.Instance.GetObjName("Transform");
                // The lower-case name is what GameObject.Find("transform") in Rotation_op and
                // Scale_op searches for, so changing it breaks those lookups.
                uiObj.name = "transform";

                // The gizmo starts at (9999, 9999, 9999) rather than at the origin.
                uiObj.transform.position = new Vector3(9999, 9999, 9999);

                // Chained assignment evaluates right to left, so one Camera taken from
                // "ForwardCamera" is stored in rotationControl, PosControl and scaleControl alike.
                // If that object is missing, Find returns null and the line throws.
                uiObj.GetComponent<scaleControl>().mainCamera = 
                uiObj.GetComponent<PosControl>().mainCamera = 
                uiObj.GetComponent<rotationControl>().mainCamera = 
                GameObject.Find("ForwardCamera").GetComponent<Camera>();


                // All three controls start on the same target, the object named "Cube".
                uiObj.GetComponent<scaleControl>().target_obj  =
                uiObj.GetComponent<PosControl>().target_obj = 
                uiObj.GetComponent<rotationControl>().target_obj = GameObject.Find("Cube").gameObject;

                // Half scale on each axis: (0.5, 0.5, 0.5).
                uiObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                // Hitinfo on ParentObj keeps this reference in tra.
                GameObject.Find("ParentObj").GetComponent<Hitinfo>().tra = uiObj;
            }
        }
        /// <summary>
        /// Destroying the gizmo means later GameObject.Find("transform") calls return null until
        /// active runs again.
        /// </summary>
        public static void inactive()
        {
            cancall = 0;
            GameObject.Destroy(uiObj);
        }
    
        public static void Click()
        {



        }

    }
}
