/*
 * One calendar day's type, with an optional holiday name and moved-from date.
 */
using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

public record SpecialDayDTO
{
    public DateTime Date { get; init; }
    public DayType DayType { get; init; }
    public string? HolidayName { get; init; }
    public DateTime? MovedFromDate { get; init; }
}
