/*
 * Base for JSON-loaded table rows that exposes an Index set by subclasses.
 */
using UnityEngine;

public abstract class HADataBase : ListDataBase
{
	protected int mIndex;
	
	protected HADataBase()
	{
	}
	
	public int Index
	{
		get { return mIndex; }
	}
	
	public virtual void SetData (JSONObject data)
	{
	}
}
