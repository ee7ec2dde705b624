/*
 * Returns a copy of the loaded organization in which the procuration with the requested id has
 * DeactivationTime cleared. An unknown id returns the copy unchanged.
 */
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers;

internal class ActivateProcurationCommandLocalHandler : CommandLocalHandler<ActivateProcurationCommandApiDto>
{
    private IOrgStructureExecutor _executor;

    public ActivateProcurationCommandLocalHandler(IOrgStructureExecutor executor)
    {
        _executor = executor;
    }

    public override async Task<OrganizationDTO> ExecuteAsync(ActivateProcurationCommandApiDto request, CancellationToken ct)
    {
        // ct is not passed on to the load.
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);
        var procurations = org.Procurations.ToList();
        var procurationDto = procurations.FirstOrDefault(x => x.Id == request.ActivateProcuration.ProcurationId);
        if (procurationDto != null)
        {
            procurations.Remove(procurationDto);
            // The match is removed and its copy appended, so the activated procuration ends up
            // last in the array.
            procurations.Add(procurationDto with {DeactivationTime = null});
            org = org with {Procurations = procurations.ToArray()};
        }
        return org;
    }
}
