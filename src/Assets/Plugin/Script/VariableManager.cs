/*
 * Provides the UI for local and public variable lists, plus one shared edit dialog. Each list item
 * is a VariableGoBase that holds a VariableData. Its toggle reports selection back to its manager
 * panel through Select. Both manager panels create items from the same prefab pattern and open
 * SetVariablePanel to edit the selected item. On confirm, that panel writes the form back into the
 * item's VariableData and refreshes its label. VariableManagerPanel keeps graph.data.variableList
 * in step with its items, and PublicVariableManagerPanel does the same with its own dataList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//局部变量项
public class LocalVariableGo : VariableGoBase
{
    /// <summary>
    /// Only a toggle turning on updates the selection; turning off leaves the previous selection in
    /// place.
    /// </summary>
    public override void Select(bool isOn)
    {
        if (isOn)
        {
            MainManager.Instance.variableManagerPanel.selectVariableGo = this;
        }
    }
}

//公共变量项
public class PublicVariableGo : VariableGoBase
{
    public override void Select(bool isOn)
    {
        if (isOn)
        {
            MainManager.Instance.publicVariableManagerPanel.selectVariableGo = this;
        }
    }
}

//公共变量管理面板　
public class PublicVariableManagerPanel : MonoBehaviour
{
    public GameObject variablePrefab;
    public Transform container;
    public PublicVariableGo selectVariableGo;

    public List<VariableData> dataList = new List<VariableData>();

    //公共变量项列表
    private List<PublicVariableGo> publicVariableGoList = new List<PublicVariableGo>();

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    //加载公共变量列表
    public void LoadPublicVariableDataList()
    {
        // Clears the selection and destroys all existing items before rebuilding one item per
        // dataList entry.
        selectVariableGo = null;

        for (int i = 0; i < publicVariableGoList.Count; i++)
        {
            UnityEngine.Object.Destroy(publicVariableGoList[i].gameObject);
        }
        publicVariableGoList = new List<PublicVariableGo>();

        foreach (var data in dataList)
        {
            GameObject go = UnityEngine.Object.Instantiate(variablePrefab);
            go.transform.SetParent(container);
            go.GetComponent<Toggle>().group = container.GetComponent<ToggleGroup>();
            // The item shares the VariableData object held in dataList, so edits made through
            // SetVariablePanel change the list entry directly.
            go.GetComponent<PublicVariableGo>().variableData = data;
            go.GetComponent<PublicVariableGo>().UpdateNameLabel();

            publicVariableGoList.Add(go.GetComponent<PublicVariableGo>());
        }
    }

    //添加变量
    public void OnAddVariableButton()
    {
        // The new item's data is already in dataList, so cancelling the dialog still leaves an
        // "Untitled" variable with value 0.
        PublicVariableGo  publicVariableGo = InstantiateVariableGo();
        MainManager.Instance.setVariablePanel.Open(publicVariableGo);
        publicVariableGo.GetComponent<Toggle>().isOn = true;
    }

    //删除变量
    public void OnRemoveVariableButton()
    {
        if (selectVariableGo == null)
        {
            Prompt.Instance.Show("请选择需要删除的变量", 2.5f);
            return;
        }

        // The data, the item list and the GameObject are all removed so the three stay in step.
        dataList.Remove(selectVariableGo.variableData);
        publicVariableGoList.Remove(selectVariableGo);
        UnityEngine.Object.Destroy(selectVariableGo.gameObject);
        selectVariableGo = null;
    }

    //设置变量
    public void OnSetVariableButton()
    {
        if (selectVariableGo == null)
        {
            Prompt.Instance.Show("请选择需要设置的变量", 2.5f);
            return;
        }

        MainManager.Instance.setVariablePanel.Open(selectVariableGo);
    }

    //取消
    public void OnCancelButton()
    {
        Close();
    }

    //实例化变量项
    private PublicVariableGo InstantiateVariableGo()
    {
        GameObject go = UnityEngine.Object.Instantiate(variablePrefab);

        go.transform.SetParent(container);

        go.GetComponent<Toggle>().group = container.GetComponent<ToggleGroup>();

        PublicVariableGo  publicVariableGo = go.GetComponent<PublicVariableGo>();
        publicVariableGo.InitData();
        publicVariableGoList.Add(publicVariableGo);
        dataList.Add(publicVariableGo.variableData);

        return publicVariableGo;
    }
}

//设置变量面板
public class SetVariablePanel : MonoBehaviour
{
    public VariableGoBase variableGo;         //当前选择的变量
    private VariableData data;                //变量数据
    public InputField input_name;       //名称输入框
    public InputField input_value;      //值输入框
    public Dropdown dropdown_type;      //类型输入框

    /// <summary>
    /// Fills the form from the item's data; the content type is set before the value so the field
    /// accepts the stored text.
    /// </summary>
    public void Open(VariableGoBase variableGo)
    {
        this.variableGo = variableGo;
        data = variableGo.variableData;

        input_name.text = data.name;
        SetInputValueContent(data.type);
        dropdown_type.value = (int)data.type;
        input_value.text = data.value.ToString();


        gameObject.SetActive(true);
    }

    public void Close()
    {
        data = null;

        gameObject.SetActive(false);
    }

    public void VayTypeChange(int value)
    {
        // Changing the type clears the old value, since it may not fit the new content type.
        input_value.text = string.Empty;
        SetInputValueContent((VariableType)value);
    }

    private void SetInputValueContent(VariableType type)
    {
        switch (type)
        {
            case VariableType._int:
                input_value.contentType = InputField.ContentType.IntegerNumber;
                break;
            case VariableType._float:
                input_value.contentType = InputField.ContentType.DecimalNumber;
                break;
            case VariableType._string:
                input_value.contentType = InputField.ContentType.Standard;
                break;
        }
    }

    //确认
    public void OnConfirmButton()
    {
        // Empty name or value leaves the data unchanged and the dialog open.
        if (input_name.text == string.Empty || input_value.text == string.Empty)
        {
            Prompt.Instance.Show("变量名和变量值不能为空", 2.5f);
            return;
        }

        data.name = input_name.text;
        data.type = (VariableType)dropdown_type.value;
        // The value is stored as the field's text whatever the selected type.
        data.value = input_value.text;

        variableGo.UpdateNameLabel();
        Close();
    }

    //取消
    public void OnCancelButton()
    {
        Close();
    }
}

public abstract class VariableGoBase : MonoBehaviour
{
    public Text nameLabel;
    public VariableData variableData = new VariableData();

    //初始化
    public void InitData()
    {
        // A new item takes its id from MainManager.GetID and starts as an int named "Untitled"
        // with value 0.
        variableData.id = MainManager.Instance.GetID();
        variableData.name = "Untitled";
        variableData.type = VariableType._int;
        variableData.value = 0;

        UpdateNameLabel();
    }

    /// 更新变量名称
    public void UpdateNameLabel()
    {
        nameLabel.text = variableData.name;
    }
    public abstract void Select(bool isOn);
}

///局部变量管理面板
public class VariableManagerPanel : MonoBehaviour
{
    public GameObject variablePrefab;
    public Transform variableContainer;
    public Graph graph;

    /// <summary>
    /// Rebuilt on every Open, so it only lists items created since the last Open.
    /// </summary>
    public List<LocalVariableGo> varGoList;            //已经初始化的变量GameObject
    public LocalVariableGo selectVariableGo;           //当前选择的变量

    /// 打开面板
    public void Open(Graph graph)
    {
        this.graph = graph;
        gameObject.SetActive(true);

        varGoList = new List<LocalVariableGo>();

        // DestroyImmediate is needed here because Destroy is deferred, so childCount would never
        // drop and the loop would not end.
        while (variableContainer.childCount > 0)
        {
            DestroyImmediate(variableContainer.GetChild(0).gameObject);
        }

        //依次将变量列表中的数据显示到面板上
        foreach (var v in graph.data.variableList)
        {
            InstanceVarGo(v);
        }
    }

    //实例化变量项
    private LocalVariableGo InstanceVarGo(VariableData data = null)
    {
        GameObject go = UnityEngine.Object.Instantiate(variablePrefab);
        go.transform.SetParent(variableContainer);
        go.GetComponent<Toggle>().group = variableContainer.GetComponent<ToggleGroup>();

        LocalVariableGo varGo = go.GetComponent<LocalVariableGo>();
        if (data != null)
        {
            varGo.variableData = data;
            varGo.UpdateNameLabel();
        }
        else
        {
            varGo.InitData();
        }
        varGoList.Add(varGo);

        return varGo;
    }

    /// 添加变量
    public void AddVariable()
    {
        //若节点数量不大于限定值则执行
        if (graph.data.variableList.Count >= 21) Prompt.Instance.Show("变量数量已达到上限！", 2.5f);
        else
        {
            LocalVariableGo varGo = InstanceVarGo();
            graph.data.variableList.Add(varGo.variableData);

            selectVariableGo = varGo;
            MainManager.Instance.setVariablePanel.Open(varGo);
            // Turning the toggle on also routes through Select to set selectVariableGo.
            varGo.GetComponent<Toggle>().isOn = true;
        }
    }

    /// 删除变量
    public void RemoveVariable()
    {
        if (selectVariableGo == null)
        {
            Prompt.Instance.Show("请选择需要删除的变量", 2.5f);
            return;
        }

        graph.data.variableList.Remove(selectVariableGo.variableData);
        varGoList.Remove(selectVariableGo);
        UnityEngine.Object.Destroy(selectVariableGo.gameObject);
        selectVariableGo = null;
    }

    /// 设置变量
    public void SetVariable()
    {
        if (selectVariableGo == null)
        {
            Prompt.Instance.Show("请选择需要设置的变量", 2.5f);
            return;
        }

        MainManager.Instance.setVariablePanel.Open(selectVariableGo);
    }


    //取消
    public void Cancel()
    {
        gameObject.SetActive(false);
        // Clearing the graph means Open must be called again before adding or removing variables.
        graph = null;
        selectVariableGo = null;
    }
}
