/*
 * Loads the weapon table from an encrypted TSV resource into a static dictionary keyed by weaponID
 * and collects the distinct model names the weapons use. LoadTable must run before either
 * collection is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponTable
{
	private static Dictionary<int, WeaponData> sWeaponList = new Dictionary<int, WeaponData>();
	public static Dictionary<int, WeaponData> weaponList { get { return sWeaponList;}}
	
	public static List<string> modelList = new List<string>();
	
	public static void LoadTable()
	{
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/weapon");
		
		byte[] decryptData = null;
		
		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);
		
		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"WeaponTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");
		
		JSONObject jsonData = new JSONObject(strJson.ToString());
		
		List<JSONObject> jsonList = jsonData.GetJSONList("WeaponTable");
		
		sWeaponList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			WeaponData data = new WeaponData(jsonList[i]);
			
			// Add throws if two rows share a weaponID.
			sWeaponList.Add(data.weaponID, data);
			
			// The Contains check keeps each model name once even when several weapons share it, in
			// first-seen order.
			if (!modelList.Contains(data.model))
				modelList.Add(data.model);
		}
	}
}
