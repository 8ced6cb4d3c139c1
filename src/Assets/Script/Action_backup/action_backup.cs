/*
 * Records a GameObject's transform before and after an edit so the edit can be undone. begin
 * snapshots position, Euler angles and scale; add_action stores the differences and pushes the
 * record onto a shared static stack only when something changed; rollback_action pops the newest
 * record and restores its snapshot. go_init must run first to create the stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class action_backup : MonoBehaviour
{
    /// <summary>
    /// 用于记录放置当中的事件
    /// </summary>
    public class op
    {
        public GameObject obj;            //操作物体
        public Vector3 postion;         //位置
        public Vector3 rotation;        //角度
        public Vector3 scale;           //缩放大小
        public Vector3 delta_postion;   //操作后位置
        public Vector3 delta_rotation;  //操作后角度
        public Vector3 delta_scale;     //操作后缩放大小
    }
    //存放事件栈
    public static Stack st;
    public static op tem_op;
    /// <summary>
    /// Stays -1 while no edit is open; begin sets it to 1 and add_action resets it, so only one
    /// edit is recorded at a time.
    /// </summary>
    public static int once = -1;
    public static void go_init()
    {
        st = new Stack();
    }
    public static op begin(GameObject obj)
    {
        if (once != -1)
        {
            // A nested begin gets null, which add_action treats as no edit.
            return null;
        }
        once = 1;
        op m_op = new op();
        m_op.obj = obj;
        m_op.postion = obj.transform.position;
        m_op.rotation = obj.transform.eulerAngles;
        m_op.scale = obj.transform.localScale;
        return m_op; //待操作记录
    }
    public static void add_action(GameObject obj, op m_op)
    {
        if (m_op == null)
        {
            once = -1;
            return;
        }
        m_op.obj = obj;
        // Deltas are after minus before, e.g. moving from (1,0,0) to (3,0,0) gives (2,0,0).
        m_op.delta_postion = obj.transform.position - m_op.postion;
        m_op.delta_rotation = obj.transform.eulerAngles - m_op.rotation;
        m_op.delta_scale = obj.transform.localScale - m_op.scale;
        // If all three deltas are zero nothing changed, so no record is pushed.
        if (m_op.delta_postion != new Vector3(0, 0, 0)|| m_op.delta_rotation != new Vector3(0, 0, 0)|| m_op.delta_scale != new Vector3(0, 0, 0))
        {
            st.Push(m_op);
        }
        once = -1;
    }
    /// <summary>
    /// 每次我们在进行动作之前，
    /// 首先判断这个动作是否已经进行了，
    /// 如果进行了，则在开始这个动作时，
    /// 将这个动作记录下来，警戒到动作的之前，
    /// 这个需要调用一次。在动作完成之后，
    /// 一样的执行这个操作，将后设置血下来。
    /// 这样我们就可以讲之后动作起始阶段和结束的
    /// 状态。在进行回滚的时候，只要进行状态的
    /// 逆操作。就可以。
    /// </summary>
    public static void rollback_action()
    {
        op op = new op();
        // An empty stack leaves the scene unchanged.
        if (st.Count > 0)
        {
            op = (op)st.Pop();
            // A popped record whose object has since been destroyed is dropped without restoring
            // anything.
            if (op != null && op.obj != null)
            {
                op.obj.transform.position = op.postion;
                op.obj.transform.eulerAngles = op.rotation;
                op.obj.transform.localScale = op.scale;
            }
        }
    }
}
