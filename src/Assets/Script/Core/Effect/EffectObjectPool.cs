/*
 * Keeps one list of idle effect instances per EffectType and hands them out by type. Awake
 * registers the singleton, builds the "2_Effects" parent and starts Init, which prewarms instances
 * over several frames. ShowObject takes the first idle instance or creates one, takes it off its
 * list through ActiveObject, and then calls the effect's own ShowObject. When the effect hides,
 * EffectObject.DeactiveObject calls DeactiveUnit, which parks the instance under the parent and
 * lists it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Effect 缓冲池
/// </summary>
public class EffectObjectPool : MonoBehaviour
{
	[Serializable]
	public class EffectObjInfo
	{
		public EffectType effectType;
		public int cacheCnt;
		public List<EffectObject> effectObjects;
	}
	
	private static EffectObjectPool s_instance;
	
	// 对象池对象
	private Dictionary<EffectType, List<EffectObject>> m_effectPool = new Dictionary<EffectType, List<EffectObject>>();
	
	public static EffectObjectPool Instance
	{
		get
		{
			return s_instance;
		}
	}
	
	void OnDestroy()
	{
		// Clears the static reference so that EffectObject falls back to destroying itself once
		// this pool is gone.
		s_instance = null;
	}

	public Transform effect { get; private set; }

	private void Awake()
	{
		s_instance = this;
		if(effect == null)
		{
			effect = new GameObject("2_Effects").transform;
			effect.transform.parent = transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localRotation = Quaternion.identity;
			effect.transform.localScale = Vector3.one;
		}

		StartCoroutine("Init");
	}

	public IEnumerator Init()
	{
		// Walks every enum value from captured up to, but not including, None, so the enum order
		// decides the types. Types without a case get zero instances but still take one frame.
		for(EffectType effectType = EffectType.captured; effectType < EffectType.None; effectType++)
		{
			int cacheCount = 0; 
			switch (effectType) 
			{
				case EffectType.captured: cacheCount = 4; break;
				case EffectType.lucky: cacheCount = 6; break;
				case EffectType.dropItem: cacheCount = 4; break;
				default: break;
			}
			
			for(int i = 0; i < cacheCount; ++i)
			{
				_CreateEffectObject(effectType); 
			}

			// Prewarming one type per frame spreads the prefab loads across frames.
			yield return null;
		}
	}

	/// <summary>
	/// 特效播放
	/// </summary>
	/// <param name="effectType">特效类型</param>
	/// <param name="eventTrigger">特效结束时触发</param>
	/// <param name="param">开始播放时传入参数</param>
	/// <returns>特效对象</returns>
	public virtual EffectObject ShowObject(EffectType effectType, EffectObject.endEventListner eventTrigger = null, 
		object param = null)
	{
		if(effectType == EffectType.None) return null;
		EffectObject effect = _GetEffectObject(effectType);
		if(effect != null)
		{
			// A newly created instance has just been added to the idle list, so this removal is
			// needed for both reused and new objects.
			Instance.ActiveObject(effect);
			effect.ShowObject(param, eventTrigger);
		}
		return effect;
	}

	public virtual EffectObject ShowObject(EffectType effectType, Transform parent, Vector3 localPosition, 
		EffectObject.endEventListner eventTrigger = null, object param = null)
	{
		if(effectType == EffectType.None) return null;
		EffectObject effect = ShowObject(effectType, eventTrigger, param);
		effect.transform.parent = parent;
		effect.transform.localPosition = localPosition;
		return effect;
	}

	public virtual EffectObject ShowObject(EffectType effectType, Vector3 position, TObject owner, 
		EffectObject.endEventListner eventTrigger = null, bool reverseX = false, bool reverseY = false, object param = null)
	{
		if(effectType == EffectType.None) return null;
		EffectObject effect = ShowObject(effectType, eventTrigger, param);
		if(!effect.isFixedPosition)
		{
			effect.cachedTransform.position = position;
		}
		else{
			// Adds fixedPosition, flipping the sign of x and y on request: position (1, 2, 0) with
			// fixedPosition (0.5, 0.3, 0) and reverseX true gives (0.5, 2.3, 0).
			effect.cachedTransform.position = new Vector3(position.x + effect.fixedPosition.x * (reverseX? -1 : 1),
				position.y + effect.fixedPosition.y * (reverseY? -1 : 1), 
				position.z + effect.fixedPosition.z);
		}
		return effect;
	}
	
	// 获取对象池对象
	private EffectObject _GetEffectObject(EffectType effectType)
	{
		if(!m_effectPool.ContainsKey(effectType)) 
			m_effectPool.Add(effectType, new List<EffectObject>());
		
		if(m_effectPool[effectType].Count > 0)
		{
			// Takes the head of the list without removing it; ShowObject removes it through
			// ActiveObject.
			return m_effectPool[effectType][0];
		}
		
		return _CreateEffectObject(effectType);
	}
	
	// 创建对象池对象
	private EffectObject _CreateEffectObject(EffectType effectType)
	{
		EffectObject effectObject = EffectObject.CreateEffectObject(effectType);
		
		_AddEffectObjectPool(effectObject);
		
		return effectObject;
	}
	
	/// <summary>
	/// 激活unit
	/// </summary>
	public void ActiveObject(EffectObject effectObject)
	{
		// Indexes the type's list directly, so the list must already exist; on the ShowObject
		// path, _GetEffectObject creates it first.
		if(m_effectPool[effectObject.effectType].Contains(effectObject))
		{
			m_effectPool[effectObject.effectType].Remove(effectObject);
		}
	}
	
	/// <summary>
	/// 回收unit
	/// </summary>
	public void DeactiveUnit(EffectObject effectObject)
	{
		_AddEffectObjectPool(effectObject);
	}

	public void ResetObject()
	{

	}
	
	private void _AddEffectObjectPool(EffectObject effectObject)
	{
		if(effectObject != null)
		{
			effectObject.transform.parent = effect;
			effectObject.transform.localScale = Vector3.one;
			// Idle instances are parked at local y = 9999 under the container rather than having
			// their GameObject deactivated.
			effectObject.transform.localPosition = new Vector3(0, 9999, 0);
			if(!m_effectPool.ContainsKey(effectObject.effectType)) 
				m_effectPool.Add(effectObject.effectType, new List<EffectObject>());
			// Duplicate guard: an effect returned twice appears only once in its list.
			if(!m_effectPool[effectObject.effectType].Contains(effectObject))
			{
				m_effectPool[effectObject.effectType].Add(effectObject);
			}
		}
	}
}
