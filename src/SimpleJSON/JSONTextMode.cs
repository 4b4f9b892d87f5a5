/*
 * Lists the two JSON text modes, compact and indented.
 */
namespace SimpleJSON {
	public enum JSONTextMode {
		Compact,
		Indent
	}
}
