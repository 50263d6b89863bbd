/*
 * Base for pooled visual effects. ShowObject marks the effect shown and stores the end callback
 * and the start time. HideObject clears the flag once and passes the object to DeactiveObject,
 * which returns it to EffectObjectPool or destroys it when no pool exists. Subclasses override
 * both methods and call the base versions.
 */
using UnityEngine;

public class EffectObject : MonoBehaviour
{
	public delegate void endEventListner();

	protected Transform m_cachedTransform;		// 缓存的坐标系
	public Transform cachedTransform
	{
		get
		{
			if(m_cachedTransform == null) m_cachedTransform = this.transform;
			return m_cachedTransform;
		}
	}

	public EffectType effectType;				// 特效类型

	public bool isFixedPosition = false;
	public Vector3 fixedPosition = Vector3.zero;
	
	protected endEventListner m_eventTrigger;	// 特效结束回调
	
	protected bool m_isShow;					// 是否激活
	public bool IsShow { get { return m_isShow; } }

	protected float m_isShowTime;
	public float IsShowTime { get { return m_isShowTime; } }

	public static EffectObject CreateEffectObject(EffectType effectType)
	{
		// Loads the prefab named after the enum value under Effect/; for example, EffectType.lucky
		// loads "Effect/lucky". Returns null when the asset is missing or has no EffectObject
		// component.
		GameObject go = ResourcesManager.LoadAsset<GameObject>(string.Format("Effect/{0}", effectType.ToString()));
		EffectObject effectObj = null;
		if(go != null)
		{
			go = Instantiate(go)as GameObject;
			effectObj = go.GetComponent<EffectObject>();
		}
		
		return effectObj;
	}

	/// <summary>
	/// 播放特效
	/// </summary>
	/// <param name="param">参数传递</param>
	/// <param name="eventTrigger">特效结束时触发</param>
	public virtual void ShowObject(object param = null, endEventListner eventTrigger = null)
	{
		m_isShow = true;
		m_eventTrigger = eventTrigger;
		m_isShowTime = Time.time;
	}
	
	/// <summary>
	/// 特效停止使用
	/// </summary>
	public virtual void HideObject()
	{
		// The flag makes repeated HideObject calls no-ops, so one show leads to at most one
		// DeactiveObject call from here.
		if(m_isShow)
		{
			m_isShow = false;
			DeactiveObject();
		}
	}
	
	/// <summary>
	/// 特效激活
	/// </summary>
	public virtual void ActiveObject()
	{
		// 从对象池中取出特效
		if(EffectObjectPool.Instance)
		{
			EffectObjectPool.Instance.ActiveObject(this);
		}
	}
	
	/// <summary>
	/// 销毁特效，归入对象池
	/// </summary>
	public virtual void DeactiveObject()
	{
		if(EffectObjectPool.Instance)
		{
			EffectObjectPool.Instance.DeactiveUnit(this);
		}
		else
		{	// 没有对象池直接销毁对象
			DestroyObject(this.gameObject);
		}
	}
}
