/*
 * Loads the quest table from an encrypted TSV resource into a static list of QuestData in file row
 * order. LoadTable must run before questList is read, and each call clears the list first.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestTable
{
	private static List<QuestData> sQuestList = new List<QuestData>();
	public static List<QuestData> questList { get { return sQuestList;} }
	
	public static void LoadTable()
	{
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/quest");
		
		byte[] decryptData = null;
		
		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);
		
		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"QuestTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");
		
		JSONObject jsonData = new JSONObject(strJson.ToString());
		
		List<JSONObject> jsonList = jsonData.GetJSONList("QuestTable");
		
		sQuestList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			QuestData data = new QuestData(jsonList[i]);
			
			// No key is taken, so duplicate rows are all kept and entries are found by position.
			sQuestList.Add(data);
		}
	}
}
