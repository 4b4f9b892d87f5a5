/// <summary>
/// Three error categories for a device ID request: unknown, network or invalid response.
/// </summary>
public enum YandexAppMetricaRequestDeviceIDError {
    UNKNOWN,
    NETWORK,
    INVALID_RESPONSE
}
