/*
 * Loads stage rows and respawn rows from two encrypted TSV resources, pairs them by row index into
 * a static StageData list, and maps a stage level to its row. LoadTable must run before
 * GetStageData, and each call rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageTable
{
	private static List<StageData> sStageList = new List<StageData>();
	public static List<StageData> stageList { get { return sStageList;} }
	
	public static void LoadTable()
	{
		// Load Stage
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/stage");

		byte[] decryptData = null;

		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);

		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"StageTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");

		JSONObject jsonData = new JSONObject(strJson.ToString());

		List<JSONObject> jsonList = jsonData.GetJSONList("StageTable");
		
		// Load Respawn
		txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/respawn");

		decryptData = null;

		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);

		System.Text.StringBuilder strRespawnJson = new System.Text.StringBuilder();
		strRespawnJson.Append("{");
		strRespawnJson.Append(string.Format("\"Respawn\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strRespawnJson.Append("}");

		JSONObject respawnJsonData = new JSONObject(strRespawnJson.ToString());

		List<JSONObject> respawnJsonList = respawnJsonData.GetJSONList("Respawn");

		sStageList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			StageData data = new StageData(jsonList[i]);

			// Stage row i takes respawn row i; once respawn rows run out, later stages reuse the
			// last one. With 5 stage rows and 3 respawn rows, stage rows 3 and 4 both get respawn
			// row 2.
			if (i < respawnJsonList.Count)
			{
				data.SetRespawnData(respawnJsonList[i]);
			}
			else
			{
				data.SetRespawnData(respawnJsonList[respawnJsonList.Count - 1]);
			}

			sStageList.Add(data);
		}
	}
	
	public static StageData GetStageData(int stageLv)
	{
		// Ranges are inclusive at both ends and the first match wins; a level outside every range
		// gets the last row.
		for (int i = 0; i < stageList.Count; i++)
		{
			if (stageList[i].startStage <= stageLv && stageList[i].endStage >= stageLv)
				return stageList[i];
		}
		
		return stageList[stageList.Count - 1]; // if not found return end stage
	}
}
