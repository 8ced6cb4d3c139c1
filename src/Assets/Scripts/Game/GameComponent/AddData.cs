/*
 * Menu entry: label, value, side flags and nested sub-entries.
 */
using System.Collections.Generic;
public class AddData{
	public string name;
	public int value;
	public bool Left;
	public bool Right;
	public List<AddData> addDataList = new List<AddData>();
}
