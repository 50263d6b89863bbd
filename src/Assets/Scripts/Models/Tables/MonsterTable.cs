/*
 * Loads the monster table from an encrypted TSV resource into a static dictionary keyed by
 * monsterID, and offers lookup by that ID. LoadTable must run before any lookup, and each call
 * clears the dictionary before refilling it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterTable
{
	private static Dictionary<int, MonsterData> sMonsterList = new Dictionary<int, MonsterData>();
	public static Dictionary<int, MonsterData> monsterList { get { return sMonsterList;}}
	
	public static void LoadTable()
	{
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/monster");
		
		byte[] decryptData = null;
		
		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);
		
		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"MonsterTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");
		
		JSONObject jsonData = new JSONObject(strJson.ToString());
		
		List<JSONObject> jsonList = jsonData.GetJSONList("MonsterTable");
		
		sMonsterList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			MonsterData data = new MonsterData(jsonList[i]);
			
			// Dictionary.Add throws on a repeated key, so monsterID values must be unique across
			// rows.
			sMonsterList.Add(data.monsterID, data);
		}
	}
	
	public static MonsterData GetMonsterData(int monsterID)
	{
		// An unknown ID returns null instead of throwing, so callers must check the result.
		if (!monsterList.ContainsKey(monsterID))
			return null;
		
		return monsterList[monsterID];
	}
}
