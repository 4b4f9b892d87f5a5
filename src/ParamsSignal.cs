/// <summary>
/// Carries one object to a window's SetParams.
/// </summary>
public class ParamsSignal
{
    private object value;

    public static ParamsSignal Build(object value)
    {
        return new ParamsSignal { value = value };
    }

    public static T Parse<T>(ParamsSignal signal)
    {
        return signal != null && signal.value is T result ? result : default;
    }
}
