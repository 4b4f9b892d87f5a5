/*
 * Contract for objects that can be reset through a single clear method.
 */
namespace ru.melvanor.utils {
    public interface IClearable {
        void clear();
    }
}
