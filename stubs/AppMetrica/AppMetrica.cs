// Stand-in for the Yandex AppMetrica Unity SDK: events are printed and kept for tests to read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public class AppMetrica
{
    public static AppMetrica Instance { get; } = new AppMetrica();

    /// <summary>
    /// Every reported event with a copy of its parameters (empty when none were given), oldest first.
    /// </summary>
    public List<KeyValuePair<string, Dictionary<string, object>>> Events { get; } = new List<KeyValuePair<string, Dictionary<string, object>>>();

    private AppMetrica()
    {
    }

    public void ReportEvent(string message) => ReportEvent(message, null);

    /// <summary>
    /// Copies the parameters, because callers reuse and clear their dictionary.
    /// </summary>
    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        Dictionary<string, object> copy = parameters == null
            ? new Dictionary<string, object>()
            : new Dictionary<string, object>(parameters);
        Events.Add(new KeyValuePair<string, Dictionary<string, object>>(message, copy));

        IEnumerable<string> pairs = copy.OrderBy(p => p.Key, StringComparer.Ordinal)
            .Select(p => p.Key + "=" + (p.Value is bool b ? (b ? "true" : "false") : Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        Console.WriteLine("[AppMetrica] ReportEvent " + message + " {" + string.Join(", ", pairs) + "}");
    }
}

public class YandexAppMetricaConfig
{
    public string ApiKey;
}
