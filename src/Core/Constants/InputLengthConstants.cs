namespace OrgStructure.Core.Constants;

/// <summary>
/// Наибольшие длины вводимых полей сотрудника.
/// </summary>
public static class InputLengthConstants
{
    public const int FIRST_NAME_MAX_LEN = 100;
    public const int MIDDLE_NAME_MAX_LEN = 100;
    public const int LAST_NAME_MAX_LEN = 100;
    public const int LOCATION_MAX_LEN = 250;
}
