/*
 * A ScriptableObject asset that groups rows into named sheets. Each row holds an ID, a string,
 * double-typed values including int_data, booleans and a double array.
 */
using System.Collections.Generic;
using UnityEngine;

public class param1 : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet
	{
		public string name = string.Empty;
		public List<Param> list = new List<Param>();
	}
	[System.Serializable]
	public class Param
		{
		public int ID;
		public string string_data;
		public double int_data;
		public double double_data;
		public bool bool_data;
		public bool math_1;
		public bool math_2;
		public double[] array;
	}
}
