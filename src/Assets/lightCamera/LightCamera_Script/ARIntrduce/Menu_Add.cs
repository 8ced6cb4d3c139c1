/*
 * Builds and drives the add-node popup for one G_Component. Awake reads addData.txt into AddData
 * items, and GetData turns them once into a panel of buttons managed by a HandlerUpdate. Open
 * places that panel to the right or left of the clicked object and stores the target component. It
 * refreshes the Animator parameter submenu, and Steet switches on the buttons whose names appear
 * in the GetTable entry for the component's animatorObj. A leaf button calls AddInputNode, which
 * adds a node row through MainManager.CreateNodeButton, fills and registers its NodeData, may open
 * a position, rotation or scale editor, and then calls Close. Close hides the menu and clears the
 * component.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Menu_Add : MonoBehaviour
{
    /// <summary>
    /// Filled from addData.txt in Awake; SetWriteJson writes this same list back to that file.
    /// </summary>
    public List<AddData> addDataList = new List<AddData>();

    /// <summary>
    /// Set by Open and cleared by Close. AddInputNode and Steet dereference it, so they need an
    /// open menu.
    /// </summary>
    public G_Component component;

    public GameObject butImageObj;

    public GameObject butObj;
    /// <summary>
    /// 菜单父类
    /// </summary>
    public GameObject gameObj;
    /// <summary>
    /// 悬浮窗父类
    /// </summary>
    public GameObject PosObj;

    public Vector2 PosMax;

    public HandlerUpdate handheld;

    /// <summary>
    /// The button whose value is 7; its ActionEvent receives the target Animator's parameters in
    /// GetAnimatorData.
    /// </summary>
    GameObject animatorButObj;

    /// <summary>
    /// Becomes true at the end of GetData, after which each Open refreshes the Animator submenu.
    /// </summary>
    bool is_built;

    static Dictionary<string, int> pa;

    void Awake()
    {
        GetReadJson();
    }
    void Start()
    {
        // Awake has already built the panel by this point; the menu itself stays hidden until
        // Open.
        gameObject.SetActive(false);
    }

    void Update()
    {
       
    }

    public void Open(G_Component component, GameObject _gameObj)
    {
        gameObject.SetActive(true);

        //获取父类
        PosObj = TopFrameUI.Instance.parentGO;

        //计算左上角坐标值
        PosMax = new Vector2(PosObj.transform.position.x + PosObj.GetComponent<RectTransform>().rect.size.x / 2 - 1.5f * transform.GetComponent<RectTransform>().rect.size.x, PosObj.transform.position.y - PosObj.GetComponent<RectTransform>().rect.size.y / 2 + GetComponent<RectTransform>().rect.size.y);

        // A click at or left of PosMax.x puts the panel one menu width to the right. Further
        // right, it goes one width to the left and the panel's HandlerUpdate gets is_direction
        // set.
        if (_gameObj.transform.position.x <= PosMax.x)
        {
            gameObj.transform.position = new Vector3(_gameObj.transform.position.x + transform.GetComponent<RectTransform>().rect.size.x, _gameObj.transform.position.y);

        }
        else if (_gameObj.transform.position.x > PosMax.x)
        {
            gameObj.transform.position = new Vector2(_gameObj.transform.position.x - transform.GetComponent<RectTransform>().rect.size.x, _gameObj.transform.position.y);

            if (gameObj.GetComponent<HandlerUpdate>() != null)
            {
                gameObj.GetComponent<HandlerUpdate>().is_direction = true;
            }
        }

        this.component = component;

        if (is_built)
        {
            GetAnimatorData();
        }
        if (component != null)
        {
            // Steet needs a component whose animatorObj is not null, because it reads that
            // object's tag.
            Steet(gameObj);
        }
    }


    /// <summary>
    /// 将Animator组件中的参数放进去进入组件开关菜单中
    /// </summary>
    public void GetAnimatorData()
    {
        if (animatorButObj != null)
        {
            // The old list is cleared first, so parameters from the previously opened component do
            // not remain when the new one has no Animator.
            animatorButObj.GetComponent<ActionEvent>().addData.Clear();

            if (null != component && null != component.animatorObj && null != component.animatorObj.GetComponent<Animator>())
            {

                List<AddData> addDatas = new List<AddData>();

                // Each Animator parameter becomes a submenu entry named after the parameter, with
                // value 0.
                foreach (AnimatorControllerParameter item in component.animatorObj.GetComponent<Animator>().parameters)
                {
                    AddData data = new AddData();

                    data.name = item.name;
                    data.value = 0;
                    addDatas.Add(data);
                }

                animatorButObj.GetComponent<ActionEvent>().component = component;

                animatorButObj.GetComponent<ActionEvent>().addData = addDatas;

            }

        }
    }


    public void Close()
    {
        gameObject.SetActive(false);

        foreach (Transform item in gameObject.transform)
        {
            // Only children whose names contain "Menu(Clone)" are destroyed; the built button
            // panel stays for the next Open.
            if (item.name.Contains("Menu(Clone)"))
            {
                Destroy(item.gameObject);
            }
        }

        // Needs a sibling named Menu_Component, which is closed together with this menu.
        transform.parent.transform.Find("Menu_Component").GetComponent<Menu_Component>().Close();

        component = null;
    }
    /// <summary>
    /// 读取菜单对象数据
    /// </summary>
    public void GetReadJson()
    {
        //读取整个脚本中的数据
        string ret = File.ReadAllText(EditProjectUI.btn_path + "Data/addData.txt", Encoding.UTF8);

        addDataList = LitJson.JsonMapper.ToObject<List<AddData>>(ret);

        GetData(addDataList);
    }

    /// <summary>
    /// 设置菜单对象数据
    /// </summary>
    public void SetWriteJson()
    {
        //读到文件
        string json = LitJson.JsonMapper.ToJson(addDataList);

        // The Data folder is created first so that File.WriteAllText has a directory to write
        // into.
        if (!Directory.Exists(EditProjectUI.btn_path + "Data"))
        {
            Directory.CreateDirectory(EditProjectUI.btn_path + "Data");
        }
        File.WriteAllText(EditProjectUI.btn_path + "Data/addData.txt", json, Encoding.UTF8);
    }
    /// <summary>   
    /// 获取菜单列表数据
    /// </summary>
    public void GetData(List<AddData> _addDataList)
    {
        // Clones butImageObj as a sibling to act as the button panel; every menu button is
        // parented under this clone.
        GameObject obj = Instantiate(butImageObj);

        obj.transform.SetParent(butImageObj.transform.parent);

        obj.AddComponent<HandlerUpdate>();

        obj.GetComponent<HandlerUpdate>().Init();
        handheld = obj.GetComponent<HandlerUpdate>();

        foreach (var item in _addDataList)
        {
            //加载到对应面板菜单中 "image"(父类)
            GameObject gameBut = Instantiate(butObj);

            gameBut.transform.SetParent(obj.transform);

            //对象名字
            gameBut.name = item.name;
            //按钮显示名字
            gameBut.transform.Find("Text").GetComponent<Text>().text = item.name;
            
            // Entries with at least one child become submenu buttons that carry their child list
            // in ActionEvent and show Image1. Steet later replaces ActionEvent.component with the
            // current component.
            if (item.addDataList != null && item.addDataList.Count >= 1)    //在一定条件下添加事件
            {
                //在ActionEvent脚本中给按钮添加事件
                gameBut.AddComponent<ActionEvent>();
                gameBut.GetComponent<ActionEvent>().menu_H = butImageObj;
                gameBut.GetComponent<ActionEvent>().component = component;
                gameBut.GetComponent<ActionEvent>().button = butObj;
                gameBut.GetComponent<ActionEvent>().addData = item.addDataList;

                gameBut.AddComponent<ValueEvent>().name = item.name;
                gameBut.GetComponent<ValueEvent>().value = item.value;
                gameBut.GetComponent<ValueEvent>().Left = item.Left;
                gameBut.GetComponent<ValueEvent>().Right = item.Right;

                //显示图片
                gameBut.transform.Find("Image1").gameObject.SetActive(true);
            }
            else
            {
                gameBut.AddComponent<ValueEvent>().name = item.name;
                gameBut.GetComponent<ValueEvent>().value = item.value;
                gameBut.GetComponent<ValueEvent>().Left = item.Left;
                gameBut.GetComponent<ValueEvent>().Right = item.Right;

                // Value codes choose the behaviour. 3, 4 and 5 add a node and then open an editor,
                // 7 becomes the Animator parameter submenu, and any other value adds a plain node.
                switch (gameBut.GetComponent<ValueEvent>().value)
                {
                    case 3://坐标
                        gameBut.GetComponent<Button>().onClick.AddListener(() => AddInputNode(gameBut, true));
                        break;
                    case 4:
                        gameBut.GetComponent<Button>().onClick.AddListener(() => AddInputNode(gameBut, true));
                        break;
                    case 5:
                        gameBut.GetComponent<Button>().onClick.AddListener(() => AddInputNode(gameBut, true));
                        break;
                    case 7:
                        
                        gameBut.AddComponent<ActionEvent>();
                        gameBut.GetComponent<ActionEvent>().menu_H = butImageObj;
                        gameBut.GetComponent<ActionEvent>().component = component;
                        gameBut.GetComponent<ValueEvent>().value = item.value;

                        gameBut.GetComponent<ActionEvent>().button = butObj;
                        gameBut.GetComponent<ActionEvent>().addData = new List<AddData>();

                        //显示图片
                        animatorButObj = gameBut;

                        gameBut.transform.Find("Image1").gameObject.SetActive(true);
                        break;
                    default:
                        gameBut.GetComponent<Button>().onClick.AddListener(() => AddInputNode(gameBut, false));
                        break;
                }

            }

            obj.GetComponent<HandlerUpdate>().objList.Add(gameBut);

            //父类脚本HandlerUpdate中默认添加8个子物体
            if (obj.GetComponent<HandlerUpdate>().objList.Count < 9)
            {
                gameBut.SetActive(false);
            }
        }

        //大于8显示附属面板
        if (obj.GetComponent<HandlerUpdate>() != null && obj.GetComponent<HandlerUpdate>().objList.Count >= 9)
        {
            obj.GetComponent<HandlerUpdate>().downButton.gameObject.SetActive(true);
        }
        if (transform.parent.GetComponent<HandlerUpdate>() != null)
        {
            // Links the new panel to the HandlerUpdate on this menu's parent, if there is one.
            transform.parent.GetComponent<HandlerUpdate>().childObj = obj;
        }

        //传给menu_add.cs
        gameObj = obj;

        obj.SetActive(true);

        is_built = true;

        // GetData runs from Awake before any Open, so on that first call the submenu is usually
        // just cleared.
        GetAnimatorData();
        
    }
    public void Steet(GameObject _go)
    {

        string[] str = new string[0] ;

        // The tag picks a GetTable attribute; split on '/', it lists the button names allowed for
        // that object type. An unknown tag on an object whose name contains neither ContentImage
        // nor Button gives an empty array, and no button is switched on.
        switch (component.animatorObj.tag.ToString())
        {
            case "Obj":
                str = GetTable.GetAttribute("GetOBJ").Split('/');
                break;
            case "mp3":
                str = GetTable.GetAttribute("GetMp3").Split('/');
                break;
            case "avi":
                str = GetTable.GetAttribute("GetAvi").Split('/');
                break;
            case "Texture":
                str = GetTable.GetAttribute("GetTexture").Split('/');
                break;
            case "Light":
                str = GetTable.GetAttribute("GetLight").Split('/');
                break;
            case "particle":
                str = GetTable.GetAttribute("GetParticle").Split('/');
                break; 
            case "Fbx":
                str = GetTable.GetAttribute("GetFbx").Split('/');
                break;  
            case "txt":
                str = GetTable.GetAttribute("GetTxt").Split('/');
                break;
            default:
                if (component.animatorObj.name.Contains("ContentImage"))
                {
                    str = GetTable.GetAttribute("GetContentImage").Split('/');
                }
                else if (component.animatorObj.name.Contains("Button"))
                {
                    str = GetTable.GetAttribute("GetButton").Split('/');
                }
                break;
        }

          

        foreach (GameObject item in _go.GetComponent<HandlerUpdate>().objList)
        {
            foreach (var i in str)
            {
                // The match is a substring test, so an entry "AB" also switches on a button named
                // "A". Buttons with no match keep whatever active state they already had.
                if (i.Contains(item.name))
                {
                    if (item.GetComponent<ActionEvent>() != null)
                    {
                        item.GetComponent<ActionEvent>().component = component;
                    }
                    item.SetActive(true);
                }

            }
        }
 
    }
    public List<AddData> SetData(List<AddData> _addData, int count)//创建菜单对象数据
    {
        // Produces test data: with count 4 it adds items named "1", "2" and "3" with values 1 to
        // 3. Any item whose index equals a random draw from 0 to count-1 gets a nested list built
        // recursively with 0 to 14 entries.
        for (int j = 1; j < count; j++)
        {
            AddData data = new AddData();
            data.name = j.ToString();
            data.value = j;

            if (j == Random.Range(0, count))
            {
                data.addDataList = new List<AddData>();
                SetData(data.addDataList, Random.Range(0, 15));
            }

            _addData.Add(data);
        }

        return _addData;
    }

    /// <summary>
    /// 添加节点
    /// </summary>
    public void AddInputNode(GameObject _go, bool _isBo)
    {
        ValueEvent valueEvent = _go.GetComponent<ValueEvent>();

        //实例化按钮
        GameObject buttonObj = MainManager.Instance.CreateNodeButton(component.transform, component.nodeButtonList.Count);
        GameObject leftObj = buttonObj.transform.Find("LeftButton").gameObject;
        GameObject rightObj = buttonObj.transform.Find("RightButton").gameObject;

        //左右结点
        if (valueEvent.Left)
        {
            //激活
            leftObj.SetActive(true);
            //转换成需要的节点类型
            leftObj.GetComponent<Node>().SetNodeParentType();

            // The NodeData is filled only after SetNodeParentType, and it takes the menu entry's
            // name and value.
            leftObj.GetComponent<Node>().data.nodeName = valueEvent.name;
            leftObj.GetComponent<Node>().data.nodeValue = valueEvent.value;
            leftObj.GetComponent<Node>().data.index = component.nodeButtonList.Count;
        }
        if (valueEvent.Right)
        {
            rightObj.SetActive(true);
            rightObj.GetComponent<Node>().SetNodeParentType();

            // A row with both sides uses the entry's name on the left and "结束" on the right. A
            // right-only row uses the entry's name on the right.
            if (valueEvent.Left)
            {
                rightObj.GetComponent<Node>().data.nodeName = "结束";
                rightObj.GetComponent<Node>().data.index = component.nodeButtonList.Count;
            }
            else
            {
                rightObj.GetComponent<Node>().data.nodeName = valueEvent.name;
                rightObj.GetComponent<Node>().data.index = component.nodeButtonList.Count;
            }

            rightObj.GetComponent<Node>().data.nodeValue = valueEvent.value;
        }

        //加入到集合里面
        component.nodeButtonList.Add(buttonObj);

        //设置按钮名字
        buttonObj.transform.Find("Text").GetComponent<Text>().text = valueEvent.name;

        //初始化结点
        if (valueEvent.Left)
        {
            // Each Node is recorded both in the component's scene lists and in its saved data
            // lists before InitNode runs.
            component.leftNodeList.Add(leftObj.GetComponent<Node>());
            component.data.leftNodeList.Add(leftObj.GetComponent<Node>().data);
            leftObj.GetComponent<Node>().InitNode();
        }
        if (valueEvent.Right)
        {
            component.rightNodeList.Add(rightObj.GetComponent<Node>());
            component.data.rightNodeList.Add(rightObj.GetComponent<Node>().data);
            rightObj.GetComponent<Node>().InitNode();
        }

        //特殊处理
        if (_isBo)
        {
            // Codes 3, 4 and 5 open the position, rotation or scale editor on animatorObj. leftObj
            // is passed even when the entry has no left side.
            if (valueEvent.value == 3)
            {
                PositionNode.instance.Open(component.animatorObj, leftObj);
            }
            else if (valueEvent.value == 4)
            {

                RotationNode.instance.Open(component.animatorObj, leftObj);
            }
            else if (valueEvent.value == 5)
            {
                ScaleNode.instance.Open(component.animatorObj, leftObj);
            }
        }

        //关闭菜单
        Close();
    }
}
