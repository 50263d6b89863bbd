/*
 * Lets a reference to this type be used directly as a condition, giving true when it is not null.
 */
using System;

[Serializable]
public class Nullable {
	public static implicit operator bool(Nullable o) {
		return !object.ReferenceEquals(o, null);
	}
}
