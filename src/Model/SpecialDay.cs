/*
 * One calendar date's day type, with an optional holiday name and moved-from date.
 */
namespace OrgStructure.Model;

public class SpecialDay
{
    public DateTime Date { get; init; }
    public DayType DayType { get; init; }
    public string? HolidayName { get; init; }
    public DateTime? MovedFromDate { get; init; }
}
