// Stand-in for the sign-in service's client-credentials token provider (Solo.Butler.ConfidentialClient):
// only what the org structure SignalR subscriber calls; no real sign-in happens here.
namespace Solo.Butler.ConfidentialClient;

public interface IClientCredentialsTokenProvider
{
    Task<string> GetAsync(string audience, CancellationToken ct);
}

/// <summary>
/// Plain local stand-in: always returns the same token string.
/// </summary>
public sealed class FixedClientCredentialsTokenProvider(string token = "local-token") : IClientCredentialsTokenProvider
{
    public Task<string> GetAsync(string audience, CancellationToken ct) => Task.FromResult(token);
}
