/*
 * A ScriptableObject asset that groups rows into named sheets, where each row holds an ID, a BGM
 * name, a story id and a map id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionData : ScriptableObject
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
		public string BGM;
		public int StoryID;
		public int MapID;
	}
}
