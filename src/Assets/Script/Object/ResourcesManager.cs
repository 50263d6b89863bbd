/*
 * Loads assets from Unity Resources. LoadAtlas builds an "Atlas/name/type" path. LoadAsset
 * normalizes backslashes and caches each successful load by path in one static dictionary shared
 * by every caller.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;


public class ResourcesManager {

	private static Dictionary<string,object> m_cachedAsset = new Dictionary<string, object>();
	
	public static UIAtlas LoadAtlas(string atlasName, string atlasType)
	{
		// Requests for "LobbyText" are served from the LobbyAtlas folder.
		if(atlasName == "LobbyText")
		{
			atlasName = "LobbyAtlas";
		}
		
		StringBuilder builder = new StringBuilder();
        builder.AppendFormat("Atlas/{0}/{1}", atlasName, atlasType );
		
		return Resources.Load(builder.ToString(), typeof(UIAtlas)) as UIAtlas;
	}
	
    public static Dictionary<string, object> cachedAsset
    {
       get{ return m_cachedAsset; }
    }
	
    public static T LoadAsset<T>(string path)
    {
        string resPath = path.Replace('\\', '/');
        object res = null;

        // Only a non-null cached entry counts as a hit; a null entry is loaded again.
        if (m_cachedAsset.ContainsKey(resPath) && m_cachedAsset[resPath] != null)
        {
            res = m_cachedAsset[resPath];
        }
        else
        {
            res = Resources.Load(resPath, typeof(T));

            // A failed load is not cached, so a later call retries it.
            if (res != null)
            {
                if (!m_cachedAsset.ContainsKey(resPath))
                {
                    m_cachedAsset.Add(resPath, res);
                }
                else
                {
                    m_cachedAsset[resPath] = res;
                }
            }
        }
        return (T)res;
    }
}
