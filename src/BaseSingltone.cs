/// <summary>
/// One shared T per type, made on first use.
/// </summary>
public class BaseSingltone<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
