/*
 * Holds the wall's hit points in a CSecureVar double whose maximum follows the wall skill level,
 * and shows them on a label and a fill gauge. Damage that leaves hp below a quarter of the maximum
 * starts a repair that fixes the player and NPC in place. While repairing, Update restores 10% of
 * the maximum per second. The player is released at 25% and the repair ends at full, which also
 * releases the NPC.
 */
using UnityEngine;

public class WallObject : MonoBehaviour
{
    public GameObject	hpObj;
    public UILabel		hpLabel;
	public GameObject	gauge;
	public GameObject	tiredIcon;
	
	public UISprite		gaugeSprite;
	public UITexture	wallTexture;
	
	CytaVan.CSecureVar<double> mHP = new CytaVan.CSecureVar<double>();
	public double hp
	{
	    get{return mHP.Get(); }
	    set{ mHP.Set(value); }
	}
	
	bool	isFix;
	int 	currentWallNum = 1;
	
	public void UpdateInfo()
	{
		if(currentWallNum != UserRecord.inventoryRecord.GetWallType())
		{
			// The texture for the current wall type comes through the cached loader under
			// "wall/wall_{type}".
			wallTexture.mainTexture = ResourcesManager.LoadAsset<Texture>(string.Format("wall/wall_{0}", UserRecord.inventoryRecord.GetWallType()));
		}
	    
	    hpLabel.text = string.Format("{0} / {1}", Mathf.RoundToInt( (float)hp ), Mathf.RoundToInt( (float)GetFullHP() ));
		gaugeSprite.fillAmount	= Mathf.Clamp((float)(hp / GetFullHP()), 0, 1 );
	}
	
	public void Init()
	{
		FullRecovery();
	}
	
	/// <summary>
	/// Level 1 gives 1000 and each further level adds 100, e.g. level 5 gives 1400.
	/// </summary>
	public long GetFullHP()
	{
		return (1000 + 100 * (UserRecord.inventoryRecord.wallSkillLv-1));
	}
	
	public double GetRecovery()
	{
		return ((1000 + 100 * (UserRecord.inventoryRecord.wallSkillLv-1)) * (0.1f));
	}
	
	public void FullRecovery()
	{
		hp = GetFullHP();
		EndFix();
	}
	
	public void OnDamage(long damage)
	{
		hp -= damage;
		
		if(hp <= 0)
		{
			hp = 0;
		}
		UpdateInfo();
		
		// With a maximum of 1000, any hit leaving hp under 250 starts the repair.
		if(hp < GetFullHP() * 0.25f)
		{
			StartFix();
		}
	}
	
	public void StartFix()
	{
		isFix	= true;
		tiredIcon.SetActive(true);
		ObjectManager.Instance.player.SetFixed(true);
		ObjectManager.Instance.npc.SetFixed(true);
	}
	
	public void EndFix()
	{
		isFix	= false;
		tiredIcon.SetActive(false);
		ObjectManager.Instance.player.SetFixed(false);
		ObjectManager.Instance.npc.SetFixed(false);
	}
	
	void _Fix()
	{
		if(isFix)
		{
			// Multiplying by Time.deltaTime makes the rate per second: a 1000-hp wall regains 100
			// hp each second.
			hp += GetRecovery() * Time.deltaTime;
			
			if(hp >= GetFullHP())
			{
				hp = GetFullHP();
				EndFix();
			}
			else
			{
				if(ObjectManager.Instance.player.isFixed && hp >= GetFullHP() * 0.25f)
				{
					ObjectManager.Instance.player.SetFixed(false);
					tiredIcon.SetActive(false);
				}
			}
			
			UpdateInfo();
		}
	}

    // Update is called once per frame
    public void Update()
	{
		_Fix();
    }
	

}
