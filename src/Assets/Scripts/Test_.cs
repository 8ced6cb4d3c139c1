/*
 * Moves a target object with DOTween by an offset built from a distance and two angles typed into
 * UI fields, with the third angle field left empty. Start looks up the toggles, offset inputs and
 * dropdowns by child path, and Update lets the user fill at most two of the three offset inputs.
 * Each preview call kills any running tween on the target, snaps it back to the stored start
 * position and records that position. When exactly one of x, y, z is empty, preview then calls
 * pianyi to fill the distance_* fields and loops to start a relative move from them. GetPause and
 * Restore act on the same target and stored position.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;     //UI事件需要这个命名空间
using UnityEngine.UI;

public class Test_ : MonoBehaviour
{



    /// <summary>
    /// Target of every tween, pause and restore here; it must be set before preview, GetPause or
    /// Restore run.
    /// </summary>
    public GameObject obj;

    [HideInInspector]
    public GameObject movemode;

    [HideInInspector]
    public GameObject cycle;

    /// <summary>
    /// Sign switches for the computed offset: an axis whose toggle is on stays positive and one
    /// that is off is negated; Start turns all three on.
    /// </summary>
    [HideInInspector]
    public GameObject Toggle_X;
    [HideInInspector]
    public GameObject Toggle_Y;
    [HideInInspector]
    public GameObject Toggle_Z;
    private GameObject Toggle__X;
    private GameObject Toggle__Y;
    private GameObject Toggle__Z;

    private GameObject iptx;
    private GameObject ipty;
    private GameObject iptz;

    /// <summary>
    /// Start does not assign these; preview and pianyi read them, while Update works on iptx, ipty
    /// and iptz found by path.
    /// </summary>
    [HideInInspector]
    public InputField input_x;
    [HideInInspector]
    public InputField input_y;
    [HideInInspector]
    public InputField input_z;
    [HideInInspector]
    public InputField input_distance;
    [HideInInspector]
    public InputField input_times;

    private float speed;
    private Vector3 myValue = new Vector3(0, 0, 0);
    private bool Isrun;

    /// <summary>
    /// Position of obj captured at the latest preview, before its tween starts; Restore and the
    /// next preview put obj back here.
    /// </summary>
    private Vector3 restore;
    /// <summary>
    /// Lets Restore do nothing before the first preview, when restore still holds the default zero
    /// vector.
    /// </summary>
    private int previewCount;
    /// <summary>
    /// Number of empty x, y, z fields within one preview call; reset to 0 at its end.
    /// </summary>
    private int emptyInputCount;

    /// <summary>
    /// Relative displacement handed to DOMove, written by pianyi.
    /// </summary>
    private float distance_x;
    private float distance_y;
    private float distance_z;

    /// <summary>
    /// Angles in degrees read from the x, y, z fields, with 0 for an empty field.
    /// </summary>
    private float temp_x;
    private float temp_y;
    private float temp_z;





    void Start()
    {
        Toggle_X = transform.Find("Offset/Toggle_X").gameObject;
        Toggle_Y = transform.Find("Offset/Toggle_Y").gameObject;
        Toggle_Z = transform.Find("Offset/Toggle_Z").gameObject;

        Toggle__X = transform.Find("Offset/Toggle_-X").gameObject;
        Toggle__Y = transform.Find("Offset/Toggle_-Y").gameObject;
        Toggle__Z = transform.Find("Offset/Toggle_-Z").gameObject;


        iptx = transform.Find("Offset/Input_Offset_x").gameObject;
        ipty = transform.Find("Offset/Input_Offset_y").gameObject;
        iptz = transform.Find("Offset/Input_Offset_z").gameObject;


        movemode = transform.Find("movemode/Dropdown").gameObject;

        cycle = transform.Find("cycle/Dropdown").gameObject;

        Toggle_X.GetComponent<Toggle>().isOn = true;
        Toggle_Y.GetComponent<Toggle>().isOn = true;
        Toggle_Z.GetComponent<Toggle>().isOn = true;

    }
    /// <summary>
    /// Each frame, once two offset fields show text, the third is made non-interactable, so the
    /// empty one marks which axis pianyi treats as the main direction. Each check reads the Text
    /// child that displays the field's content.
    /// </summary>
    void Update()
    {
        if (iptx.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty && ipty.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty)
        {
            iptz.transform.GetComponent<InputField>().interactable = false;
        }
        else
        {
            iptz.transform.GetComponent<InputField>().interactable = true;
        }

        if (ipty.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty && iptz.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty)
        {
            iptx.transform.GetComponent<InputField>().interactable = false;
        }
        else
        {
            iptx.transform.GetComponent<InputField>().interactable = true;
        }

        if (iptz.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty && iptx.transform.Find("Text").gameObject.GetComponent<Text>().text != string.Empty)
        {
            ipty.transform.GetComponent<InputField>().interactable = false;
        }
        else
        {
            ipty.transform.GetComponent<InputField>().interactable = true;
        }
    }


    public void preview()
    {
        previewCount += 1;
        // DOKill returns how many tweens it stopped; if one was still running, obj goes back to
        // where the last preview started, so the new preview does not begin from a mid-tween
        // position.
        if (obj.transform.DOKill() > 0)
            obj.transform.position = restore;
        restore = obj.transform.position;


        // Without both a distance and a duration nothing is animated, and obj is left at the
        // position just stored.
        if (input_distance.transform.Find("Text").gameObject.transform.GetComponent<Text>().text == string.Empty || input_times.transform.Find("Text").gameObject.transform.GetComponent<Text>().text == string.Empty)
        {
            return;
        }




        if (input_x.transform.Find("Text").gameObject.transform.GetComponent<Text>().text == string.Empty)
        {
            emptyInputCount = emptyInputCount + 1;
        }
        if (input_y.transform.Find("Text").gameObject.transform.GetComponent<Text>().text == string.Empty)
        {
            emptyInputCount = emptyInputCount + 1;
        }
        if (input_z.transform.Find("Text").gameObject.transform.GetComponent<Text>().text == string.Empty)
        {
            emptyInputCount = emptyInputCount + 1;
        }


        // Only exactly one empty axis starts a tween; with none or with two or more empty, nothing
        // moves. Example: x empty, y and z filled gives a count of 1.
        if (emptyInputCount == 1)
        {
            if (obj.transform.GetComponent<DOTweenAnimation>() == null)
            {
                obj.AddComponent<DOTweenAnimation>();
            }
            pianyi();
            loops();

        }
        // The counter is a field, so it must return to 0 for the next call.
        emptyInputCount = 0;
    }




    /// <summary>
    /// Starts a DOMove on obj by the distance_* vector, relative to its current position, lasting
    /// input_times seconds. Cycle index 0 repeats endlessly (SetLoops(-1)); any other index runs
    /// once. Movemode index 0 uses linear easing and any other InOutSine. float.Parse throws if the
    /// duration text is not a number.
    /// </summary>
    void loops()
    {
        if (cycle.GetComponent<Dropdown>().value == 0)
        {
            if (movemode.GetComponent<Dropdown>().value == 0)
            {


                obj.transform.DOMove(new Vector3(distance_x, distance_y, distance_z), float.Parse(input_times.text)).SetRelative().SetLoops(-1).SetEase(Ease.Linear);
            }
            else
            {
                obj.transform.DOMove(new Vector3(distance_x, distance_y, distance_z), float.Parse(input_times.text)).SetRelative().SetLoops(-1).SetEase(Ease.InOutSine);
            }
        }
        else
        {
            if (movemode.GetComponent<Dropdown>().value == 0)
            {
                obj.transform.DOMove(new Vector3(distance_x, distance_y, distance_z), float.Parse(input_times.text)).SetRelative().SetLoops(1).SetEase(Ease.Linear);
            }
            else
            {
                obj.transform.DOMove(new Vector3(distance_x, distance_y, distance_z), float.Parse(input_times.text)).SetRelative().SetLoops(1).SetEase(Ease.InOutSine);
            }
        }
    }


    /// <summary>
    /// The empty axis gets the full length, cos(0)·distance, signed by its toggle; each filled axis
    /// gets distance·sin(angle). Example: x empty, y = 30, z = 60, distance 10, all toggles on:
    /// distance_x = 10, distance_y = 10·sin 30° = 5, distance_z = 10·sin 60° ≈ 8.66. Turning
    /// Toggle_Y off makes distance_y −5.
    /// </summary>
    void pianyi()
    {
        // An empty field counts as 0°, so in each block below the cos factor taken from the empty
        // axis is 1; PI/180 turns degrees into radians.
        temp_x = input_x.text != string.Empty ? float.Parse(input_x.text) : 0;

        temp_y = input_y.text != string.Empty ? float.Parse(input_y.text) : 0;

        temp_z = input_z.text != string.Empty ? float.Parse(input_z.text) : 0;

        // If several fields were empty, later blocks would overwrite earlier ones; preview calls
        // this only when exactly one is empty.
        if (input_x.text == string.Empty)   //  x 为空
        {
            if (Toggle_X.GetComponent<Toggle>().isOn)
                distance_x = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text);
            else
                distance_x = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text) * -1;

            if (Toggle_Y.GetComponent<Toggle>().isOn)
                distance_y = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_y) / 180));
            else
                distance_y = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_y) / 180)) * -1;

            if (Toggle_Z.GetComponent<Toggle>().isOn)
                distance_z = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_z) / 180));
            else
                distance_z = (Mathf.Cos((Mathf.PI * temp_x) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_z) / 180)) * -1;
        }


        if (input_y.text == string.Empty)   //   y 为空
        {
            if (Toggle_Y.GetComponent<Toggle>().isOn)
                distance_y = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text);
            else
                distance_y = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text) * -1;

            if (Toggle_Z.GetComponent<Toggle>().isOn)
                distance_z = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_z) / 180));
            else
                distance_z = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_z) / 180)) * -1;

            if (Toggle_X.GetComponent<Toggle>().isOn)
                distance_x = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_x) / 180));
            else
                distance_x = (Mathf.Cos((Mathf.PI * temp_y) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_x) / 180)) * -1;
        }


        if (input_z.text == string.Empty)   //   z 为空
        {
            if (Toggle_Z.GetComponent<Toggle>().isOn)
                distance_z = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text);
            else
                distance_z = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text) * -1;


            if (Toggle_X.GetComponent<Toggle>().isOn)
                distance_x = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_x) / 180));
            else
                distance_x = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_x) / 180)) * -1;


            if (Toggle_Y.GetComponent<Toggle>().isOn)
                distance_y = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_y) / 180));
            else
                distance_y = (Mathf.Cos((Mathf.PI * temp_z) / 180)) * float.Parse(input_distance.text) * (Mathf.Sin((Mathf.PI * temp_y) / 180)) * -1;



        }
    }



    void hide()
    {
    }

    /// <summary>
    /// Pauses the tweens on obj's transform without killing them, so the next preview's DOKill
    /// still counts them and snaps obj back.
    /// </summary>
    public void GetPause()
    {
        obj.transform.DOPause();
    }

    /// <summary>
    /// Puts obj back at the position captured by the last preview; it does not stop a running
    /// tween.
    /// </summary>
    public void Restore()
    {
        if (previewCount == 0)
        {
            return;
        }

        obj.transform.position = restore;
    }
}
