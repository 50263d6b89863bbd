/// <summary>
/// Holds one event message identifier as a public field.
/// </summary>
public class CEventMessage{
	public EventMessageID messageID;
}
