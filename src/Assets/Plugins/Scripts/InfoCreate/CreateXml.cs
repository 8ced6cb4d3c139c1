/*
 * Loads a menu configuration from XML into three static lookup tables, and creates a working copy
 * of that configuration the first time it runs. A caller gets the shared object from
 * CreateInstance and then calls GetCreateXml. GetCreateXml reads the copy under the streaming
 * assets folder, or, when that copy is missing, reads the template under the data folder and
 * writes a copy from it. ShowXml walks the ar and vr sections, passes each ui4 section to GetTwo
 * and every other section to GetOne, and stores the lists they return.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class CreateXml
{
	/// <summary>
	/// Path that ShowXml reads; GetCreateXml sets it before each ShowXml call.
	/// </summary>
	private string Initfilepath;
	private string filepath;//xml文件路径

	private Dictionary<string, string> typeDic = new Dictionary<string, string>();

	private List<xmlData> typeList = new List<xmlData>();
	private List<xmlDataTwo> typeListTwo = new List<xmlDataTwo>();
	/// <summary>
	/// Lists from ui4 sections of both ar and vr, keyed by the Iid that GetTwo picks; GetTwo writes
	/// into this same object and returns it.
	/// </summary>
	public static Dictionary<string, List<xmlDataTwo>> typeDict = new Dictionary<string, List<xmlDataTwo>>();
	/// <summary>
	/// Lists from the other ar sections, keyed by section element name; typeVRDict does the same
	/// for vr.
	/// </summary>
	public static Dictionary<string, List<xmlData>> typeARDict = new Dictionary<string, List<xmlData>>();
	public static Dictionary<string, List<xmlData>> typeVRDict = new Dictionary<string, List<xmlData>>();

	private xmlData xmldata;
	private xmlDataTwo xmldataTWO;
	private static CreateXml instance = null;
    /// <summary>
    /// The static tables are cleared only when the single instance is first created; later calls
    /// keep their contents.
    /// </summary>
    public static CreateXml CreateInstance()
	{
		if (instance == null)
		{
			typeARDict.Clear();
			typeVRDict.Clear();
			typeDict.Clear();
			instance = new CreateXml();
		}
		return instance;
	}

	/// <summary>
	/// In both branches the tables are filled from the file that is read; in the first branch this
	/// happens before the copy is written.
	/// </summary>
	public void GetCreateXml(string _name, string _type)
	{
		filepath = Application.streamingAssetsPath + "/Table/Create.config";
		if (filepath != null && !System.IO.File.Exists(filepath))//检查文件是否存在
		{
			Initfilepath = Application.dataPath + "/Scripts/xml/Create.config";
			ShowXml();
			XmlDocument xmldoc = new XmlDocument();
			XmlElement xmlroot = xmldoc.CreateElement("Root");

			XmlDocument doc = new XmlDocument();
			doc.Load(Initfilepath);
			XmlNodeList xns = doc.SelectSingleNode("Root").ChildNodes;

			XmlElement xmlcp, xmljp, secondson;
			// Only Root children named ar are copied, and each is renamed to _type. ShowXml reads
			// only sections named ar or vr, so a copy saved with any other _type adds nothing to
			// the tables on later runs.
			foreach (XmlElement xn in xns)//依次将信息与架构存入XML文件中
			{
				if (xn.Name == "ar")
				{
					xmlcp = xmldoc.CreateElement(_type);
					foreach (XmlElement xm in xn.ChildNodes)
					{
						secondson = xmldoc.CreateElement(xm.Name);
						foreach (XmlElement item in xm.ChildNodes)
						{
							xmljp = xmldoc.CreateElement(item.Name);
							// Copying stops at four levels: the innermost elements keep only their
							// name and InnerText, and attributes are dropped. Each foreach casts
							// its nodes to XmlElement, so XML comments at these levels would throw
							// InvalidCastException.
							foreach (XmlElement m in item.ChildNodes)
							{
								XmlElement xmlm = xmldoc.CreateElement(m.Name);
								xmlm.InnerText = m.InnerText;
								xmljp.AppendChild(xmlm);
							}
							secondson.AppendChild(xmljp);
						}
						xmlcp.AppendChild(secondson);
					}
					xmlroot.AppendChild(xmlcp);
				}
			}

			xmldoc.AppendChild(xmlroot);

			//XmlDocument对象的Save方法,用于保存文件
			xmldoc.Save(filepath);
		}
		else//如果文件存在就执行
		{
			Initfilepath = filepath;
			ShowXml();
		}
	}
	//下面的操作需要在执行完GetCreateXml之后，因为读取到了填写的内容
	public void ShowXml()
	{
		// Does nothing while Initfilepath is null or names a missing file.
		if (Initfilepath != null && System.IO.File.Exists(Initfilepath))
		{
			//XmlDocument对象doc创建并且加载了XML文件
			XmlDocument doc = new XmlDocument();
			doc.Load(Initfilepath);

			//XmlNode对象doc的SelectSingleNode方法取得这个节点集的根
			XmlNodeList xns = doc.SelectSingleNode("Root").ChildNodes;

			foreach (XmlElement xn in xns)
			{
				foreach (XmlElement xm in xn.ChildNodes)//子节点：ui4、item、body
				{
					if (xn.Name == "ar")
					{
						if (xm.Name == "ui4")
						{
							// In effect this changes nothing, since GetTwo fills and returns
							// typeDict itself.
							typeDict = GetTwo(xm);
						}
						else
						{
							// With the next check this inserts or replaces, so when a section name
							// repeats, only the last section's list is kept.
							if (!typeARDict.ContainsKey(xm.Name))
							{
								typeARDict.Add(xm.Name, null);
							}
							if (typeARDict.ContainsKey(xm.Name))
							{
								typeARDict[xm.Name] = GetOne(xm);
							}
						}
					}
					if (xn.Name == "vr")
					{
						if (xm.Name == "ui4")
						{
							typeDict = GetTwo(xm);
						}
						else
						{
							if (!typeVRDict.ContainsKey(xm.Name))
							{
								typeVRDict.Add(xm.Name, null);
							}
							if (typeVRDict.ContainsKey(xm.Name))
							{
								typeVRDict[xm.Name] = GetOne(xm);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 得到一级菜单
	/// </summary>
	/// <returns></returns>
	public List<xmlData> GetOne(XmlElement xm)
	{
		// A new list is made on each call, so earlier results are not changed. Only item children
		// are read, tags not in the switch are ignored, and a missing tag leaves its property
		// null.
		typeList = new List<xmlData>();

		foreach (XmlElement item in xm.ChildNodes)
		{
			if (item.Name == "item")
			{
				xmldata = new xmlData();
				foreach (XmlElement m in item.ChildNodes)
				{
					switch (m.Name)
					{
						case "lid":
							xmldata.Lid = m.InnerText;
							break;
						case "Iconname":
							xmldata.Iconname = m.InnerText;
							break;
						case "Icontitle":
							xmldata.Icontitle = m.InnerText;
							break;
						case "Iconpath":
							xmldata.Iconpath = m.InnerText;
							break;
						case "Icontype":
							xmldata.Icontype = m.InnerText;
							break;
						case "Iconclass":
							xmldata.Iconclass = m.InnerText;
							break;
						case "Iconshow":
							xmldata.Iconshow = m.InnerText;
							break;
						case "Icongroup":
							xmldata.Icongroup = m.InnerText;
							break;
					}
				}
				typeList.Add(xmldata);
			}

		}
		return typeList;
	}

	public Dictionary<string, List<xmlDataTwo>> GetTwo(XmlElement xm)
	{
		// str ends as the Iid of the last item that has one: for items with Iid 1, 1 and 2, all
		// three go into one list stored under key 2. If no item has an Iid, str keeps its starting
		// value.
		string str = string.Empty;
		typeListTwo = new List<xmlDataTwo>();
		foreach (XmlElement item in xm.ChildNodes)
		{
			if (item.Name == "item")
			{
				xmldataTWO = new xmlDataTwo();
				foreach (XmlElement m in item.ChildNodes)
				{
					switch (m.Name)
					{
						case "TIid":
							xmldataTWO.TIid = m.InnerText;
							break;
						case "TIconname":
							xmldataTWO.TIconname = m.InnerText;
							break;
						case "TIcontitle":
							xmldataTWO.TIcontitle = m.InnerText;
							break;
						case "TIconpath":
							xmldataTWO.TIconpath = m.InnerText;
							break;
						case "TIcontype":
							xmldataTWO.TIcontype = m.InnerText;
							break;
						case "TIconclass":
							xmldataTWO.TIconclass = m.InnerText;
							break;
						case "TIconshow":
							xmldataTWO.TIconshow = m.InnerText;
							break;
						case "Iid":
							str = m.InnerText;
							xmldataTWO.Iid = m.InnerText;
							break;
					}
				}
				typeListTwo.Add(xmldataTWO);
			}

		}

		// Inserts or replaces, so a later ui4 section with the same key overwrites the earlier
		// list.
		if (!typeDict.ContainsKey(str))
		{
			typeDict.Add(str, null);
		}
		if (typeDict.ContainsKey(str))
		{
			typeDict[str] = typeListTwo;
		}
		return typeDict;
	}


	/// <summary>
	/// One item of a non-ui4 section, filled from its child tags by name.
	/// </summary>
	public class xmlData
	{
		private string lid;
		private string iconname;
		private string icontitle;
		private string iconpath;
		private string icontype;
		private string iconclass;
		private string iconshow;
		private string icongroup;

		public string Lid
		{
			get
			{
				return lid;
			}

			set
			{
				lid = value;
			}
		}

		public string Iconname
		{
			get
			{
				return iconname;
			}

			set
			{
				iconname = value;
			}
		}

		public string Icontitle
		{
			get
			{
				return icontitle;
			}

			set
			{
				icontitle = value;
			}
		}

		public string Iconpath
		{
			get
			{
				return iconpath;
			}

			set
			{
				iconpath = value;
			}
		}

		public string Icontype
		{
			get
			{
				return icontype;
			}

			set
			{
				icontype = value;
			}
		}

		public string Iconclass
		{
			get
			{
				return iconclass;
			}

			set
			{
				iconclass = value;
			}
		}

		public string Iconshow
		{
			get
			{
				return iconshow;
			}

			set
			{
				iconshow = value;
			}
		}

		public string Icongroup
		{
			get
			{
				return icongroup;
			}

			set
			{
				icongroup = value;
			}
		}
	}

	/// <summary>
	/// One item of a ui4 section; GetTwo may use its Iid as the dictionary key.
	/// </summary>
	public class xmlDataTwo
	{
		private string tIid;
		private string tIconname;
		private string tIcontitle;
		private string tIconpath;
		private string tIcontype;
		private string tIconclass;
		private string tIconshow;
		private string iid;

		public string TIid
		{
			get
			{
				return tIid;
			}

			set
			{
				tIid = value;
			}
		}

		public string TIconname
		{
			get
			{
				return tIconname;
			}

			set
			{
				tIconname = value;
			}
		}

		public string TIcontitle
		{
			get
			{
				return tIcontitle;
			}

			set
			{
				tIcontitle = value;
			}
		}

		public string TIconpath
		{
			get
			{
				return tIconpath;
			}

			set
			{
				tIconpath = value;
			}
		}

		public string TIcontype
		{
			get
			{
				return tIcontype;
			}

			set
			{
				tIcontype = value;
			}
		}

		public string TIconclass
		{
			get
			{
				return tIconclass;
			}

			set
			{
				tIconclass = value;
			}
		}

		public string TIconshow
		{
			get
			{
				return tIconshow;
			}

			set
			{
				tIconshow = value;
			}
		}

		public string Iid
		{
			get
			{
				return iid;
			}

			set
			{
				iid = value;
			}
		}
	}
}
