/*
 * Lists the parameters of an Animator on a selected model as rows, each with buttons to play or
 * pause the animation named by that parameter. SetOBJ stores the Animator in a static field and
 * starts a coroutine that fills pooled rows one per frame. Play sets the matching bool parameter,
 * and Update clears it once the Animator reaches the state of the same name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FbxUI : MonoBehaviour
{
    public static FbxUI Instance;

    private GameObject parentGO;
    private GameObject gameObj;
    private GameObject gridObj;
    private GameObject prefabObj;

    /// <summary>
    /// These fields are static, so every instance shares one target Animator and one pending
    /// animation name.
    /// </summary>
    static Animator ani;
    static UnityAction rn;
    static string aniName = string.Empty;

    List<GameObject> ObjList = new List<GameObject>();

    private void Awake()
    {
        parentGO = gameObject;
        Instance = parentGO.GetComponent<FbxUI>();
        gridObj = parentGO.transform.Find("Mask/Grid").gameObject;
        prefabObj = parentGO.transform.Find("Mask/Grid/PrefabObj").gameObject;
        Relest();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A nonempty aniName marks a bool set by Play; it is reset once layer 0's current state
        // has that name, so the bool fires only once.
        if (aniName != string.Empty)
        {
            if (ani.GetCurrentAnimatorStateInfo(0).IsName(aniName))
            {
                ani.SetBool(aniName, false);
                aniName = string.Empty;
            }
        }
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Relest()
    {

    }

    public void SetOBJ(GameObject go)
    {
        gameObj = go;
        parentGO.SetActive(true);
        ani = gameObj.GetComponent<Animator>();
        StartCoroutine(SetTransform());
        // Scrolls the grid back to its starting position for the new model.
        gridObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-0.000001549721f, 0.00006103516f, 0f);
        
    }

    /// <summary>
    /// Hides every pooled row, then fills one row per parameter, yielding a frame between rows;
    /// rows beyond the parameter count stay hidden.
    /// </summary>
    IEnumerator SetTransform()
    {
        foreach (var o in ObjList)
        {
            o.SetActive(false);
        }

        for (int i = 0; i < ani.parameters.Length; i++)
        {
            SetObj(i);
            yield return 1;
        }

        yield return 1;
    }

    public void SetObj(int i)
    {
        GameObject obj;
        // Rows are pooled by index: an existing row is reused and relabeled, and only a missing
        // one is cloned from the template.
        if (ObjList.Count > i)
        {
            obj = ObjList[i];
        }
        else
        {
            obj = GameObject.Instantiate(prefabObj);
            obj.transform.SetParent(gridObj.transform);
            ObjList.Add(obj);
        }

        obj.transform.Find("Text").GetComponent<Text>().text = (i + 1).ToString();
        obj.transform.Find("NameText").GetComponent<Text>().text = ani.parameters[i].name;
        // Old Play handlers are removed before adding one, so a reused row does not play a stale
        // parameter.
        obj.transform.Find("PlayButton").GetComponent<Button>().onClick.RemoveAllListeners();
        obj.transform.Find("PlayButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            ani.speed = 1;
            ani.SetTime(0d);
            // The name is read from the static Animator when clicked, so it follows the model most
            // recently passed to SetOBJ.
            aniName = ani.parameters[i].name;
            ani.SetBool(aniName, true);
    });
        // Pause only sets the speed to 0; Play restores it to 1.
        obj.transform.Find("PauseButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            ani.speed = 0;
        });
        obj.SetActive(true);
    }
}
