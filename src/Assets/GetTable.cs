/*
 * GetTable loads two key-value text tables from StreamingAssets into static dictionaries and
 * answers lookups from them. The first instance to wake clears the static event and both
 * dictionaries, then starts a coroutine. That coroutine reads the game table and then the
 * attribute table. It raises doTwo with "done" once both reads have finished, whether or not they
 * succeeded. Lookups made before then, or for absent keys, return a not-found message containing
 * the key instead of throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GetTable : MonoBehaviour {

    public delegate void  DoTwothing(string str);	//doTwo 到下一个页面时候 要执行UI的初始话

    public static event DoTwothing doTwo;

    public static GetTable Instance;  

    //读取方式
    private static byte _ConnectType = 0;
    private static Dictionary<string,string> gameStrDic = new Dictionary<string,string>();

	//属性列表
    private static Dictionary<string,string> attributeStrDic =new Dictionary<string,string>(); 
    
    private void Awake()
    {
        // Later instances skip all of this, so only one load runs.
        if (Instance == null)
        {
            doTwo = null;
            gameStrDic.Clear();
            attributeStrDic.Clear();
            Instance = this;
            StartCoroutine(GetFile());
        }
    }
    
    //GameTable
    public static string GetGame(string key)
    {
        if (gameStrDic.ContainsKey(key))
        {
            return gameStrDic[key];
        }
        else
        {
            return "没有找到 , key = " + key;
        }
    }
    //AttributeTable
    public static string GetAttribute(string key)
    {
        if (attributeStrDic.ContainsKey(key))
        {
            return attributeStrDic[key];
        }
        else
        {
            return "没有找到 , key = " + key;
        }
    }
    
    //将获取到的string 转换数据放入内存
    private void  SplitData(ref Dictionary<string,string> map,string data){
        
        string[] line = data.Split('\n');
        // Row 0 is skipped as a header, and the last element is skipped as the empty tail after
        // the final newline. For example, "h\na   1\nb   2\n" splits into 4 parts and the loop
        // covers i = 1 and 2. A file without a trailing newline therefore loses its last row.
        for (int i = 1;i < line.Length-1;i++)
        {
            // Columns are separated by exactly three spaces; each row must contain the separator,
            // and only the first two columns are used.
            string[] keys= line[i].Split(new string[] { "   " }, StringSplitOptions.None);
            string key = keys[0];
            string value = keys[1];
            // A repeated key keeps the value from its last row.
            if (map.ContainsKey(key))
            {
                map[key] = value;
            }
            else
            {
                map.Add(key, value);
            }
        }
    }

    //获取string 这是最像游戏实际当中运用 把string 装载进客户端
    private IEnumerator GetFile()
    {
        string url;
        // A value of 0, or any unlisted value, reads GameTable.txt; 1 and 2 pick the _local and
        // _debug variants.
        switch (_ConnectType)
        {
            case 0:
                url = "file://" + Application.streamingAssetsPath + "/Table/GameTable.txt";
                break;
            case 1:
                url = "file://" + Application.streamingAssetsPath + "/Table/GameTable_local.txt";
                break;
            case 2:
                url = "file://" + Application.streamingAssetsPath + "/Table/GameTable_debug.txt";
                break;
            default:
                url = "file://" + Application.streamingAssetsPath + "/Table/GameTable.txt";
                break;
        }
        //GameTable
        WWW www = new WWW(url);
        yield return www;
        // A failed read only logs an error; the dictionary keeps its previous contents and loading
        // continues.
        if (www.error == null)
        {
            SplitData(ref gameStrDic, www.text);
        }
        else
        {
            Debug.LogError("读取错误！");
        }
        //AttributeTable
        www = new WWW("file://" + Application.streamingAssetsPath + "/Table/AttributeTable.txt");
        yield return www;
        if (www.error == null)
        {
            SplitData(ref attributeStrDic, www.text);
        }
        else
        {
            Debug.LogError("读取错误！");
        }

        if (doTwo != null)
        {
            doTwo("done");
        }
    }
}
