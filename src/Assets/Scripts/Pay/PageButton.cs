/*
 * Makes a numbered page button for a paged list. Clicking it reads the page number from its own
 * label, marks that page as current across every button in totalPageObjList, and asks
 * EnvironmentObjUI to load that page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageButton : MonoBehaviour
{
    public string categoryId;           //当前分类ID
    public int totalPage;               //总页数
    public int currentPage;				//当前页数

    public InputField gotoInputField;	//跳转页输入框

    public List<GameObject> totalPageObjList;

    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            // int.Parse throws FormatException if the label is not a number, so only numeric
            // labels work here.
            GetCurrentPage(int.Parse(transform.Find("Text").GetComponent<Text>().text), false);
        });
    }

    void Update()
    {

    }

    /// <summary>
    /// Re-enables every page button, then disables the one whose currentPage equals value and
    /// copies value into the goto box; a null list does nothing.
    /// </summary>
    public void SetCurrentPage(int value ,bool isBo)
    {
        if (totalPageObjList == null)
        {
            return;
        }

        foreach (GameObject totalPageObj in totalPageObjList)
        {
            totalPageObj.GetComponent<Button>().interactable = true;
            //判断当前页
            if (totalPageObj.GetComponent<PageButton>().currentPage == value)
            {
                totalPageObj.GetComponent<Button>().interactable = false;
                gotoInputField.text = value.ToString();
            }
        }
    }

    public void GetCurrentPage(int _currentPage ,bool _isBo)
    {
        SetCurrentPage(_currentPage, false);
        //判断当前页是否相同执行刷新数据；如果相同别执行刷新数据；
        if (currentPage != _currentPage)
        {
            EnvironmentObjUI.Instance.SetCurrentPage(categoryId, _currentPage, totalPage, true);
            EnvironmentObjUI.Instance.categoryInt = _currentPage;
        }
        Debug.Log("_currentPage = " + _currentPage);
    }
}
