/*
 * Keeps the list of text containers and the one currently selected, and passes each toolbar action
 * to that container. The instance sets itself as Instance in Awake, and items reach the current
 * container through Instance.opTextContainer. New containers are built from a Resources prefab,
 * added to both lists and selected at once. Most actions do nothing when no container is selected;
 * Save instead looks containers up by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System.Collections.Generic;

public class TextEditManager : MonoBehaviour
{
    private static TextEditManager _instance;
    public static TextEditManager Instance { get { return _instance; } }

    public TextContainer opTextContainer;
    public Transform containerLayout;
    public Dropdown dropdown_FontSize;
    public Dropdown dropdown_FontType;
    public ColorWindow colorWindow;

    /// <summary>
    /// containerList and containerGoList are kept in step: entries are added in AddContainer and
    /// removed in RemoveContainer.
    /// </summary>
    public List<TextContainer> containerList = new List<TextContainer>();

    public List<GameObject> containerGoList = new List<GameObject>();

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    public void AddContainer()
    {
        // Loads the prefab from a Resources folder and places the copy under containerLayout.
        GameObject go = Instantiate(Resources.Load("Prefabs/TextContainer", typeof(GameObject))) as GameObject;
        go.transform.SetParent(containerLayout);

        containerList.Add(go.GetComponent<TextContainer>());
        containerGoList.Add(go);

        // The new container becomes the current one before SelectContainer also marks it active.
        opTextContainer = go.GetComponent<TextContainer>();

        SelectContainer(go.GetComponent<TextContainer>());
    }

    /// <summary>
	/// 移除文本列表
	/// </summary>
    public void RemoveContainer()
    {
        if (opTextContainer != null)
        {
            containerGoList.Remove(opTextContainer.gameObject);
            containerList.Remove(opTextContainer.GetComponent<TextContainer>());

            Destroy(opTextContainer.gameObject);
            // After removal no container is current, so the forwarding methods below do nothing
            // until one is selected or added.
            opTextContainer = null;
        }
    }

    /// <summary>
    /// Every container is disabled first, then only the chosen one is activated, so at most one is
    /// shown as active; container must not be null.
    /// </summary>
    public void SelectContainer(TextContainer container)
    {
        foreach (var item in containerList)
        {
            item.SetDisable();
        }
        opTextContainer = container;
        container.SetActive();
    }

    public void AddText()
    {
        if (opTextContainer != null)
        {
            opTextContainer.AddText();
        }
    }

    public void AddImage()
    {
        if (opTextContainer != null)
        {
            opTextContainer.AddImage();
        }
    }

    public void Delete()
    {
        if (opTextContainer != null)
        {
            opTextContainer.Delete();
        }
    }

    public void SelectFontSize()
    {
        if (opTextContainer != null)
        {
            opTextContainer.SelectFontSize();
        }
    }

    public void SelectFontType()
    {
        if (opTextContainer != null)
        {
            opTextContainer.SelectFontType();
        }
    }

    public void OpenColorWindow()
    {
        if (opTextContainer != null)
        {
            opTextContainer.OpenColorWindow();
        }
    }

    public void SetAnchorLeft()
    {
        if (opTextContainer != null)
        {
            opTextContainer.SetAnchorLeft();
        }
    }

    public void SetAnchorCenter()
    {
        if (opTextContainer != null)
        {
            opTextContainer.SetAnchorCenter();
        }
    }

    public void SetAnchorRight()
    {
        if (opTextContainer != null)
        {
            opTextContainer.SetAnchorRight();
        }
    }

    public void SetImage(string url)
    {
        if (opTextContainer != null)
        {
            opTextContainer.SetImage(url);
        }
    }

    /// <summary>
    /// Loads into the current container only, whatever that container is called.
    /// </summary>
    public void Load(string name)
    {
        if (opTextContainer != null)
        {
            opTextContainer.Load(name);
        }
    }

    /// <summary>
    /// Looks up containers by GameObject name and saves each one that matches; if none match,
    /// nothing is saved.
    /// </summary>
    public void Save(string name)
    {
        foreach (var item in containerList)
        {
            if (item.name == name)
            {
                item.Save(name);
            }
        }
    }
}
