/*
 * Classifies calendar days as ordinary work or rest days, or as extra or shortened days.
 */
namespace OrgStructure.Model;

public enum DayType
{
    ExtraWorkDay,
    ExtraRestDay,
    ShortTimeWorkDay,
    WorkDay,
    RestDay
}
