/*
 * Distinguishes the two float sizes, double and single precision.
 */
namespace YMMJSONUtils {
	public enum FloatSize {
		Double,
		Single
	}
}
