/*
 * Describes a named value of type T that is paired with a reactive property.
 */
using MibeRix.Melravex.React;

public interface IVariable<T>
{
    string Name { get; }
    T Value { get; set; }
    ReactProperty<T> React { get; set; }
}
