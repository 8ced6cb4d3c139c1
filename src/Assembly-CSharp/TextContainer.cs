/*
 * Holds a scrollable container of editable text and image objects for one page. It keeps each
 * object's GameObject in goList and its DataModel in dataModelList. Each DataModel stores position
 * and size as fractions of containerSize, so a page can be saved to JSON and rebuilt at the same
 * scale. Font, alignment, colour and image edits act on operationObj, which is assigned outside
 * this class, and each edit updates both the visible Text and the DataModel so the next Save picks
 * it up. After changes, the container's height is grown to fit the lowest object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

public class TextContainer : MonoBehaviour, IPointerDownHandler
{
    public ScrollRect scrollRect;

    public Transform container;

    public Vector2 containerSize;

    public GameObject operationObj;

    public GameObject mask;

    public List<DataModel> dataModelList = new List<DataModel>();

    public List<GameObject> goList = new List<GameObject>();





    /// <summary>
    /// Only the highlight changes here: every mask in goList is hidden and then the given object's
    /// mask is shown. operationObj is not touched.
    /// </summary>
    public void SelectObj(EditObj obj)
    {
        foreach (var item in goList)
        {
            item.GetComponent<EditObj>().mask.SetActive(false);
        }

        obj.mask.SetActive(true);
    }

    public void AddText()
    {
        CreateEditObj(AssetBundleManager.Instance.GetObjName("EditObj_Text"), EditObjType.Text);
    }

    public void AddImage()
    {
        CreateEditObj(AssetBundleManager.Instance.GetObjName("EditObj_Image"), EditObjType.Image);
    }

    /// <summary>
    /// The new object is placed at the container's local origin. Its size is stored as fractions,
    /// so a sizeDelta.x of 200 in an 800-wide container gives a width of 0.25.
    /// </summary>
    private void CreateEditObj(GameObject go, EditObjType type)
    {
        GameObject obj = Instantiate(go);
        obj.transform.SetParent(this.container.transform);
        obj.transform.localPosition = Vector3.zero;
        if (type == EditObjType.Image)
        {
            // An image object takes the sprite currently shown in TextAndTextureUI, if there is
            // one.
            if (TextAndTextureUI.Instance.ima.sprite != null)
            {
                obj.GetComponent<Image>().sprite = TextAndTextureUI.Instance.ima.sprite;
            }
        }
        DataModel dataModel = obj.GetComponent<EditObj>().dataModel;
        dataModel.type = type;
        dataModel.pos_x = obj.transform.localPosition.x / containerSize.x;
        dataModel.pos_y = obj.transform.localPosition.y / containerSize.y;
        dataModel.width = obj.GetComponent<RectTransform>().sizeDelta.x / containerSize.x;
        dataModel.height = obj.GetComponent<RectTransform>().sizeDelta.y / containerSize.y;

        if (type == EditObjType.Text)
        {
            obj.transform.Find("Text").GetComponent<Text>().fontSize = 14;
            dataModel.fontSize = 14;
            AttributeUI.Instance.SetARText(obj);
        }
        else if (TextAndTextureUI.Instance.url != string.Empty && TextAndTextureUI.Instance.url != null)
        {
            // The path is registered with NeedJson under a key made from the current pathDic
            // count, and the URL is also stored on the model so Save writes it out.
            NeedJson.Instance.SetPathList("DataModel" + NeedJson.pathDic.Count, TextAndTextureUI.Instance.url);
            obj.GetComponent<EditObj>().dataModel.imageUrl = TextAndTextureUI.Instance.url;
        }
        dataModelList.Add(dataModel);
        goList.Add(obj);
        SelectObj(obj.GetComponent<EditObj>());
    }


    /// <summary>
    /// The model and the GameObject are removed from both lists before the object is destroyed, and
    /// the height is then recomputed from the remaining objects.
    /// </summary>
    public void Delete()
    {
        if (operationObj != null)
        {
            dataModelList.Remove(operationObj.GetComponent<EditObj>().dataModel);
            goList.Remove(operationObj);
            Destroy(operationObj);
            operationObj = null;
            SetContainerHeight();
        }
    }

    public void SelectFontSize()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                // The dropdown's label text is parsed as the size, so a non-numeric label makes
                // int.Parse throw.
                int fontSize = int.Parse(TextEditManager.Instance.dropdown_FontSize.transform.Find("Label").GetComponent<Text>().text);
                operationObj.transform.Find("Text").GetComponent<Text>().fontSize = fontSize;
                operationObj.GetComponent<EditObj>().dataModel.fontSize = fontSize;
            }
        }
    }

    public void SelectFontType()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                // The dropdown index is cast straight to FontStyle, so the option order has to
                // follow the enum order.
                operationObj.transform.Find("Text").GetComponent<Text>().fontStyle = (FontStyle)TextEditManager.Instance.dropdown_FontType.value;
                operationObj.GetComponent<EditObj>().dataModel.fontStyle = (FontStyle)TextEditManager.Instance.dropdown_FontType.value;
            }
        }
    }

    public void OpenColorWindow()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                TextEditManager.Instance.colorWindow.Open(operationObj.transform.Find("Text").GetComponent<Text>());
            }
        }
    }

    public void SetAnchorLeft()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                operationObj.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.UpperLeft;
                operationObj.GetComponent<EditObj>().dataModel.textAnchor = TextAnchor.UpperLeft;
            }
        }
    }

    public void SetAnchorCenter()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                operationObj.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.UpperCenter;
                operationObj.GetComponent<EditObj>().dataModel.textAnchor = TextAnchor.UpperCenter;
            }
        }
    }

    public void SetAnchorRight()
    {
        if (operationObj != null)
        {
            if (operationObj.GetComponent<EditObj>().dataModel.type == EditObjType.Text)
            {
                operationObj.transform.Find("Text").GetComponent<Text>().alignment = TextAnchor.UpperRight;
                operationObj.GetComponent<EditObj>().dataModel.textAnchor = TextAnchor.UpperRight;
            }
        }
    }

    /// <summary>
    /// Text objects also carry an Image, so a background image can be loaded for either type.
    /// </summary>
    public void SetImage(string url)
    {
        if (operationObj != null)
        {
            DataModel dataModel = operationObj.GetComponent<EditObj>().dataModel;
            if (dataModel.type == EditObjType.Text || dataModel.type == EditObjType.Image)
            {
                StartCoroutine(WWWLoadImage(operationObj.GetComponent<Image>(), url));
            }
        }
    }

    /// <summary>
    /// The current objects are destroyed and both lists are reset before reading. If reading or
    /// parsing fails, the page stays empty and a warning is logged.
    /// </summary>
    public void Load(string name)
    {
        foreach (var item in goList)
        {
            Destroy(item);
        }
        goList = new List<GameObject>();
        dataModelList = new List<DataModel>();

        try
        {
            // 从文件读取并反序列化为对象
            string[] lines = System.IO.File.ReadAllLines(EditProjectUI.btn_path + "/Data/" + name);

            // Only the first line of the file is parsed, as a JSON array of DataModel.
            dataModelList = JsonMapper.ToObject<List<DataModel>>(lines[0]);

            foreach (var item in dataModelList)
            {
                GameObject go = null;
                switch (item.type)
                {
                    case EditObjType.Text:
                        go = AssetBundleManager.Instance.GetObjName("EditObj_Text");
                        Text text = go.transform.Find("Text").GetComponent<Text>();
                        text.text = item.text;
                        text.fontSize = (int)item.fontSize;
                        text.fontStyle = item.fontStyle;
                        text.color = new Color32(item.color_r, item.color_g, item.color_b, item.color_a);
                        text.alignment = item.textAnchor;
                        go.GetComponent<EditObj>().dataModel.text = item.text;
                        if (item.imageUrl != string.Empty)
                        {
                            StartCoroutine(WWWLoadImage(go.GetComponent<Image>(), "file://" + StartScript.WindowsToIOS(EditProjectUI.btn_path) + item.imageUrl));
                        }
                        goList.Add(go);
                        break;
                    case EditObjType.Image:
                        go = AssetBundleManager.Instance.GetObjName("EditObj_Image");
                        if (item.imageUrl != string.Empty)
                        {
                            StartCoroutine(WWWLoadImage(go.GetComponent<Image>(), "file://" + StartScript.WindowsToIOS(EditProjectUI.btn_path) + item.imageUrl));
                        }
                        goList.Add(go);
                        break;
                }
                // The loaded model replaces the object's own, and the fractional position and size
                // are scaled back up by containerSize.
                go.GetComponent<EditObj>().dataModel = item;
                go.transform.SetParent(container);
                go.transform.localPosition = new Vector3((float)item.pos_x * containerSize.x, (float)item.pos_y * containerSize.y);
                go.GetComponent<RectTransform>().sizeDelta = new Vector2((float)item.width * containerSize.x, (float)item.height * containerSize.y);

                SelectObj(go.GetComponent<EditObj>());

            }

            // The height starts at one container height and grows to the largest |pos_y| + height.
            // For example, pos_y = -1.2 and height = 0.3 give 1.5, so the container becomes 1.5 ×
            // containerSize.y tall.
            float h = 1f;
            foreach (var item in dataModelList)
            {
                float temp = Mathf.Abs((float)item.pos_y) + (float)item.height;
                if (temp > h)
                {
                    h = temp;
                }
            }
            container.GetComponent<RectTransform>().sizeDelta = new Vector2(0, h * containerSize.y);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("读取失败：" + ex.Message);

        }
    }

    /// <summary>
    /// What gets written is the dataModelList of the container in TextEditManager.containerList
    /// whose name equals the file name, with the last match winning. If none matches, an empty JSON
    /// array is written. FileMode.Create overwrites any existing file.
    /// </summary>
    public void Save(string name)
    {
        List<DataModel> datas = new List<DataModel>();
        try
        {
            // 文件名                
            string filepath = EditProjectUI.btn_path + "Data";
            string path = filepath + "/" + name;

            if (!System.IO.Directory.Exists(filepath))
            {
                System.IO.Directory.CreateDirectory(filepath);
            }

            foreach (var item in TextEditManager.Instance.containerList)
            {
                if (item.name == name)
                {
                    datas = item.dataModelList;
                }
            }


            string saveStr = JsonMapper.ToJson(datas);

            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                byte[] data = Encoding.UTF8.GetBytes(saveStr);
                fs.Write(data, 0, data.Length);
            }
        }
        catch (Exception ex)
        {
            Debug.Log("保存失败：" + ex.Message);

        }
    }

    /// <summary>
    /// Same measure as the end of Load, but read from the models of the live objects in goList.
    /// </summary>
    public void SetContainerHeight()
    {
        RectTransform rect = container.GetComponent<RectTransform>();
        float h = 1f;
        foreach (var item in goList)
        {
            float temp = Mathf.Abs((float)item.GetComponent<EditObj>().dataModel.pos_y) + (float)item.GetComponent<EditObj>().dataModel.height;
            if (temp > h)
            {
                h = temp;
            }
        }
        rect.sizeDelta = new Vector2(0, h * containerSize.y);
    }

    /// <summary>
    /// This runs as a coroutine. It does nothing if the request reports an error.
    /// </summary>
    IEnumerator WWWLoadImage(Image image, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture texture = www.texture;
            // The sprite covers the whole texture, and its pivot is set to the bottom-left corner.
            Sprite spr = Sprite.Create(texture as Texture2D, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            if (image != null)
            {
                image.sprite = spr;
                image.GetComponent<EditObj>().dataModel.imageUrl = url.Replace("file://" + StartScript.WindowsToIOS(EditProjectUI.btn_path), string.Empty);
                image.sprite.name = image.GetComponent<EditObj>().dataModel.imageUrl;
            }
        }
    }

    /// <summary>
    /// Showing the mask marks this container as inactive, and SetActive hides it again.
    /// </summary>
    public void SetDisable()
    {
        mask.SetActive(true);
    }

    public void SetActive()
    {
        mask.SetActive(false);
    }

    /// <summary>
    /// Any click on the container makes TextEditManager select it.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        TextEditManager.Instance.SelectContainer(this);
    }
}
