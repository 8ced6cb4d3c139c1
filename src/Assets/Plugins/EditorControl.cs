/*
 * Drives a pop-up editor for node parameters: one panel edits a count, a time or a comparison
 * value, one edits the three operands of an arithmetic node, one reorders the entries in a node's
 * controlValue, and a shared grid manages named global variables. Each Open method fetches its
 * panel's buttons, calls Init to hide every panel and drop old listeners, parses the node's
 * controlValue into str_Dic, fills the widgets, then wires fresh confirm and cancel handlers.
 * Confirm handlers write controlValue back as records ended by "&|n" whose fields are split by
 * "&|u", then TweeningIE closes the window. name_Dic maps each global-variable row to its name and
 * feeds every dropdown through GetOption.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps itself in the static Instance so other scripts can open the panels; only the last instance
/// to run Awake is reachable that way.
/// </summary>
public class EditorControl : MonoBehaviour {
    private GameObject parentGO;
    public static EditorControl Instance;
    private Text text1,text2;
    private Button upButton, downButton;
    private Button cancelButton, confirmButton;
    private Dropdown inputDropdown;
    private InputField valueInputField, resultInputField, value1InputField, value2InputField;
    private Dropdown optionDropdown1, optionDropdown2, optionDropdown3, resultDropdown, value1Dropdown, value2Dropdown;
    private GameObject resultObj, value1Obj, value2Obj;
    private GameObject inputValuesUI, optionValuesUI,orderValuesUI,globalUI;
    private GameObject orderValuesContent,orderValuesPrefabs,globalGrid,globalPrefabObj;
    private Button addButton, deleteButton;
    /// <summary>
    /// Maps each row cloned in the order panel to the str_Dic key it came from, which is later
    /// matched against Line.id.
    /// </summary>
    private Dictionary<GameObject, string> obj_Dic = new Dictionary<GameObject, string>();
    /// <summary>
    /// Parsed form of the node being edited, filled by one of the GetControlValue overloads; the
    /// Open methods and their confirm handlers read it by key and by position.
    /// </summary>
    public Dictionary<string, string> str_Dic = new Dictionary<string, string>();
    /// <summary>
    /// One entry per global-variable row, holding the name shown in its NameInputField. Its
    /// enumeration order sets the option order in every dropdown, so dropdown index i means the
    /// i-th key of this dictionary.
    /// </summary>
    public Dictionary<GameObject, string> name_Dic = new Dictionary<GameObject, string>();
    /// <summary>
    /// Option list last given to the dropdowns by GetOption; OptionValuesOpen uses it to map a
    /// stored variable name back to a dropdown index.
    /// </summary>
    List<string> str_List;
    /// <summary>
    /// Holds the selection toggle of each global row, in creation order; the delete button removes
    /// the first one that is on.
    /// </summary>
    private List<Toggle> toggle_List = new List<Toggle>();
    /// <summary>
    /// Resolves every widget by its path in the hierarchy, so renaming or moving a child in the
    /// prefab breaks the matching Find call with a null reference.
    /// </summary>
    private void Awake() {
        parentGO = gameObject;
        Instance = this;
        inputValuesUI = parentGO.transform.Find("InputValuesUI").gameObject;
        optionValuesUI = parentGO.transform.Find("OptionValuesUI").gameObject;
        orderValuesUI = parentGO.transform.Find("OrderValuesUI").gameObject;
        // DragableCard is attached here at runtime, not in the prefab.
        orderValuesUI.AddComponent<DragableCard>();
        globalUI = parentGO.transform.Find("GlobalUI").gameObject;
        text1 = inputValuesUI.transform.Find("Text1").GetComponent<Text>();
        text2 = inputValuesUI.transform.Find("Text2").GetComponent<Text>();
        inputDropdown = inputValuesUI.transform.Find("InputDropdown").GetComponent<Dropdown>();
        valueInputField = inputValuesUI.transform.Find("ValueInputField").GetComponent<InputField>();
        resultObj = optionValuesUI.transform.Find("Result").gameObject;
        value1Obj = optionValuesUI.transform.Find("Value1").gameObject;
        value2Obj = optionValuesUI.transform.Find("Value2").gameObject;
        optionDropdown1 = optionValuesUI.transform.Find("OptionDropdown1").GetComponent<Dropdown>();
        optionDropdown2 = optionValuesUI.transform.Find("OptionDropdown2").GetComponent<Dropdown>();
        optionDropdown3 = optionValuesUI.transform.Find("OptionDropdown3").GetComponent<Dropdown>();
        resultInputField = resultObj.transform.Find("ResultInputField").GetComponent<InputField>();
        value1InputField = value1Obj.transform.Find("Value1InputField").GetComponent<InputField>();
        value2InputField = value2Obj.transform.Find("Value2InputField").GetComponent<InputField>();
        resultDropdown = resultObj.transform.Find("ResultDropdown").GetComponent<Dropdown>();
        value1Dropdown = value1Obj.transform.Find("Value1Dropdown").GetComponent<Dropdown>();
        value2Dropdown = value2Obj.transform.Find("Value2Dropdown").GetComponent<Dropdown>();
        orderValuesContent = orderValuesUI.transform.Find("Scroll View/Viewport/Content").gameObject;
        orderValuesPrefabs = orderValuesUI.transform.Find("Scroll View/Viewport/Content/Prefabs").gameObject;
        upButton = orderValuesUI.transform.Find("UpButton").GetComponent<Button>();
        downButton = orderValuesUI.transform.Find("DownButton").GetComponent<Button>();
        
        globalGrid = globalUI.transform.Find("Mask/ParentGrid").gameObject;
        globalPrefabObj = globalUI.transform.Find("Mask/ParentGrid/prefabObj").gameObject;
        addButton = globalUI.transform.Find("ButtonImage/AddButton").GetComponent<Button>();
        deleteButton = globalUI.transform.Find("ButtonImage/DeleteButton").GetComponent<Button>();

        // Because the object is deactivated here, Unity defers Start, and with it every listener
        // wired there, until one of the Open methods first activates parentGO.
        parentGO.SetActive(false);

        // Each stored entry must split on "&|u" into at least three parts, the row's GUID, its
        // name and its value, or the indexing on the next lines throws.
        string[] globalDates = NeedJson.Instance.GetNoisyPathList("globalDate");
        for (int i = 0; i < globalDates.Length; i++)
        {
            string[] c = globalDates[i].Split(new string[] { "&|u" }, StringSplitOptions.None);
            InstantiateGlobal(c[0], c[1], c[2]);
        }



    }

    void Start () {
        // The three mode dropdowns each switch one operand between a literal input field (option
        // 0) and a variable dropdown (option 1); any other option index leaves both widgets as
        // they are.
        optionDropdown1.onValueChanged.AddListener(delegate (int var) {
            if (optionDropdown1.value == 0)
            {
                resultInputField.gameObject.SetActive(true);
                resultDropdown.gameObject.SetActive(false);
            }
            else if (optionDropdown1.value == 1)
            {
                resultInputField.gameObject.SetActive(false);
                resultDropdown.gameObject.SetActive(true);
            }
        });
        optionDropdown2.onValueChanged.AddListener(delegate (int var) {
            if (optionDropdown2.value == 0)
            {
                value1InputField.gameObject.SetActive(true);
                value1Dropdown.gameObject.SetActive(false);
            }
            else if (optionDropdown2.value == 1)
            {
                value1InputField.gameObject.SetActive(false);
                value1Dropdown.gameObject.SetActive(true);
            }
        });
        optionDropdown3.onValueChanged.AddListener(delegate (int var) {
            if (optionDropdown3.value == 0)
            {
                value2InputField.gameObject.SetActive(true);
                value2Dropdown.gameObject.SetActive(false);
            }
            else if (optionDropdown3.value == 1)
            {
                value2InputField.gameObject.SetActive(false);
                value2Dropdown.gameObject.SetActive(true);
            }
        });
        addButton.onClick.AddListener(delegate () {
            InstantiateGlobal();
        });
        // Removes only the first selected row from name_Dic, the scene and toggle_List, then
        // rebuilds the dropdown options so the deleted name disappears.
        deleteButton.onClick.AddListener(delegate () {
            for (int i = 0; i < toggle_List.Count; i++)
            {
                if (toggle_List[i].isOn == true)
                {
                    name_Dic.Remove(toggle_List[i].transform.parent.gameObject);
                    Destroy(toggle_List[i].transform.parent.gameObject);
                    toggle_List.RemoveAt(i);
                
                    break;
                }
            }
            GetOption();
        });


    }

    void Update () {
    }

    /// <summary>
    /// Clones the hidden row template into the global grid. Called without arguments it makes a new
    /// variable with a fresh GUID, the default name and value "0"; Awake passes the stored GUID,
    /// name and value instead.
    /// </summary>
    public void InstantiateGlobal (string uuid = "", string name = "变量",string value="0") {
        GameObject go = Instantiate(globalPrefabObj);
        bool isBo = false;
        // SetParent keeps the world transform, which can change localScale under a scaled parent,
        // so the scale is reset right after.
        go.transform.SetParent(globalGrid.transform);
        go.SetActive(true);
        go.transform.localScale = Vector3.one;
        if (uuid== string.Empty)
        {
            // The row's GameObject name is its stable id: controlValue records refer to variables
            // by this GUID, not by the editable display name.
            go.name = Guid.NewGuid().ToString();
        }
        else
        {
            go.name = uuid;
        }
        // Only the default prefix is used for renaming: with "变量" and "变量0" already taken, a
        // requested "变量" becomes "变量1", and a taken custom name is replaced by the same numbered
        // default rather than a numbered form of itself.
        int sum = 0;
        while (name_Dic.ContainsValue(name)==true)
        {
            name = "变量" + sum++;
        }

        go.transform.Find("NameInputField").GetComponent<InputField>().text = name;
        go.transform.Find("ValueInputField").GetComponent<InputField>().text = value;
        // Every keystroke updates the stored name and refreshes the dropdowns, and sets isBo so
        // the end-edit handler knows the text really changed.
        go.transform.Find("NameInputField").GetComponent<InputField>().onValueChanged.AddListener(delegate (string var) {
            name_Dic[go] = var;
            isBo = true;
            GetOption();
        });
        // On end of edit the name is made unique against the other rows by suffixing a counter:
        // renaming a row to "a" while another row is called "a" yields "a0", then "a1" if that is
        // taken too. Writing the result back to the field fires onValueChanged again, which stores
        // the same name.
        go.transform.Find("NameInputField").GetComponent<InputField>().onEndEdit.AddListener(delegate (string var) {
            if (!isBo)
            {
                return;
            }
            // name and sum are captured locals of InstantiateGlobal, shared by both handlers of
            // this row.
            name = var;
            sum = 0;
            while (name_Dic.Any(kv => kv.Key != go && kv.Value == name))
            {
                name = var + sum++;
            }
            go.transform.Find("NameInputField").GetComponent<InputField>().text = name;
            name_Dic[go] = name;
            GetOption();
        });

        // Makes the toggles act as single selection: switching one on turns off every other row's
        // toggle; switching one off changes nothing else.
        go.transform.Find("Toggle").GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool var) {
            if (var)
            {
                foreach (Toggle t in toggle_List)
                {
                    if (go != t.transform.parent.gameObject)
                    {
                        t.isOn = false;
                    }

                }

            }

        });
        toggle_List.Add(go.transform.Find("Toggle").GetComponent<Toggle>());

        name_Dic.Add(go, name);
        GetOption();
    }
    /// <summary>
    /// Serializes every global row as GUID, name and current value joined by "&amp;|u", each record
    /// ended by "&amp;|n", and hands the whole string to NeedJson under the same key Awake reads.
    /// </summary>
    public void GlobalDate()
    {
        string str = string.Empty;
        foreach (var item in name_Dic)
        {
            str += item.Key.name + "&|u" + item.Value + "&|u" + item.Key.transform.Find("ValueInputField").GetComponent<InputField>().text+"&|n";
        }
        NeedJson.Instance.SetNoisyPathList("globalDate", str, true);
    }

    /// <summary>
    /// Rebuilds the options of all four variable dropdowns from name_Dic. With no variables a
    /// single "空" entry keeps the lists from being empty; the confirm handlers check name_Dic.Count
    /// before indexing so that entry never resolves to a row.
    /// </summary>
    void GetOption ()
    {
        str_List = new List<string>(name_Dic.Values);
        if (str_List.Count == 0)
        {
            str_List.Add("空");
        }
        resultDropdown.options.Clear();
        value1Dropdown.options.Clear();
        value2Dropdown.options.Clear();
        inputDropdown.options.Clear();

        resultDropdown.AddOptions(str_List);
        value1Dropdown.AddOptions(str_List);
        value2Dropdown.AddOptions(str_List);
        inputDropdown.AddOptions(str_List);
    }

    /// <summary>
    /// Resets the window before a panel is opened. It clears listeners on whatever cancelButton and
    /// confirmButton currently point to, so each Open method assigns its own panel's buttons first,
    /// which keeps handlers from earlier openings from firing.
    /// </summary>
    void Init () {
        
        inputValuesUI.SetActive(false);
        optionValuesUI.SetActive(false);
        orderValuesUI.SetActive(false);
        globalUI.SetActive(false);
        inputDropdown.gameObject.SetActive(false);
        cancelButton.onClick.RemoveAllListeners();
        confirmButton.onClick.RemoveAllListeners();
        valueInputField.onValueChanged.RemoveAllListeners();
        upButton.onClick.RemoveAllListeners();
        downButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Edits a single-value node whose caption is passed as _text. The kind of node is chosen from
    /// the caption's wording, and the value is the part after the last full-width colon with its
    /// unit removed.
    /// </summary>
    public void InputValuesOpen (Text _text, GameObject g_com) {

        cancelButton = inputValuesUI.transform.Find("CancelButton").GetComponent<Button>();
        confirmButton = inputValuesUI.transform.Find("ConfirmButton").GetComponent<Button>();
        Init();
        // A controlValue of exactly "1" is not parsed, so str_Dic keeps its earlier contents in
        // that case; otherwise it is refilled from the node.
        if (g_com.GetComponent<Node>().data.controlValue != "1")
        {
            GetControlValue(g_com.GetComponent<Node>().data);
        }
        inputValuesUI.SetActive(true);
        string str_Text = _text.text;
        parentGO.SetActive(true);
        parentGO.GetComponent<DOTweenAnimation>().DOPlayForward();
        string[] strs = new string[] { };
        valueInputField.gameObject.SetActive(true);
        // Loop caption, integer input: "循环：5次" splits on '：' into "循环" and "5次", and stripping "次"
        // leaves "5" in the field.
        if (str_Text.Contains("循环"))
        {
            text1.text = "循环";
            text2.text = "次";
            strs = str_Text.Split('：');
            valueInputField.contentType = InputField.ContentType.IntegerNumber;
            valueInputField.text = strs[strs.Length - 1].Replace("次", string.Empty);
        }
        else if (str_Text.Contains("定时"))
        {
            text1.text = "定时";
            text2.text = "秒";
            strs = str_Text.Split('：');
            valueInputField.contentType = InputField.ContentType.DecimalNumber;
            valueInputField.text = strs[strs.Length - 1].Replace("秒", string.Empty);
        }
        else if (str_Text.Contains("执行"))
        {
     

            if (str_Text.Contains("大于"))
            {
                text1.text = "大于";
            }
            else if (str_Text.Contains("小于"))
            {
                text1.text = "小于";
            }
            else if (str_Text.Contains("等于"))
            {
                text1.text = "等于";
            }
            inputDropdown.gameObject.SetActive(true);
            GetOption();
            globalUI.SetActive(true);
            List<GameObject> globalGO_List = new List<GameObject> (name_Dic.Keys);
            // Preselects the variable whose GUID contains the first key of str_Dic with any square
            // brackets removed; if none matches, the dropdown keeps the value it had.
            if (str_Dic.Count != 0)
            {
                for (int i = 0; i < globalGO_List.Count; i++)
                {
                    List<string> str_List= new List<string>(str_Dic.Keys);
                    if (globalGO_List[i].name.Contains(str_List[0].Replace("[",string.Empty).Replace("]",string.Empty)))
                    {
                        inputDropdown.value = i;
                    }
                }
            }
            text2.text = "执行";
            strs = str_Text.Split('：');
            valueInputField.contentType = InputField.ContentType.DecimalNumber;
            valueInputField.text = strs[strs.Length - 1].Replace("执行", string.Empty);
        }
        // The branch is chosen by which widget is visible. A comparison stores "GUID&|uvalue",
        // where the GUID is that of the row at the dropdown's index, or empty when no variables
        // exist; the other kinds store only the number. The caption is rebuilt in the same
        // "word：value unit" form that is parsed above.
        confirmButton.onClick.AddListener(delegate () {
            if (inputDropdown.gameObject.activeSelf)
            {
                List<GameObject> globalGO_List = new List<GameObject>(name_Dic.Keys);
                _text.text = text1.text + "：" + valueInputField.text  + text2.text;
                g_com.GetComponent<Node>().data.nodeName= _text.text;
                g_com.GetComponent<Node>().data.controlValue = (globalGO_List.Count > 0 ? globalGO_List[inputDropdown.value].name : string.Empty) + "&|u" + valueInputField.text;


            }
            else if (valueInputField.gameObject.activeSelf)
            {
                _text.text = text1.text + "：" + valueInputField.text + text2.text;
                g_com.GetComponent<Node>().data.controlValue = valueInputField.text;
                g_com.GetComponent<Node>().data.nodeName = _text.text;
            }
            StartCoroutine(TweeningIE());

        });

        cancelButton.onClick.AddListener(delegate () {
            StartCoroutine(TweeningIE());

        });
    }

    /// <summary>
    /// Closes the window by playing the DOTween animation backwards, then after one second shrinks
    /// the window by hand if its X scale is still above 0.9. About a hundred 0.01 steps bring a
    /// full-size window to zero, and the scale is then forced to exactly zero. The object stays
    /// active; only its scale hides it.
    /// </summary>
    private IEnumerator TweeningIE()
    {
        parentGO.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        yield return new WaitForSeconds(1);
        if (parentGO.transform.localScale.x >0.9f)
        {
            while (parentGO.transform.localScale.x>0)
            {
                parentGO.transform.localScale -= new Vector3(0.01f, 0.01f, 0.01f);
                yield return new WaitForSeconds(0.01f);
            }
            parentGO.transform.localScale = Vector3.zero;
        }
        yield return null;
    }
    /// <summary>
    /// Edits an arithmetic node with three operands, result, value1 and value2, each a literal or a
    /// global variable; wei picks the operator symbol shown between them.
    /// </summary>
    public void OptionValuesOpen (GameObject g_com,int wei) {
        cancelButton = optionValuesUI.transform.Find("CancelButton").GetComponent<Button>();
        confirmButton = optionValuesUI.transform.Find("ConfirmButton").GetComponent<Button>();
        Init();
        GetOption();
        NodeData g_nodeData = g_com.GetComponent<Node>().data;
        // The duplicate-keeping overload is used so that one variable chosen for two operands
        // still yields three entries in str_Dic.
        GetControlValue(g_nodeData,0);

        string str_Con = string.Empty;
        // With fewer than three parsed entries the node counts as unset and every operand falls
        // back to literal mode with "0".
        if (str_Dic !=null && str_Dic.Count>=3)
        {
            // A literal operand is stored under the key "result", "value1" or "value2". A variable
            // operand is stored under the variable's GUID, so it is found by position instead:
            // values 0, 1 and 2 of str_Dic are read as result, value1 and value2, relying on
            // str_Dic enumerating in the order the records were added.
            if (str_Dic.ContainsKey("result"))
            {
                optionDropdown1.value = 0;
                resultInputField.text = str_Dic["result"];
            }
            else
            {
                optionDropdown1.value = 1;
                // The stored variable name is mapped back to an index in the current option list;
                // a variable that no longer exists selects option 0.
                if (str_List.Contains(new List<string>(str_Dic.Values)[0])==true)
                {
                    resultDropdown.gameObject.SetActive(true);
                    resultInputField.gameObject.SetActive(false);
                    resultDropdown.value = str_List.IndexOf(new List<string>(str_Dic.Values)[0]);
                }
                else
                {
                    resultDropdown.value = 0;
                }
                
            }

            if (str_Dic.ContainsKey("value1"))
            {

                optionDropdown2.value = 0;
                value1InputField.text = str_Dic["value1"];
            }
            else
            {
                optionDropdown2.value = 1;
                if (str_List.Contains(new List<string>(str_Dic.Values)[1]) == true)
                {
                    value1Dropdown.gameObject.SetActive(true);
                    value1InputField.gameObject.SetActive(false);
                    value1Dropdown.value = str_List.IndexOf(new List<string>(str_Dic.Values)[1]);
                }
                else
                {
                    value1Dropdown.value = 0;
                }
            }

            if (str_Dic.ContainsKey("value2"))
            {
                optionDropdown3.value = 0;
                value2InputField.text = str_Dic["value2"];
            }
            else
            {
                optionDropdown3.value = 1;
                string x = new List<string>(str_Dic.Values)[2];
                if (str_List.Contains(x.Replace("$#$",string.Empty)) == true)
                {

                    value2Dropdown.gameObject.SetActive(true);
                    value2InputField.gameObject.SetActive(false);
                    value2Dropdown.value = str_List.IndexOf(x.Replace("$#$", string.Empty));
                    Debug.Log("value2Dropdown.value =" + value2Dropdown.value);
                }
                else
                {
                    value2Dropdown.value = 0;
                }
            }
        }
        else
        {
            Debug.Log(12);
             optionDropdown1.value = 0;
            optionDropdown2.value = 0;
            optionDropdown3.value = 0;
            resultInputField.text = "0";
            value1InputField.text = "0";
            value2InputField.text = "0";
            resultDropdown.value = 0;
            value1Dropdown.value = 0;
            value2Dropdown.value = 0;
        }


            globalUI.SetActive(true);
            optionValuesUI.SetActive(true);
            // -8, -9, -10 and -11 select "+", "-", "*" and "/"; any other wei leaves the symbol
            // from the previous opening.
            switch (wei)
            {
                case -8:
                    optionValuesUI.transform.Find("Text2").GetComponent<Text>().text = "+";
                    break;
                case -9:
                    optionValuesUI.transform.Find("Text2").GetComponent<Text>().text = "-";
                    break;
                case -10:
                    optionValuesUI.transform.Find("Text2").GetComponent<Text>().text = "*";
                    break;
                case -11:
                    optionValuesUI.transform.Find("Text2").GetComponent<Text>().text = "/";
                    break;
                default:
                    break;
            }

            parentGO.SetActive(true);
            parentGO.GetComponent<DOTweenAnimation>().DOPlayForward();

            // Builds one record per operand in result, value1, value2 order: "result&|u3&|n" for a
            // literal, or "GUID&|uname&|n" for a variable, where the GUID is that of the row at
            // the dropdown's index and the name is the dropdown's caption. That order is what the
            // positional reading above expects on the next opening.
            confirmButton.onClick.AddListener(delegate () {

                List<GameObject> globalGO_List = new List<GameObject>(name_Dic.Keys);
                if (resultInputField.gameObject.activeSelf)
                {
                    str_Con = str_Con + "result&|u" + resultInputField.text + "&|n";
                }
                else if (resultDropdown.gameObject.activeSelf)
                {
                    str_Con = str_Con + (globalGO_List.Count > 0 ? globalGO_List[resultDropdown.value].name : string.Empty) + "&|u" + resultDropdown.captionText.text + "&|n";
                }
                
                if (value1InputField.gameObject.activeSelf)
                {
                    str_Con = str_Con + "value1&|u" + value1InputField.text + "&|n";
                }
                else if (value1Dropdown.gameObject.activeSelf)
                {
                    str_Con = str_Con + (globalGO_List.Count > 0 ? globalGO_List[value1Dropdown.value].name : string.Empty) + "&|u" + value1Dropdown.captionText.text + "&|n";
                }

                if (value2InputField.gameObject.activeSelf)
                {
                    str_Con = str_Con + "value2&|u" + value2InputField.text + "&|n";
                }
                else if (value2Dropdown.gameObject.activeSelf)
                {
                    str_Con = str_Con + (globalGO_List.Count > 0 ? globalGO_List[value2Dropdown.value].name : string.Empty) + "&|u" + value2Dropdown.captionText.text + "&|n";
                }
                g_nodeData.controlValue = str_Con;

                g_com.GetComponent<Node>().data = g_nodeData ;
                StartCoroutine(TweeningIE());
   
            });

            cancelButton.onClick.AddListener(delegate () {
                StartCoroutine(TweeningIE());

            });

    }

    /// <summary>
    /// Parses controlValue into str_Dic. Records are split on "&amp;|n" and fields on "&amp;|u",
    /// with empty pieces dropped, so a record needs two non-empty fields to count:
    /// "value1&amp;|u&amp;|n" is skipped. The first record for a key wins and later ones with the
    /// same key are ignored.
    /// </summary>
    void GetControlValue(NodeData g_nodeData) {
        str_Dic.Clear();
        string[] strs = g_nodeData.controlValue.Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries).Length > 1 && !str_Dic.ContainsKey(strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0]))
            {
                str_Dic.Add(strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0], strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[1]);
            }
        }
    }

    /// <summary>
    /// Same parsing as the overload above, except that repeated keys are kept by appending "$#$" as
    /// often as needed: records "g1&amp;|ua", "g1&amp;|ua", "g1&amp;|ua" give keys g1, g1$#$ and
    /// g1$#$$#$. op is not read.
    /// </summary>
    void GetControlValue(NodeData g_nodeData,int op)
    {
        str_Dic.Clear();
        string[] strs = g_nodeData.controlValue.Split(new string[] { "&|n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < strs.Length; i++)
        {
            if (strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries).Length > 1 && !str_Dic.ContainsKey(strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0]))
            {
                str_Dic.Add(strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0], strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[1]);
            }
            else if (strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries).Length > 1 && str_Dic.ContainsKey(strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0]))
            {
                string key = strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[0];
                while (str_Dic.ContainsKey(key + "$#$")) key += "$#$";
                str_Dic.Add(key +"$#$", strs[i].Split(new string[] { "&|u" }, StringSplitOptions.RemoveEmptyEntries)[1]);
            }
        }
    }

    /// <summary>
    /// Lists the entries of the node's controlValue as rows that can be reordered. Each row's key
    /// is expected to be the id of a Line in MainManager.Instance.lineList.
    /// </summary>
    public void OrderValuesOpen (GameObject g_com) {

        NodeData g_nodeData = g_com.GetComponent<Node>().data;
        GetControlValue(g_nodeData);


        cancelButton = orderValuesUI.transform.Find("CancelButton").GetComponent<Button>();
        confirmButton = orderValuesUI.transform.Find("ConfirmButton").GetComponent<Button>();
        Init();
        upButton.onClick.RemoveAllListeners();
        downButton.onClick.RemoveAllListeners();
        // Rows from the previous opening are destroyed first so the list holds only this node's
        // entries.
        foreach (var item in obj_Dic)
        {
            Destroy(item.Key);
        }
        obj_Dic.Clear();
        orderValuesContent.SetActive(true);
        GameObject obj = null;
        for (int i = 0; i < str_Dic.Count; i++)
        {
            GameObject go = Instantiate(orderValuesPrefabs);
            go.transform.SetParent(orderValuesContent.transform);
            // Rows are numbered from 1 in str_Dic order, and the number is later rewritten from
            // the sibling index.
            go.transform.Find("Text").GetComponent<Text>().text = (obj_Dic.Count + 1).ToString();
            go.transform.Find("NameText").GetComponent<Text>().text = new List<string>(str_Dic.Values)[i];
            // Clicking a row selects it: every child of the content is made interactable again,
            // the clicked row is disabled as the visual mark, and it becomes obj, the target of
            // the up and down buttons.
            go.GetComponent<Button>().onClick.AddListener(delegate () {
                foreach (Transform tra in orderValuesContent.transform)
                {
                    tra.GetComponent<Button>().interactable = true;
                }
                go.GetComponent<Button>().interactable = false;
                obj = go;
            });
            obj_Dic.Add(go, (new List<string>(str_Dic.Keys))[i]);
            go.SetActive(true);
        }
        
        orderValuesUI.SetActive(true);
        parentGO.SetActive(true);
        parentGO.GetComponent<DOTweenAnimation>().DOPlayForward();

        // Moves the selected row up one place without letting it reach sibling index 0, then
        // relabels every child with its sibling index, which matches the 1-based numbering when
        // the template child sits at index 0. The try swallows the exception raised when no row
        // has been selected and obj is still null.
        upButton.onClick.AddListener(delegate () {
            try
            {
                if (obj.transform.GetSiblingIndex() > 1)
                {
                    obj.transform.SetSiblingIndex(obj.transform.GetSiblingIndex() - 1);
                    foreach (Transform tra in orderValuesContent.transform)
                    {
                        Text text = tra.transform.Find("Text").GetComponent<Text>();
                        int index = tra.transform.GetSiblingIndex();
                        text.text = index.ToString();
                    }
                }
            }
            catch
            {
            }
        });

        // Moves the selected row down one place and relabels the children the same way.
        downButton.onClick.AddListener(delegate () {
            
            if (obj.transform.GetSiblingIndex() < orderValuesContent.transform.childCount)
            {
                
                obj.transform.SetSiblingIndex(obj.transform.GetSiblingIndex() + 1);
                foreach (Transform tra in orderValuesContent.transform)
                {
                    Text text = tra.transform.Find("Text").GetComponent<Text>();
                    int index = tra.transform.GetSiblingIndex();
                    text.text = index.ToString();
                }
            }
        });
        string str_Con = string.Empty;
        // Applies the new order in two places. Each row's Line is taken out of
        // MainManager.Instance.lineList in displayed order and all of them are appended at the
        // end, so lines [A, B, C] with rows shown as C, A become [B, C, A]. controlValue is then
        // rebuilt as "key&|uname&|n" records in displayed order.
        confirmButton.onClick.AddListener(delegate () {
            str_Con = string.Empty;
            List<Line> lineList = new List<Line>();
            int wei = 0;
            foreach (Transform tra in orderValuesContent.transform)
            {
                if (obj_Dic.ContainsKey(tra.gameObject))
                {
                    wei = MainManager.Instance.lineList.FindIndex(delegate (Line line) { return line.id == obj_Dic[tra.gameObject]; });
                    lineList.Add(MainManager.Instance.lineList[wei]);
                    MainManager.Instance.lineList.RemoveAt(wei);
                }
            }
            MainManager.Instance.lineList.AddRange(lineList);
            foreach (Transform tra in orderValuesContent.transform)
            {
                if (obj_Dic.ContainsKey(tra.gameObject))
                {
                    str_Con = str_Con + obj_Dic[tra.gameObject] + "&|u" + tra.transform.Find("NameText").GetComponent<Text>().text + "&|n";
                }
            }
            g_nodeData.controlValue = str_Con;
            g_com.GetComponent<Node>().data = g_nodeData;

            for (int i = 0; i < MainManager.Instance.componentList.Count; i++)
            {
                if (MainManager.Instance.componentList[i] == g_com.transform.parent.parent.GetComponent<G_Component>())
                {
                    Debug.Log("here we go");
                }
            }
            StartCoroutine(TweeningIE());
        });

        cancelButton.onClick.AddListener(delegate () {
            StartCoroutine(TweeningIE());
        });
    }
}
