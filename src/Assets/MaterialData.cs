/*
 * MaterialData is a plain holder for a category record with get/set properties. It stores an id,
 * parent id, name, start and end values, a label string and a list of nested Lable entries.
 * GetData writes only the scalar fields to the log; the label list is not printed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialData {
	
	private long categoryId;
	private long parentId;
	private string categoryName;
	private int start;
	private int end;
	private string lables;
	private List<Lable> lableList;

 	public MaterialData() {	}
	/// <summary>
	/// categoryId arrives as an int and is widened into the long field.
	/// </summary>
	public MaterialData(int _categoryId, long _parentId, string _categoryName, int _start, int _end, string _lables,List<Lable> _lableList) {
		this.categoryId = _categoryId;
		this.parentId = _parentId;
		this.categoryName = _categoryName;
		this.start = _start;
		this.end = _end;
		this.lables = _lables;
		this.lableList = _lableList;
	}
	
	public List<Lable> LableList {
		get{ return this.lableList; } 
		set{ this.lableList = value; }
	}

	public long CategoryId {
		get { return this.categoryId; } 
		set { this.categoryId = value; }
	}

	public long ParentId {
		get { return this.parentId; } 
		set { this.parentId = value; }
	}

	public string CategoryName {
		get { return this.categoryName; } 
		set { this.categoryName = value; }
	}

	public int Start {
		get { return this.start; } 
		set { this.start = value; }
	}

	public int End {
		get { return this.end; } 
		set { this.end = value; }
	}

	public string Lables {
		get { return this.lables; } 
		set { this.lables = value; }
	}
		
	public void GetData()
	{
        Debug.Log("CategoryId = " + CategoryId);
        Debug.Log("ParentId = " + ParentId);
        Debug.Log("CategoryName = " + CategoryName);
        Debug.Log("Start = " + Start);
        Debug.Log("End = " + End);
        Debug.Log("Lables = " + Lables);
	}
	
	public class Lable
	{
		private long labelId;
		private string labelName;
		
		/// <summary>
		/// Private, so new Lable() compiles only inside Lable; MaterialData itself cannot create
		/// one.
		/// </summary>
		private Lable() { }
		public long LabelId {
			get{ return this.labelId; } 
			set{ this.labelId = value; }
		}
		public string LabelName {
			get{ return this.labelName; } 
			set{ this.labelName = value; }
		}
	}

}
