/*
 * Parses a stage's respawn counts from the columns "stage_1" through "stage_10", each a
 * '/'-separated list of ints such as "3/2/0". One RateInfo is added per column even when the
 * column is empty, so rateInfos always holds ten entries and StageData can index it with (stageLv
 * - 1) % 10.
 */
using UnityEngine;
using System.Collections.Generic;

using JsonFx.Json;
using CytaVan;

/// <summary>
/// 몬스터 리스폰 확률 테이블
/// </summary>
public class RespawnData : HADataBase
{
	public class RateInfo
	{
		public List<CytaVan.CSecureVar<int>> rateList = new List<CytaVan.CSecureVar<int>>();
		
		public int this[int index] {
			get { return rateList[index].Get(); }
			set { rateList[index].Set(value); }
		}
		
		/// <summary>
		/// Wraps each value in a new CSecureVar, and the indexer reads and writes through it.
		/// </summary>
		public void Add(int item) {
			rateList.Add(new CytaVan.CSecureVar<int>(item));
		}
		
		public RateInfo() {}
	}
	
	CytaVan.CSecureVar<int> mStageID 		= new CytaVan.CSecureVar<int>();
	public int stageID {
		get { return mStageID.Get();	} 
		set { mStageID.Set(value);		}
	}
	
	public List<RateInfo> rateInfos			= new List<RateInfo>();
	
	public RespawnData() {}
	public RespawnData(JSONObject data)
	{
		SetData(data);
	}
	
	public override void SetData (JSONObject data)
	{
		base.SetData (data);
		
		stageID = data.GetInt( "id" );
		
		rateInfos.Clear();
		for ( int i=0; i<10; i++ ) 
		{
			RateInfo rateInfo = new RateInfo();
			string stageGrop = data.GetString( string.Format("stage_{0}",i+1) );
			if ( stageGrop != string.Empty && stageGrop != null )
			{
				string[] _rateStr = stageGrop.Split('/');
				for ( int j=0; j<_rateStr.Length; j++ )
				{
					rateInfo.Add(int.Parse(_rateStr[j]));	
				}
			}
			rateInfos.Add(rateInfo);
		}
	}
}
