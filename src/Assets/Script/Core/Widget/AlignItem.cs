/*
 * Reports the scaled width and height of one layout item and where its pivot sits. Width and
 * Height read the size from the component chosen by Type, raise it to at least FixedSize, multiply
 * by local scale and, as a side effect, store the widget's pivot in pivotType. The pivot flags
 * read pivotType, so they are only current after Width or Height has run; leftMargin and
 * rightMargin read Width first for this reason.
 */
using UnityEngine;

/// <summary>
/// 自动布局对齐项
/// </summary>
public class AlignItem : MonoBehaviour
{
	public enum ItemType
	{
		Sprite,							// UIsprite
		Label,							// UILabel
		Collider,						// Collider Component
		SpriteTable,					// SpriteTable Component
		Texture,						// UITexture
		Fixed,							// Setting Fixed Width
		SpriteRenderer,
		totalCheckType,
	}

	public AlignTools alignTools;
	
	public ItemType Type;
	
	public Vector2 FixedSize = Vector2.zero;

	private Collider m_collider;
	public Collider colliderCached
	{
		get
		{
			// Uses the legacy Component.collider shortcut, cached after the first non-null lookup.
			if(!m_collider) m_collider = collider;
			return m_collider;
		}
	}

	private Transform m_cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if(m_cachedTransform == null) m_cachedTransform = this.transform;
			return m_cachedTransform;
		}
		set
		{
			m_cachedTransform = value;
		}
	}

	public UIWidget.Pivot pivotType { get; private set; }

	public bool isLeftPivot
	{
		get
		{
			return pivotType == UIWidget.Pivot.Left || pivotType == UIWidget.Pivot.TopLeft || pivotType == UIWidget.Pivot.BottomLeft;
		}
	}

	public bool isCenterPivot
	{
		get
		{
			// Bottom, Center and Top count as horizontally centred; Left, Center and Right are
			// neither top nor bottom.
			return pivotType == UIWidget.Pivot.Bottom || pivotType == UIWidget.Pivot.Center || pivotType == UIWidget.Pivot.Top;
		}
	}

	public bool isRightPivot
	{
		get
		{
			return pivotType == UIWidget.Pivot.Right || pivotType == UIWidget.Pivot.TopRight || pivotType == UIWidget.Pivot.BottomRight;
		}
	}

	public bool isTopPivot
	{
		get
		{
			return pivotType == UIWidget.Pivot.Top || pivotType == UIWidget.Pivot.TopRight || pivotType == UIWidget.Pivot.TopLeft;
		}
	}

	public bool isBottomPivot
	{
		get
		{
			return pivotType == UIWidget.Pivot.BottomRight || pivotType == UIWidget.Pivot.BottomLeft || pivotType == UIWidget.Pivot.Bottom;
		}
	}

	public float leftMargin
	{
		get
		{
			float width = Width;
			// Space to the left of the pivot. A Right-pivot sprite 100 wide with FixedSize.x 0
			// gives 100, a Center pivot gives 50 and a left pivot gives 0. FixedSize.x is added
			// again on top of Width, so FixedSize.x 20 with a Center pivot gives 60.
			if(isRightPivot) return width + FixedSize.x;
			if(isCenterPivot) return (width + FixedSize.x) / 2;
			return 0;
		}
	}

	public float rightMargin
	{
		get
		{
			float width = Width;
			if(isLeftPivot) return width + FixedSize.x;
			if(isCenterPivot) return (width + FixedSize.x) / 2;
			return 0;
		}
	}
	
	public bool IsActive { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }

	public float Width
	{ 
		get 
		{
			float width = 0;
			// Reset to Center first; only Label, Sprite and Texture items overwrite it with their
			// own pivot.
			pivotType = UIWidget.Pivot.Center;
			switch(Type)
			{
				case ItemType.Collider: width = (gameObject.GetComponent<BoxCollider2D>()).size.x; break;
				case ItemType.Label:
					UILabel label = gameObject.GetComponent<UILabel>();
					width = label.printedSize.x;
					pivotType = label.pivot;
					break;
				case ItemType.Sprite: 
					UISprite sprite = gameObject.GetComponent<UISprite>();
					width = sprite.width; 
					pivotType = sprite.pivot;
					break;
				case ItemType.SpriteTable: width = (gameObject.GetComponent<SpriteTable>()).TotalWidth; break;
				case ItemType.Texture: 
					UITexture texture = gameObject.GetComponent<UITexture>(); 
					width = texture.width;
					pivotType = texture.pivot;
					break;
				case ItemType.Fixed: width = FixedSize.x; break;
				case ItemType.SpriteRenderer:
					SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
					if(sr != null && sr.sprite != null && sr.sprite.texture != null)
					{
						// The texture's pixel width is divided by 100: a 256-pixel-wide texture
						// gives 2.56 before scaling.
						width = sr.sprite.texture.width / 100f;
					}
					break;
			}
			// FixedSize.x acts as a minimum before scaling, so a 40-wide item with FixedSize.x 60
			// and scale 0.5 reports 30.
			width = Mathf.Max(width, FixedSize.x);
			width *= transform.localScale.x;
			return width;
		} 
	}
	
	public float Height
	{ 
		get
		{
			float height = 0;
			pivotType = UIWidget.Pivot.Center;
			// There is no SpriteTable case here, so a SpriteTable item's height comes only from
			// FixedSize.y.
			switch(Type)
			{
				case ItemType.Collider: height = (gameObject.GetComponent<BoxCollider2D>()).size.y; break;
				case ItemType.Label: 
					UILabel label = gameObject.GetComponent<UILabel>();
					height = label.printedSize.y; 
					pivotType = label.pivot;
					break;
				case ItemType.Sprite: 
					UISprite sprite = gameObject.GetComponent<UISprite>();
					height = sprite.height; 
					pivotType = sprite.pivot;
					break;
				case ItemType.Texture: 
					UITexture texture = gameObject.GetComponent<UITexture>(); 
					height = texture.height; 
					pivotType = texture.pivot;
					break;
				case ItemType.Fixed: height = FixedSize.y; break;
				case ItemType.SpriteRenderer:
					SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
					if(sr != null && sr.sprite != null && sr.sprite.texture != null)
					{
						height = sr.sprite.texture.height / 100f;
					}
					break;
			}
			height = Mathf.Max(height, FixedSize.y);
			height *= transform.localScale.y;
			return height;
		} 
	}
}
