/*
 * Reflection helper. _a looks up a class by full name in the running assembly, invokes a public
 * static method on it and logs the class name in strList. _reset sets a same-named public property
 * or static field to an int. Start issues two test calls.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Collections.Generic;
public class test_global : MonoBehaviour {

public static List<string> strList =new List<string>();
private static bool is_state=false;
void Start () {
        _a("sd.global_Singleton", "bb", new object[]{"22323"});
        _a("sd.global_Singleton", "bbs", null);
    }
    public static void _a (string classname,string methed,object[] obj = null) {
        // A class name is added again unless the method is active and the name is already listed.
        is_state = false;
        foreach (string str in strList)
        {
            if (str == classname && methed == "active") {
                is_state = true;
            }
        }
        if (!is_state) {
            strList.Add(classname);
        }

        System.Type type = Assembly.GetExecutingAssembly().GetType(classname);
        // A name that does not resolve gives a null type, and this line then throws; the null
        // target means only static methods can be called.
        type.GetMethod(methed).Invoke(null,obj);
    }
    public static void InvokeStatic(string classname, string methed, object[] obj = null) { _a(classname, methed, obj); }
   
    public static void _reset (string classname,string methed,int obj) {
        System.Type type = Assembly.GetExecutingAssembly().GetType(classname);
        PropertyInfo[] properties = type.GetProperties();
        for (int i = 0; i < properties.Length; i++) {
            if(properties[i].Name==methed){
                properties[i].SetValue(properties[i],obj,null);
            }
        }
        FieldInfo f = type.GetField(methed); if (f != null) f.SetValue(null, obj);
    }

    // Update is called once per frame
    void Update () {

    }
}
