/*
 * Handles a category button: a click re-enables the Text buttons of every container, hides all
 * label objects and then shows one label for each entry in LabelStrList, with that entry as its
 * text. It then asks EnvironmentObjUI.Instance for the goods of CategoryId and copies this
 * button's text into location3Obj. Last, it disables its own button so that it stays marked as
 * selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonValue : MonoBehaviour
{
    private string value;
    private string categoryId;
    private GameObject location3Obj;
    private List<GameObject> containerList;
    private List<GameObject> labelObjList;		//标签列表
    private List<string> labelStrList;			//分类标签列表

    public List<GameObject> LabelObjList
    {
        get { return labelObjList; }
        set { labelObjList = value; }
    }
    public List<string> LabelStrList
    {
        get { return labelStrList; }
        set { labelStrList = value; }
    }

    public GameObject Location3Obj
    {
        get { return location3Obj; }
        set { location3Obj = value; }
    }
    public string Value
    {
        get { return value; }
        set { this.value = value; }
    }
    public string CategoryId
    {
        get { return categoryId; }
        set { categoryId = value; }
    }
    public List<GameObject> ContainerList
    {
        get { return containerList; }
        set { containerList = value; }
    }

    void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnButton);
    }

    public void OnButton()
    {
        foreach (var container in containerList)
        {
            container.transform.Find("Text").GetComponent<Button>().interactable = true;
        }
        foreach (var obj in LabelObjList)
        {
            obj.SetActive(false);
        }
        // Labels are matched by index, so LabelObjList needs at least as many entries as
        // LabelStrList; any extra label objects stay hidden.
        for (int i = 0; i < LabelStrList.Count; i++)
        {
            LabelObjList[i].transform.Find("Text").GetComponent<Text>().text = labelStrList[i];
            labelObjList[i].SetActive(true);
        }
        EnvironmentObjUI.Instance.GetGoodsCategory(CategoryId);
        location3Obj.transform.Find("Text").GetComponent<Text>().text = gameObject.GetComponent<Text>().text;
        // The minimum size is 0.23 of the text's preferred size, so a preferred width of 200 gives
        // a minWidth of 46.
        location3Obj.GetComponent<LayoutElement>().minWidth = location3Obj.transform.Find("Text").GetComponent<Text>().preferredWidth * 0.23f;
        location3Obj.GetComponent<LayoutElement>().minHeight = location3Obj.transform.Find("Text").GetComponent<Text>().preferredHeight * 0.23f;
        GetComponent<Button>().interactable = false;
    }
}
