/*
 * Sets the requested deactivation time on one procuration, chosen by id, and returns a copy of the
 * organization. If no procuration has that id, the loaded organization is returned unchanged.
 */
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class DeactivateProcurationCommandLocalHandler : CommandLocalHandler<DeactivateProcurationCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public DeactivateProcurationCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(DeactivateProcurationCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            var procurations = org.Procurations.ToList();
            var procuration = procurations.FirstOrDefault(x => x.Id == request.DeactivateProcuration.ProcurationId);
            if (procuration is not null)
            {
                // Removing and re-adding moves the updated procuration to the end of the array, so
                // the order changes. If several procurations share the id, only the first is
                // replaced.
                procurations.Remove(procuration);
                procurations.Add(procuration with { DeactivationTime = request.DeactivateProcuration.DeactivationTime });
                org = org with { Procurations = procurations.ToArray() };
            }

            return org;
        }
    }
}
