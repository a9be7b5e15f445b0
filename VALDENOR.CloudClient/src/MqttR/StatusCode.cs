/*
 * Status values read from reply topics. TryInvoke treats only OK as success. Every value except
 * ActionCarryCode uses the HTTP number of the same name.
 */
namespace VALDENOR.CloudClient.MqttR
{
    public enum StatusCode
    {
        OK = 200,
        NoContent = 204,
        BadRequest = 400,
        Unauthorized = 401,
        Forbidden = 403,
        NotFound = 404,
        RequestTimeout = 408,
        Gone = 410,
        NotImplemented = 501,
        ServiceUnavailable = 503,
        ActionCarryCode = 0
    }
}
