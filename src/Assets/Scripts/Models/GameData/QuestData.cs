using System;
using System.Collections.Generic;
using JsonFx.Json;
using CytaVan;

/// <summary>
/// 미션 타입
/// </summary>
public class QuestData : HADataBase
{
	/// <summary>
	/// 미션 종류 ( 테이블에서 quest_type와 매핑해서 사용 한다. )
	/// </summary>
	public enum QuestType {
		hunting = 0, //몬스터 사냥
		collect,     //아이템 획득
		level_up,    //강화시키기
		hunting_boss,//보스몬스터 사냥
		stage_clear, //스테이지 클리어
		quest_clear,  //다른 퀘스트 클리어 ( 퀘스트를 클리어 하면 퀘스트 보상) 
		ad_show,      //광고 영상 보기 
		out_of_index
	}

	/// <summary>
	/// 미션 아이디 
	/// </summary>
	CytaVan.CSecureVar<int> mQuestID						= new CytaVan.CSecureVar<int>();
	public int questID {
		get { return mQuestID.Get();	} 
		set { mQuestID.Set(value);		}
	}

	/// <summary>
	/// 미션 이름
	/// </summary>
	private string mName;
	/// <summary>
	/// 이름 ( 영어 )
	/// </summary>
	private string mNameEng;
	public string name {
		get { 
			if (LangPack.langType != LangPack.LangType.ENG)
			{
				return mName; 
			}
			else
			{
				return mNameEng; 
			}
		}
	}

	/// <summary>
	/// 미션 타입
	/// </summary>
	CytaVan.CSecureVar<int> mQuestType					= new CytaVan.CSecureVar<int>();
	public QuestType questType {
		get { return (QuestType)mQuestType.Get(); }
		set { mQuestType.Set((int)value); }
	}

	/// <summary>
	/// 타겟 아이디
	/// </summary>
	CytaVan.CSecureVar<int> mTargetID					= new CytaVan.CSecureVar<int>();
	public int targetID {
		get { return mTargetID.Get();	} 
		set { mTargetID.Set(value);		}
	}

	/// <summary>
	/// 목표치 리스트
	/// </summary>
	List<CytaVan.CSecureVar<int>> mGoal					= new List<CytaVan.CSecureVar<int>>();
	public List<CytaVan.CSecureVar<int>> goal {
		get { return mGoal; }
	}

	/// <summary>
	/// 보상 식량
	/// </summary>
	List<CytaVan.CSecureVar<int>> mRewardMeet			= new List<CytaVan.CSecureVar<int>>();
	public List<CytaVan.CSecureVar<int>> rewardMeet {
		get { return mRewardMeet; }
	}

	/// <summary>
	/// 미션 보상 젬
	/// </summary>
	List<CytaVan.CSecureVar<int>> mRewardGold			= new List<CytaVan.CSecureVar<int>>();
	public List<CytaVan.CSecureVar<int>> rewardGold {
		get { return mRewardGold; } 
	}

	/// <summary>
	/// 미션 보상 신급 스톤
	/// </summary>
	List<CytaVan.CSecureVar<int>> mRewardGodStone		= new List<CytaVan.CSecureVar<int>>();
	public List<CytaVan.CSecureVar<int>> rewardGodStone {
		get { return mRewardGodStone; }
	}
	

	public QuestData() {}
	public QuestData(JSONObject data)
	{
		SetData(data);
	}

	public override void SetData (JSONObject data)
	{
		base.SetData (data);

		questID = data.GetInt("id");
		mIndex = questID;
		mName = data.GetString("name");
		mNameEng = data.GetString("name_eng");
		questType = Util.Parse<QuestType>(data.GetString("quest_type"));

		// Without target_id, targetID keeps its previous value (0 on a new object).
		if (data.Get("target_id") != null) {
			targetID = data.GetInt("target_id");
		}
		
		// Fields are "/"-separated ints. Split on an empty string yields one empty element, so the
		// empty check below is what keeps int.Parse from throwing.
		string _goal = data.GetString("goal");
		string[] _goals = _goal.Split('/');
		// Each list is cleared before refilling so that reloading does not append.
		mGoal.Clear();
		if (_goal != string.Empty)
		{
			for(int i=0; i<_goals.Length; i++)
			{
				mGoal.Add(new CytaVan.CSecureVar<int>());
				mGoal[i].Set(int.Parse(_goals[i]));
			}
		}
		
		_goal = data.GetString("reward_meet");
		_goals = _goal.Split('/');
		mRewardMeet.Clear();
		if (_goal != string.Empty)
		{
			for(int i=0; i<_goals.Length; i++)
			{
				mRewardMeet.Add(new CytaVan.CSecureVar<int>());
				mRewardMeet[i].Set(int.Parse(_goals[i]));
			}
		}

		_goal = data.GetString("reward_gold");
		_goals = _goal.Split('/');
		mRewardGold.Clear();
		if (_goal != string.Empty)
		{
			for(int i=0; i<_goals.Length; i++)
			{

				mRewardGold.Add(new CytaVan.CSecureVar<int>());
				mRewardGold[i].Set(int.Parse(_goals[i]));
			}
		}

		_goal = data.GetString("reward_godstone");
		_goals = _goal.Split('/');
		mRewardGodStone.Clear();
		if (_goal != string.Empty)
		{
			for(int i=0; i<_goals.Length; i++)
			{
				mRewardGodStone.Add(new CytaVan.CSecureVar<int>());
				mRewardGodStone[i].Set(int.Parse(_goals[i]));
			}
		}
	}
}
