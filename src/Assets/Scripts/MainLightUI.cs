/*
 * Light panel for one light. SetOBJ binds the LightObj child of a group and loads its intensity
 * and colour into the slider and the colour button. After that, moving the slider writes to that
 * light, and the button opens ColorWindow for it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 灯光面板：强度与颜色
/// </summary>
public class MainLightUI : MonoBehaviour
{
    public static MainLightUI Instance;
    //拖动物体时不写入灯光
    public static bool isInput_result = true;

    private Slider intensitySlider;
    private Button colorButton;
    private Image colorAImage;
    private GameObject lightObj;

    void Awake()
    {
        Instance = GetComponent<MainLightUI>();
        intensitySlider = transform.Find("IntensitySlider").GetComponent<Slider>();
        colorButton = transform.Find("ColorButton").GetComponent<Button>();
        colorAImage = transform.Find("ColorButton/Image").GetComponent<Image>();

        // Setting the slider's value in SetOBJ also fires this listener, which writes the same
        // intensity back. While isInput_result is false, no value is written.
        intensitySlider.onValueChanged.AddListener((value) =>
        {
            if (lightObj != null && isInput_result)
            {
                lightObj.GetComponent<Light>().intensity = value;
            }
        });
        colorButton.onClick.AddListener(() =>
        {
            if (lightObj != null)
            {
                // The window is activated before SetColor is called, so it is live when it
                // receives the light and the two images.
                test_global._a("cyderel.ColorWindow_op", "active", null);
                ColorWindow.Instance.SetColor(colorButton.GetComponent<Image>(), colorAImage, lightObj, "light", null);
            }
        });
    }

    /// <summary>
    /// 绑定灯光组，显示其强度与颜色
    /// </summary>
    public void SetOBJ(GameObject group)
    {
        lightObj = group.transform.Find("LightObj").gameObject;
        Light light = lightObj.GetComponent<Light>();
        intensitySlider.value = light.intensity;
        colorButton.GetComponent<Image>().color = light.color;
        // The alpha is shown as the fill of the inner image, so an alpha of 0.5 fills half of it.
        colorAImage.fillAmount = light.color.a;
    }
}
