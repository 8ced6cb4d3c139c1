/*
 * Nine input fields show and edit the bound object's world position, local Euler rotation and
 * local scale. Awake finds the fields in fieldNames order and routes each field's end of edit,
 * with its index, to OnEndEdit. OnEndEdit writes the one parsed component back, moves Hitinfo's
 * marker to match, and redraws every field through Fill.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变换面板：位置、旋转、缩放的X/Y/Z
/// </summary>
public class TransformUI : MonoBehaviour
{
    public static TransformUI Instance;

    private static readonly string[] fieldNames =
    {
        "PositionXInputField", "PositionYInputField", "PositionZInputField",
        "RotationXInputField", "RotationYInputField", "RotationZInputField",
        "ScaleXInputField", "ScaleYInputField", "ScaleZInputField"
    };
    /// <summary>
    /// Indices 0-2 are position, 3-5 rotation and 6-8 scale; this order matches fieldNames and the
    /// offsets that Fill passes to Show.
    /// </summary>
    private InputField[] fields = new InputField[9];
    private GameObject obj;

    void Awake()
    {
        Instance = GetComponent<TransformUI>();
        for (int i = 0; i < fields.Length; i++)
        {
            // Each pass makes its own copy, so each listener keeps its own index rather than the
            // loop's final value.
            int index = i;
            fields[i] = transform.Find(fieldNames[i]).GetComponent<InputField>();
            fields[i].onEndEdit.AddListener((text) => OnEndEdit(index, text));
        }
    }

    /// <summary>
    /// obj为空清空；refresh为真绑定obj并显示，为假刷新已绑定物体的数值
    /// </summary>
    public void SetOBJ(GameObject obj, string name, bool refresh)
    {
        if (obj == null)
        {
            this.obj = null;
            foreach (InputField field in fields)
                field.text = string.Empty;
            return;
        }
        // When refresh is false, the argument is only checked for null, and the fields are
        // refilled from the object already bound.
        if (refresh)
            this.obj = obj;
        Fill();
    }

    private void Fill()
    {
        if (obj == null)
            return;
        Show(0, obj.transform.position);
        Show(3, obj.transform.localEulerAngles);
        Show(6, obj.transform.localScale);
    }

    private void Show(int start, Vector3 value)
    {
        for (int i = 0; i < 3; i++)
        {
            // Rounds to two decimals: 1.234 becomes 123.4, then 123, then 1.23.
            float v = Mathf.Round(value[i] * 100f) / 100f;
            // Rounding a small negative value such as -0.001 gives -0. Since -0 equals 0, the
            // assignment stores a plain 0, and no minus sign is shown.
            if (v == 0)
                v = 0;
            fields[start + i].text = v.ToString(CultureInfo.InvariantCulture);
        }
    }

    private void OnEndEdit(int index, string text)
    {
        if (obj == null)
            return;
        float value;
        // Parsing uses the invariant culture, so the decimal point is always '.'. Text that fails
        // to parse changes nothing, and Fill then puts the current value back in the field.
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            Transform t = obj.transform;
            if (index < 3)
            {
                Vector3 v = t.position;
                v[index] = value;
                t.position = v;
            }
            else if (index < 6)
            {
                Vector3 v = t.localEulerAngles;
                v[index - 3] = value;
                t.localEulerAngles = v;
            }
            else
            {
                Vector3 v = t.localScale;
                v[index - 6] = value;
                t.localScale = v;
            }
            if (Hitinfo.Instance != null && Hitinfo.Instance.tra != null)
            {
                Hitinfo.Instance.tra.transform.position = t.position;
                Hitinfo.Instance.tra.transform.rotation = t.rotation;
            }
        }
        Fill();
    }
}
