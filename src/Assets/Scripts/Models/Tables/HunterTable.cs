/*
 * Loads the hunter table from a Base64-encoded, AES-encrypted TSV resource into a static list, one
 * HunterData per row in file order. LoadTable must run before hunterList is read, and each call
 * clears and refills the same list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HunterTable
{
	private static List<HunterData> sHunterList = new List<HunterData>();
	public static List<HunterData> hunterList { get { return sHunterList;} }
	
	public static void LoadTable()
	{
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/hunter");
		
		byte[] decryptData = null;
		
		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);
		
		// Wraps the converted rows under a named key so JSONObject parses a single object and
		// GetJSONList can fetch the rows by that name.
		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"HunterTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");
		
		JSONObject jsonData = new JSONObject(strJson.ToString());
		
		List<JSONObject> jsonList = jsonData.GetJSONList("HunterTable");
		
		sHunterList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			HunterData data = new HunterData(jsonList[i]);
			
			sHunterList.Add(data);
		}
	}
}
