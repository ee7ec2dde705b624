namespace OrgStructure.Model;

/// <summary>
/// Представляет Security identifier пользователя. Описатель безопасности используется
/// операционными системами для идентификации пользователей и предоставления прав доступа.
/// </summary>
public sealed class Sid
{
    /// <summary>
    /// Throws FormatException if the text is not valid Base64.
    /// </summary>
    internal Sid(string base64Value)
    {
        Value = Convert.FromBase64String(base64Value);
    }

    /// <summary>
    /// The array is stored as given, so later changes by the caller show through.
    /// </summary>
    public Sid(byte[] value)
    {
        Value = value;
    }

    public byte[] Value { get; }

    public override string ToString() => Convert.ToBase64String(Value);
}
