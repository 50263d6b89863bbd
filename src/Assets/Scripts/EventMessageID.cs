// The game's own event message ids; CEventMessage only holds one.
public enum EventMessageID {
}
