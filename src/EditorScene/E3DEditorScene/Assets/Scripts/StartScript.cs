/*
 * Static helpers for the editor scene: UI text and scroll tweaks, key/value tags stored as child
 * object names, file and folder copying for model assets, JSON reordering, collider fitting,
 * screenshots, URL and path encoding, and object deletion with upkeep of the Hierarchy lists.
 * insert_value writes "field:value" children that GetName and GetUUID read back. The copy helpers
 * all end in SetByte, which reads a whole file into memory and writes it to the target.
 */
using UnityEngine;
using System.Drawing.Imaging;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System;

public class StartScript{
	private static float time_f;
	private static string filePath;
	private static string str = string.Empty;
	/// <summary>
	/// 文本超出宽度变为...
	/// </summary>
	/// <param name="txt"></param>
	/// <param name="width"></param>
	public static void TextSize(Text txt, float width){
		// Each pass strips any "...", drops the last character and adds "...", recursing until the
		// text fits: "Hello" becomes "Hell...", then "Hel..." and so on.
		if (txt.preferredWidth > width) {
			txt.text = txt.text.Replace("...",string.Empty);
			txt.text = txt.text.Substring(0, txt.text.Length - 1)+"...";
			TextSize(txt, width);
		}
	}
	/// <summary>
	/// 寄存A的真实Name
	/// </summary>
	/// <param name="go"></param>
	public static string GetName(GameObject go){
		// Returns the first child tag containing "name:". Without one, the object's current name
		// is stored as a tag, so later calls return it even after the object is renamed.
		foreach (Transform item in go.transform) {
			
			if(item.name.Contains ("name:")==true){
				return item.name.Replace("name:",string.Empty);
			}
		}
		insert_value(go, "name",go.name);
		return go.name;
	}
	public static string GetUUID(GameObject go){
		foreach (Transform item in go.transform) {
			if(item.name.Contains("uuid:")==true){
				return item.name.Replace("uuid:",string.Empty);	
			}
		}
		return string.Empty;
	}
	/// <summary>
	/// 文件路径的复制
	/// </summary>
	/// <param name="_path">需要复制的路径</param>
	/// <param name="_pathe">需要指定位置的路径</param>
	public static int SetByte(string _path,string _pathe){
		byte[] data = null;
		using (FileStream fsRead = new FileStream(_path,FileMode.Open))
		{
			string Nn = string.Empty;
			string old = string.Empty;
			foreach (char item in fsRead.Name) {
				char[] it = { '/' };
				if (item!= Convert.ToChar(it[0]))
				{
					Nn += item;
				}
				else
				{
					old = Nn;
					Nn = null;
				}
			}
			// The whole file is read into one buffer sized by its length, then WriteAllBytes
			// creates or overwrites the target.
			data = new byte[fsRead.Length];
			fsRead.Read(data, 0, data.Length);
			fsRead.Close();
			File.WriteAllBytes(_pathe, data);
			return 1;
		}	
	}
	/// <summary>
	/// 复制文件目录
	/// </summary>
	/// <param name="_path">需要复制的目录</param>
	/// <param name="_goldPath">指定的目录</param>
	/// <param name="_type">类型</param>
	public static void SetCopy(string _path,string _goldPath,string _type){
		string file = null;
		DirectoryInfo info = new DirectoryInfo(_path);
		FileSystemInfo[] fileInfo = info.GetFileSystemInfos();
		foreach (var item in fileInfo)
		{
			// Copies top-level entries whose extension is neither empty nor ".meta" flat into
			// _goldPath.
			if (item.Extension!= string.Empty&&item.Extension!=".meta")
			{
				SetByte(item.FullName,_goldPath+"/"+item.Name);
			}
		}
		DirectoryInfo[] Directors = info.GetDirectories();
		foreach (var item in Directors)
		{
			file = _goldPath + "/" +item.Name+"/";
			// A missing target folder is created and filled by recursion, skipping "Zshinei" for
			// AR and "IdentifyCube" for VR. The type checks apply only on this path.
			if (!Directory.Exists(_goldPath+"/"+item.Name))
			{
				if (_type=="AR"&&item.Name=="Zshinei")
				{
					continue;
				}
				else if (_type=="VR"&&item.Name=="IdentifyCube")
				{
					continue;
				}
				Directory.CreateDirectory(_goldPath+"/"+item.Name);
				file = _goldPath + "/" +item.Name+"/";
				// dirInfo lists the parent folder, which includes item, so this check holds and
				// the branch recurses.
				DirectoryInfo[] dirInfo = info.GetDirectories();
				if (dirInfo.Length > 0)
				{
					SetCopy(_path + "/"+ item.Name, file.Substring(0, file.Length-1),_type);
					continue;
				}
			}
			// Reached only when the target folder already exists: its files are copied in, and its
			// subfolders are created and copied recursively.
			FileSystemInfo[] fileInfoo = item.GetFileSystemInfos();
			foreach (var it in fileInfoo)
			{
				if (it is DirectoryInfo)
				{
					Directory.CreateDirectory(file + it.Name);
					SetCopy(it.FullName, file + it.Name, _type);
					continue;
				}
				Debug.Log(it.FullName);
				Debug.Log(file + it.Name);
				SetByte(it.FullName,file + it.Name);
			}
		}
	}
	/// <summary>
	/// 设置target和content 等比例
	/// </summary>
	public static void SetScrollSensitivity(ScrollRect _scrollRect)
	{
		RectTransform content = _scrollRect.content;
		RectTransform viewport = _scrollRect.viewport;
		// Sensitivity scales with how many viewports tall the content is: 600 content over a 200
		// viewport gives 3 × 30 = 90.
		_scrollRect.scrollSensitivity = (content.rect.height / viewport.rect.height) * 30;
	}
	/// <summary>
	/// 对信息的存储
	/// </summary>
	/// <param name="go"></param>
	/// <param name="field">如owerid</param>
	/// <param name="value">连接服务器得到的Id</param>
	public static string insert_value(GameObject go, string field, string value)
	{
		if (go != null)
		{
			//更新
			for (int i = 0; i < go.transform.childCount; i++)
			{
				string id = go.transform.GetChild(i).gameObject.name;
				// Matches a child whose name starts with field, so that child is renamed to
				// "field:value" and no duplicate is made.
				if (id.IndexOf(field) == 0)
				{
					go.transform.GetChild(i).transform.name = field + ":" + value;
					return "update";
				}
			}
			//创建
			GameObject ObjTag = new GameObject();
			ObjTag.name = field + ":" + value;
			ObjTag.transform.parent = go.transform;
			ObjTag.SetActive(false);
			return "true";
		}
		return "false";
	}
	/// <summary>
	/// 获取修改内容的名称
	/// </summary>
	public static string SetModifyTheName(string name){
		string str = "图文内容";
		if(name.IndexOf("ContentImage") == 0)
		{
			// "ContentImage3.txt" yields 图文内容3, and names not starting with ContentImage get the
			// bare label.
			str = "图文内容"+name.Replace("ContentImage",string.Empty).Replace(".txt",string.Empty);
		}
		return str;
	}
	/// <summary>
	/// 服务器返回的Json进行排序
	/// </summary>
	/// <returns>string.</returns>
	/// <param name="_str">原始数据.</param>
	public static string SetSortJson(string _str)
	{
		// Splitting on "[{" and "}]" isolates the array body. Re-splitting at each {"productId"
		// start gives one string per element, and the text before and after the array is
		// re-attached afterwards.
		string[] all_Content=_str.Split(new string[]{"[{"},StringSplitOptions.None);
		string[] last_Content=all_Content[all_Content.Length-1].Split(new string[]{"}]"},StringSplitOptions.None);
		last_Content[0]="{"+last_Content[0];
		string[] arrayObj=last_Content[0].Split(new string[]{"{\"productId\""},StringSplitOptions.None);
		List<string> list=new List<string>();
		foreach (var item  in arrayObj)
		{
			if (!string.IsNullOrEmpty(item))
			{
				list.Add("{\"productId\"" + item);
			}
		}
		string Json="";
		Json=all_Content[0]+"[";
		//排序
		list.Sort();
		// After sorting, elements from the middle of the array still end in "}," while the one
		// that was last lacks "}". This loop appends "}," where it is missing and strips it from
		// whichever element ends up last. Example: [{"productId":2},{"productId":1}] sorts to
		// {"productId":1 and {"productId":2}, and produces [{"productId":1},{"productId":2}].
		for (int i = 0; i < list.Count; i++)
		{
			if (i==list.Count-1)
			{  
				if (list[i].Substring(list[i].Length-1,1)==",")
				{
					list[i]=list[i].Remove(list[i].Length-2,2);	
				}
			}
			else 
			{
				if (list[i].Substring(list[i].Length-1,1)!=",")
				{
					list[i]+="},";
				}
			}
			Json+=list[i];
		}
		Json+="}]"+last_Content[last_Content.Length-1];
		return Json;
	}
	/// <summary>
	/// 找到场景物体上的Mesh Renderer添加BoxCollider
	/// </summary>
	public static void SetMesh(GameObject go,Transform goTransform)
	{
		// Walks children depth-first. The first SkinnedMeshRenderer found sizes a BoxCollider on
		// go to its world bounds, and the loop stops once go has a collider.
		foreach (var item in goTransform)
		{
			Transform _item = item as Transform;
			if (null!=_item.GetComponent<SkinnedMeshRenderer>())
			{
				_item.transform.localEulerAngles = Vector3.zero;
				BoxCollider box = null;
				if (null==go.GetComponent<BoxCollider>()) {
					box=go.gameObject.AddComponent<BoxCollider>();
				}else {
					box=go.GetComponent<BoxCollider>();
				}

				box.size = _item.GetComponent<SkinnedMeshRenderer>().bounds.size;
				Vector3 center = _item.GetComponent<SkinnedMeshRenderer>().bounds.center;

				// The center is the bounds center relative to go's position, with x negated.
				box.center = new Vector3(-center.x+go.transform.position.x, center.y-go.transform.position.y, center.z-go.transform.position.z);
				break;
			}
			if (_item.childCount >0)
			{
				SetMesh(go,_item.transform);

			}
			if (null!=go.GetComponent<BoxCollider>())
			{
				break;
			}
		}
	}
	/// <summary>
	/// 截图
	/// </summary>
	public static void CaptureCamera(Camera camera, string fileName)
	{
		RenderTexture rt = new RenderTexture(camera.pixelWidth, camera.pixelHeight, 7);
		// The camera draws into a temporary RenderTexture, which is made active so ReadPixels
		// copies from it. Both bindings are cleared before the texture is destroyed.
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = rt;
		Texture2D screenShot = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.ARGB32, false);
		screenShot.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
		screenShot.Apply();
		
		camera.targetTexture = null;
		RenderTexture.active = null;
		GameObject.Destroy(rt);

		byte[] bytes = screenShot.EncodeToPNG();

		File.WriteAllBytes(fileName, bytes);
		Debug.Log(string.Format("截屏了一张图片:{0}", fileName));
	}
	public static string ToUrlEncode(string strCode)
	{
		StringBuilder sb = new StringBuilder();
		// Works on UTF-8 bytes: ASCII letters and digits pass through, and any other byte becomes
		// "%" plus hex, so "a b" becomes "a%20b".
		byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode);
		Regex regKey = new Regex("^[A-Za-z0-9]+$");
		for (int i = 0; i < byStr.Length; i++)
		{
			string strBy = Convert.ToChar(byStr[i]).ToString();
			if (regKey.IsMatch(strBy))
			{
				//是字母或者数字则不进行转换
				sb.Append(strBy);
			}
			else
			{
				sb.Append("%" + System.Convert.ToString(byStr[i], 16));
			}
		}
		return (sb.ToString());
	}
	public static int GetRest (string _modelFileName,string _ip,string _name) {
		DirectoryInfo info = new DirectoryInfo(_ip);
		DirectoryInfo[] dirs = info.GetDirectories();
		//创建地图
		foreach (var item in dirs)
		{
			// The first pass copies the files of a "map" subfolder into _modelFileName/_name/map,
			// skipping ".meta" and "Materials" names.
			if (item.Name.Contains(".meta"))
			{
				continue;
			}
			if (item.Name=="map")
			{
				Directory.CreateDirectory(_modelFileName+"/"+_name+"/"+item.Name);
				FileSystemInfo[] dirss = item.GetFileSystemInfos();
				foreach (var i in dirss)
				{
					if (i.Name.Contains(".meta"))
					{
						continue;
					}
					if (!i.Name.Contains("Materials"))
					{
						SetByte(i.FullName,_modelFileName+"/"+_name+"/"+item.Name+"/"+i.Name);
					}
				}
			}
		}
		FileSystemInfo[] fileInfo= info.GetFileSystemInfos();
		foreach (var item in fileInfo)
		{
			if (item.Name.Contains(".meta"))
			{
				continue;
			}
			if (item.Name.Contains(".mtl"))
			{
				string mtlText = File.ReadAllText(item.FullName, System.Text.Encoding.UTF8);
				string[] strArrayMtl = mtlText.Split('\n');
				//打开当前文件夹下mtl文件，读取map_?信息
				//先创建map文件夹
				if (!Directory.Exists(_modelFileName+"/"+_name+"/map"))
				{
					Directory.CreateDirectory(_modelFileName+"/"+_name+"/map");
				}
				for (int i = 0; i < strArrayMtl.Length; i++)
				{
					// For each "map_Ka " or "map_Kd " line, the text after the last backslash
					// names the texture: "map_Kd C:\tex\wood.jpg" gives "wood.jpg". Every file in
					// _ip whose name contains it is copied to the map folder.
					if (strArrayMtl[i].IndexOf("map_Ka ") >=0 || strArrayMtl[i].IndexOf("map_Kd ") >= 0)
					{
						string[] str = strArrayMtl[i].Split('\\');
						string strKa;
						if (str.Length>0)
						{
							strKa = str[str.Length - 1].Replace("\r", string.Empty);
						}
						else
						{
							Debug.Log("str = " + strArrayMtl[i].Remove(strArrayMtl[i].IndexOf("map_") + 3, strArrayMtl[i].Length));
							strKa = strArrayMtl[i].Remove(strArrayMtl[i].IndexOf("map_") + 3, strArrayMtl[i].Length).Replace("\r", string.Empty);
						}
						foreach (var it in fileInfo)
						{
							if (it.Name.Contains(".meta"))
							{
								continue;
							}
							if (it.Name.Contains(strKa))
							{
								SetByte(it.FullName, _modelFileName+"/"+_name+"/map/" + it.Name);
							}
						}
					}
				}
				SetByte(item.FullName,_modelFileName+"/"+_name+"/"+item.Name);
			}
		}
		return 1;
	}
	public static string WindowsToIOS(string _replace) {
		if (_replace.Contains("://"))
		{
			string[] strutl= _replace.Split(new string[]{"://"}, StringSplitOptions.None);
			return strutl[0]+"://"+strutl[1].Replace("/","\\");
		}
		return _replace.Replace ("/","\\");
	}
	/// <summary>
	/// 删除物体，并查找是否有同级的有改动。改回原来物体的Hierarchy的同级容器的索引
	/// </summary>
	/// <param name="go">删除的物体</param>
	/// <param name="copyObj">保留的改动物体.</param>
	public static void GetDelect(GameObject go,GameObject copyObj = null){
		GameObject obj_Cube = GameObject.Find ("Cube").gameObject;
		int parentindex = 0;
		Test_Pon.Instance.GetObj (obj_Cube);
		// Clears the targets of the scale, position and rotation controls before the object is
		// destroyed.
		Hitinfo.Instance.tra.GetComponent<scaleControl>().target_obj = null;
		Hitinfo.Instance.tra.GetComponent<PosControl>().target_obj = null;
		Hitinfo.Instance.tra.GetComponent<rotationControl>().target_obj = null;
		//改回索引
		if (copyObj!=null)
		{
			for (int i = 0; i < HierarchyUI.Instance.onObjList.Count; i++)
			{
				for (int a = 0; a < HierarchyUI.Instance.onObjList[i].ButObjList.Count; a++)
				{
					// ButList and ButObjList are parallel lists, so both drop index a together,
					// and a-- revisits the element that moved into that slot.
					if (go==HierarchyUI.Instance.onObjList[i].ButObjList[a])
					{
						parentindex=HierarchyUI.Instance.onObjList[i].ButList[a].transform.GetSiblingIndex();
						GameObject.Destroy(HierarchyUI.Instance.onObjList[i].ButList[a]);
						HierarchyUI.Instance.onObjList[i].ButList.RemoveAt(a);
						HierarchyUI.Instance.onObjList[i].ButObjList.RemoveAt(a);
						a--;
						continue;
					}
					// The kept copy's button takes the removed button's sibling index. parentindex
					// stays 0 until go's entry has been met.
					if (copyObj==HierarchyUI.Instance.onObjList[i].ButObjList[a])
					{
						HierarchyUI.Instance.onObjList[i].ButList[a].transform.SetSiblingIndex(parentindex);
					}
				}
			}
		}
		GameObject.Destroy (go);
	}
}
