/*
 * Drives a file progress slider. SetSlider starts GetSlider, which checks the slider against a
 * target given in percent (0 to 100). If the slider is not past the target, it waits 0.1 seconds
 * and then moves the slider up by 0.1 once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBarUI_fileUI : MonoBehaviour
{
    public static ProgressBarUI_fileUI Instance;

    private GameObject parentGO;
    //获取进度条
    private Slider backSlider;
    private void Awake()
    {
        parentGO = gameObject;
        Instance = GetComponent<ProgressBarUI_fileUI>();

        backSlider = parentGO.transform.Find("BackImage/BackSlider").GetComponent<Slider>();
    }

    // Use this for initialization
    void Start()
    {

    }

    //对slider设置
    public void SetSlider(float sum)
    {
        
        StartCoroutine(GetSlider(sum));
    }
    //显示进度条
    IEnumerator GetSlider(float sum)
    {
        // Example: value 0.3 and sum 50 gives 30 <= 50, so after 0.1 seconds the value becomes
        // 0.4; each call moves the slider one step at most.
        if (backSlider.value*100 <= sum)
        {
            //现实进度条变化
            yield return new WaitForSeconds(0.1f);
            backSlider.value += 0.1f;
        }
    }
        // Update is called once per frame
    void Update()
    {

    }
}
