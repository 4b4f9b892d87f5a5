namespace SimpleJSON {
	/// <summary>
	/// The enum JSONContainerType is defining the type of a JSONContainer class
	/// </summary>
	public enum JSONContainerType {
		/// <summary>
		/// Array is zero, so a default value of this enum means Array.
		/// </summary>
		Array,
		Object
	}
}
