/*
 * Exposes a read-only float chance value that implementers supply.
 */
namespace MibeRix.Tools {
	public interface IRandom {
		float ReturnChance { get; }
	}
}
