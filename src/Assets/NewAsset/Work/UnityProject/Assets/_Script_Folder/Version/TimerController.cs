/*
 * Runs delayed callbacks for static callers by starting coroutines on a hidden GameObject that
 * AddTimer creates on first use. Each timer waits the given seconds and then invokes its callback
 * once. StopAllTimers cancels every pending callback, and does nothing if no timer was ever added.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>交互运行时的计时器（流程图控制节点的等待与循环）</summary>
    public static class TimerController
    {
        private static TimerRunner runner;

        public static void AddTimer(float seconds, Action done)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("TimerController");
                go.hideFlags = HideFlags.HideInHierarchy;
                runner = go.AddComponent<TimerRunner>();
            }
            runner.StartCoroutine(Wait(seconds, done));
        }

        public static void StopAllTimers()
        {
            if (runner != null)
            {
                runner.StopAllCoroutines();
            }
        }

        private static IEnumerator Wait(float seconds, Action done)
        {
            yield return new WaitForSeconds(seconds);
            done();
        }

        private class TimerRunner : MonoBehaviour
        {
        }
    }
}
