/*
 * Raises a UI Slider's value in tiny steps inside a coroutine, yielding one frame every thousand
 * steps so the rise spreads over frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlusService;

public class myloopupdate_ui : MonoBehaviour
{
    public GameObject slider;
    float ss;
    float once=-1;
    void Start()
    {
    }

    IEnumerator go_loop()
    {
        int s = 1;
        for (int i = 0; i < 100000; i++)
        {
            slider.GetComponent<Slider>().value += 0.00001f;
            // Matches at multiples of 1000: i = 1000 equals s = 1, s becomes 2, next pause at i =
            // 2000.
            if ((i / 1000f) == s)
            {
                s += 1;
                yield return 0;
            }
        }
        Debug.Log("done");
    }
    void Update()
    {
    }
}
