/*
 * Enumerates the six kinds a JSON value can take, from object to null.
 */
namespace YMMJSONUtils {
	public enum JObjectKind {
		Object,
		Array,
		String,
		Number,
		Boolean,
		Null
	}
}
