using System;
using System.Net;
using System.Net.Http;

namespace OrgStructure;

/// <summary>
/// Represents an HTTP error returned by an Org Structure service,
/// including the request URI and the response body.
/// </summary>
public class OrgStructureHttpRequestException : HttpRequestException
{
    /// <summary>
    /// URI of the failed request, kept so callers can report which endpoint failed without parsing
    /// the message.
    /// </summary>
    public string RequestUri { get; }
    public string? ResponseBody { get; }

    /// <summary>
    /// Status code is optional because transport failures may happen before any response arrives.
    /// </summary>
    public OrgStructureHttpRequestException(
        string message,
        string requestUri,
        HttpStatusCode? statusCode = null,
        string? responseBody = null,
        Exception? innerException = null)
        : base(message, innerException, statusCode)
    {
        RequestUri = requestUri;
        ResponseBody = responseBody;
    }
}
