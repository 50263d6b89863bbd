// The game's own money kinds: the numbers are WealthEffect's font
// types and DropItemEffect's skins (0 meet, 1 gold, 2 god stone).
public enum MoneyType
{
	meet = 0,
	gold = 1,
	/// <summary>
	/// These values are cast to int for the effects, so the numbering has to stay fixed.
	/// </summary>
	godStone = 2,
}
