/*
 * Payload that names the procuration to activate by its id.
 */
namespace OrgStructure.Contracts.DTO;

public record ActivateProcurationDTO
{
    public Guid ProcurationId { get; init; }
}
