/*
 * Loads the product table from an encrypted TSV resource into a static dictionary keyed by
 * ProductData.ProductID. LoadTable must run before productList is read, and each call clears the
 * dictionary first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductTable
{
	private static Dictionary<ProductData.ProductID, ProductData> sProductList = new Dictionary<ProductData.ProductID, ProductData>();
	public static Dictionary<ProductData.ProductID, ProductData> productList { get { return sProductList;}}
	
	public static void LoadTable()
	{
		TextAsset txtResource = ResourcesManager.LoadAsset<TextAsset>("Table/product");
		
		byte[] decryptData = null;
		
		// The resource text is Base64 and is decoded before decryption; decryptData then holds the
		// UTF-8 TSV bytes read below.
		Aes.Decrypt(
			System.Convert.FromBase64String(txtResource.text), 
			Aes.Type.Simple,
			out decryptData);
		
		System.Text.StringBuilder strJson = new System.Text.StringBuilder();
		strJson.Append("{");
		strJson.Append(string.Format("\"ProductTable\" : {0}", JSONObject.TsvToJson(
			System.Text.Encoding.UTF8.GetString(decryptData))));
		strJson.Append("}");
		
		JSONObject jsonData = new JSONObject(strJson.ToString());
		
		List<JSONObject> jsonList = jsonData.GetJSONList("ProductTable");
		
		sProductList.Clear();
		for (int i = 0; i < jsonList.Count; i++)
		{
			ProductData data = new ProductData(jsonList[i]);
			
			// Add throws if two rows share a productID.
			sProductList.Add(data.productID, data);
		}
	}
}
