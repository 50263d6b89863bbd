// The game's own event message ids (the source file was missing); CEventMessage only holds one.
public enum EventMessageID {
}
