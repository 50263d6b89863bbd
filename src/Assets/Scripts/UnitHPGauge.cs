// The game's own HP gauge: sits on the UI/HPGauge prefab over a monster
// and fills by the monster's hp / maxHp.
using UnityEngine;

public class UnitHPGauge : MonoBehaviour
{
    public UISprite gauge;

    private MonsterObject mUnit;
    private Vector3 mOffset;

    public void SetUnitObject(MonsterObject unit)
    {
        mUnit = unit;
        // The offset is taken once, at binding, so the gauge keeps its starting distance from the
        // unit as it moves.
        mOffset = transform.position - unit.transform.position;
        HideGauge();
    }

    public void ShowGauge()
    {
        gameObject.SetActive(true);
        UpdateGauge();
    }

    public void HideGauge()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        UpdateGauge();
    }

    private void UpdateGauge()
    {
        if (mUnit == null)
            return;

        transform.position = mUnit.transform.position + mOffset;

        // A maxHp of 0 or less shows an empty gauge.
        double rate = mUnit.maxHp > 0 ? mUnit.hp / mUnit.maxHp : 0;
        gauge.fillAmount = Mathf.Clamp01((float)rate);
    }
}
