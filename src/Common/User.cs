namespace OrgStructure.Common;

/// <summary>
/// The user a request is made for; the API DTOs carry it, nothing in this library reads it.
/// </summary>
public class User
{
}
