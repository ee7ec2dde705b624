/*
 * Work calendar: special days, empty by default, plus an optional last-update date.
 */
namespace OrgStructure.Contracts.DTO;

public record WorkCalendarDTO
{
    public IReadOnlyList<SpecialDayDTO> SpecialDays { get; init; } = [];

    public DateTime? LastUpdateDate { get; init; }
}
