/// <summary>
/// Delegate type for handlers that receive a YandexAppMetricaConfig.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);
