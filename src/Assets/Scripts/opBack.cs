/*
 * Keeps an undo history of object edits. Callers push a record holding the object, a kind string
 * and the earlier value as text. While Left Control is held, releasing Z pops the newest record
 * and writes that value back onto the object. Vectors and rotations go through the stack as text
 * and are parsed back here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class opBack : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is only usable after this component has woken.
    /// </summary>
    public static opBack instance;
    /// <summary>
    /// Last in, first out, so each undo restores the most recent edit first.
    /// </summary>
    public Stack m_stack = new Stack();
    /// <summary>
    /// True from the Left Control press until its release.
    /// </summary>
    bool left;
    public void push(GameObject obj ,string type,object value)
    {
        m_stack.Push(new opBack.ops(obj,type,value));
    }
    void Awake()
    {
        instance = gameObject.GetComponent<opBack>();
    }
    public class ops
    {
        public GameObject m_obj;
        public string m_type;
        public string m_value;
        public ops(GameObject obj,string type,object value)
        {
            this.m_obj = obj;
            this.m_type = type;
            // Cast means value must be a string or null.
            this.m_value = (string)value;
        }
    }
    /// <summary>
    /// Reads text such as "(1.0, 2.0, 3.0)": parentheses stripped, split on commas, giving
    /// Vector3(1, 2, 3).
    /// </summary>
    Vector3 strtovect(string v)
    {
        string[] tem = v.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
        return new Vector3(float.Parse(tem[0]), float.Parse(tem[1]), float.Parse(tem[2]));
    }
    Quaternion strtorotation(string v)
    {
        string[] tem = v.Replace("(", string.Empty).Replace(")", string.Empty).Split(',');
        return new Quaternion(float.Parse(tem[0]), float.Parse(tem[1]), float.Parse(tem[2]),float.Parse(tem[3]));
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl))
            left = true;
        if (Input.GetKeyUp(KeyCode.LeftControl))
            left = false;
        if(left)
        {
            if(Input.GetKeyUp(KeyCode.Z))
            {
                if(m_stack.Count==0)
                {
                    return;
                }
                opBack.ops m_op = (opBack.ops)m_stack.Pop() ;
                // Unity's null check also drops records whose object was destroyed; the record is
                // still consumed.
                if (m_op.m_obj != null)
                {
                    switch (m_op.m_type)
                    {
                        // Kind strings must match exactly, so position records need the key
                        // "postion"; any unmatched kind is popped with no effect.
                        case "postion":
                            m_op.m_obj.transform.position = strtovect(m_op.m_value);
                            break;
                        case "rotation":
                            m_op.m_obj.transform.rotation = strtorotation(m_op.m_value);
                            break;
                        case "scale":
                            m_op.m_obj.transform.localScale = strtovect(m_op.m_value);
                            break;
                        case "text":
                            // Only works if the object carries an InputField.
                            m_op.m_obj.transform.GetComponent<UnityEngine.UI.InputField>().text = m_op.m_value;
                            break;  

                    }
                }
                    

            }

        }
        
    }
}
