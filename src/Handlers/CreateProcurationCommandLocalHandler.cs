/*
 * Builds a new procuration from the request and rejects it when any existing procuration has the
 * same Number. Otherwise it returns a copy of the loaded organization with the procuration
 * appended and one access relation per listed person. Authorities are copied field by field into
 * new ProcurationAuthorityDTO items.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Handlers;

internal class CreateProcurationCommandLocalHandler(IOrgStructureExecutor executor) : CommandLocalHandler<CreateProcurationCommandApiDto>
{
    private IOrgStructureExecutor _executor = executor;

    public override async Task<OrganizationDTO> ExecuteAsync(CreateProcurationCommandApiDto request, CancellationToken ct)
    {
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);

        // The check covers every procuration in the organization, not only those of the proxy
        // person, and compares Number alone.
        if (org.Procurations.Any(x => x.Number == request.NewProcuration.Number))
            throw new ArgumentOutOfRangeException($"Доверенность с номером {request.NewProcuration.Number} уже создана для указанного сотрудника");

        var procuration = new ProcurationDTO
        {
            Id = request.NewProcuration.Id,
            Number = request.NewProcuration.Number,
            InternalNumber = request.NewProcuration.InternalNumber,
            IssueDate = request.NewProcuration.IssueDate,
            ExpirationDate = request.NewProcuration.ExpirationDate,
            ProofFileId = request.NewProcuration.ProofFileId,
            GranterOrganizationId = request.NewProcuration.GranterOrganizationId,
            GranterSignatureFileId = request.NewProcuration.GranterSignatureFileId,
            GranterPersonId = request.NewProcuration.GranterPersonId,
            ProxyPersonId = request.NewProcuration.ProxyPersonId,
            DigitalSignatureId = request.NewProcuration.DigitalSignatureId,
            Authorities = request
                .NewProcuration
                .Authorities
                .Select(x => new ProcurationAuthorityDTO
                {
                    Code = x.Code,
                    Description = x.Description
                })
                .ToArray()
        };

        // This query is lazy: each relation and its new Guid are created only when ToArray below
        // runs. For example, an AccessList of two person ids yields two relations, each linking
        // one person to this procuration's Id.
        var relations = request
            .NewProcuration
            .AccessList
            .Select(x => new RelationDTO 
            {
                Id = Guid.NewGuid(),
                TypeId = RelationType.AccessReceiverProcurationId,
                PrincipalId = x,
                PrincipalType = OrgItemType.Person,
                DependentId = request.NewProcuration.Id,
                DependentType = OrgItemType.Procuration
            });

        // Procurations and Relations are replaced on the copy, so the loaded organization's arrays
        // stay as they were.
        var organizationNew = org with { };
        organizationNew.Procurations = [.. org.Procurations, procuration];
        organizationNew.Relations = new List<RelationDTO>(org.Relations)
            .Concat(relations)
            .ToArray();

        return organizationNew;
    }
}
