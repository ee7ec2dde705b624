/*
 * Contract for loading an organization DTO, optionally as of a version time, building the model
 * from it, and running commands.
 */
namespace OrgStructure;

using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

public interface IOrgStructureExecutor
{
    Task<Model.IOrgStructure> CreateOrgStructure(OrganizationDTO organization, IEnumerable<IOrganizationViewBuilder> viewBuilders, OrgStructureOptions config, CancellationToken ct);

    Task<OrganizationDTO> LoadOrganization(DateTime? versionTime = null, CancellationToken ct = default);

    /// <summary>
    /// Internal member: only this assembly can call it, and TCommand must derive from
    /// CommandApiDto.
    /// </summary>
    internal Task ExecuteCommand<TCommand>(TCommand command, CancellationToken ct)
        where TCommand : CommandApiDto;
}
