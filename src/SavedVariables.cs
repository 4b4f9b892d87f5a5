/*
 * Each Value get reads PlayerPrefs through SaveSystem, and each set writes there before updating
 * React. The three int variables differ only in their key; a key never set reads as 0.
 */
using MibeRix.Melravex.React;

/// <summary>
/// A value kept through SaveSystem under Name; every set also raises React.
/// </summary>
public abstract class SavedVariable<T> : IVariable<T>
{
    public abstract string Name { get; }
    public ReactProperty<T> React { get; set; } = new ReactProperty<T>();

    public T Value
    {
        get => SaveSystem.Get<T>(Name);
        set
        {
            // The value is saved before React changes, so a listener that reads Value already gets
            // the new value.
            SaveSystem.Set(Name, value);
            React.Value = value;
        }
    }
}

public class CompletedLevelVariable : SavedVariable<int>
{
    public override string Name => "CompletedLevel";
}

public class CurrentLevelVariable : SavedVariable<int>
{
    public override string Name => "CurrentLevel";
}

public class RecordVariable : SavedVariable<int>
{
    public override string Name => "Record";
}
