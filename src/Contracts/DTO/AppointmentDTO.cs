using OrgStructure.Model;

namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A person on a staff position from From to To; no To means the appointment has no end.
/// </summary>
public record AppointmentDTO
{
    public Guid Id { get; init; }
    public string? ExternalId { get; init; }
    public Guid PersonId { get; init; }
    public Guid StaffPositionId { get; init; }
    public DateTime From { get; init; }
    public DateTime? To { get; init; }
    public string? TabelNumber { get; init; }
    public AppointmentType Type { get; init; }
    public bool IsLongHours { get; init; }
    public Guid? EmployeeContractId { get; init; }
}
