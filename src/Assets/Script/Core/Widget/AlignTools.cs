// The game's own row layout: SetAlign lines up its active AlignItem children
// left to right in child order, the row centred on this object, each item placed by its pivot margins.
using UnityEngine;

public class AlignTools : MonoBehaviour
{
	public void SetAlign()
	{
		// Sized to every child. Skipped children leave null slots that the second pass passes
		// over.
		AlignItem[] items = new AlignItem[transform.childCount];
		float totalWidth = 0;
		for (int i = 0; i < items.Length; i++)
		{
			AlignItem item = transform.GetChild(i).GetComponent<AlignItem>();
			if (item == null || !item.IsActive) continue;

			item.alignTools = this;
			totalWidth += item.Width + item.FixedSize.x;	// = leftMargin + rightMargin for every pivot
			items[i] = item;
		}

		// Starting at minus half the width centres the row; e.g. a total of 100 starts at -50.
		float x = -totalWidth / 2;
		foreach (AlignItem item in items)
		{
			if (item == null) continue;

			x += item.leftMargin;
			Vector3 pos = item.cachedTransform.localPosition;
			item.cachedTransform.localPosition = new Vector3(x, pos.y, pos.z);
			x += item.rightMargin;
		}
	}
}
