/*
 * Payload naming a procuration and the time of its deactivation.
 */
namespace OrgStructure.Contracts.DTO;

public record DeactivateProcurationDTO
{
    public Guid ProcurationId { get; init; }
    public DateTime DeactivationTime { get; init; }
}
