/*
 * Loads the armor table asset, Base64-decodes it, decrypts it with Aes.Decrypt, converts the UTF-8
 * TSV text to JSON through JSONObject.TsvToJson and wraps it under an "ArmorTable" key. LoadTable
 * then replaces sArmorList's contents with one ArmorData per row, keyed by armorID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorTable
{
	
	private static Dictionary<int,ArmorData>		sArmorList			= new Dictionary<int, ArmorData>();

	public static Dictionary<int,ArmorData> armorList {
		get { return sArmorList; }
	}
	

	public static void LoadTable()
	{
		TextAsset textAsset = ResourcesManager.LoadAsset<TextAsset>("Table/armor");
		byte[] bytes = null;

		Aes.Decrypt(System.Convert.FromBase64String(textAsset.text), Aes.Type.Simple, out bytes);


		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append("{");
		sb.Append(string.Format("\"ArmorTable\" : {0}", JSONObject.TsvToJson(System.Text.Encoding.UTF8.GetString(bytes))));
		sb.Append("}");
		
		JSONObject jsonData = new JSONObject(sb.ToString());
		
		IList<JSONObject> list = jsonData.GetJSONList("ArmorTable");
		
		sArmorList.Clear();
		
		for ( int i=0; i<list.Count; i++ ) 
		{
			ArmorData item = new ArmorData(list[i]);
			// Dictionary.Add throws if an armorID repeats.
			sArmorList.Add(item.armorID, item);
		}
	}
}
