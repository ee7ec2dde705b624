/*
 * Turns the bundle's procuration records into Procuration objects linked to people, org units and
 * signatures that already exist. It then gives each person arrays of the procurations they granted
 * and the ones they received. People and org units must be built on org first, because every
 * reference is resolved through those collections. The result replaces org.Procurations as a
 * whole.
 */
using System.Collections.Generic;
using System.Linq;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
internal class ProcurationBuilder : IOrganizationBuilder
{
    public void Build(Organization org, OrganizationDTO bundle)
    {
        List<Procuration> procurations = [];

        // With no procuration data the method returns early and leaves org.Procurations and the
        // per-person arrays unassigned.
        if (bundle.Procurations is null)
        {
            return;
        }

        Dictionary<Person, List<Procuration>> procurationsForGranter = [];
        Dictionary<Person, List<Procuration>> procurationsForProxy = [];

        foreach (ProcurationDTO? dto in bundle.Procurations)
        {
            // A record whose granter or proxy lookup yields null is skipped, so it ends up in no
            // collection at all.
            Person? granter = org.People[dto.GranterPersonId];

            if (granter is null)
            {
                continue;
            }

            Person? proxy = org.People[dto.ProxyPersonId];

            if (proxy is null)
            {
                continue;
            }

            // The digital signature is searched only among the proxy's own signatures.
            // SingleOrDefault gives null when none matches and throws when two share the id.
            Procuration procuration = new Procuration
            {
                Id = dto.Id,
                Organization = org,
                Number = dto.Number,
                InternalNumber = dto.InternalNumber,
                IssueDate = dto.IssueDate,
                ExpirationDate = dto.ExpirationDate,
                RevocationDate = dto.RevocationDate,
                DeactivationTime = dto.DeactivationTime,
                ProofFileId = dto.ProofFileId,
                DigitalSignature = proxy.DigitalSignatures.SingleOrDefault(x => x.Id == dto.DigitalSignatureId),
                GranterOrganization = org.OrgUnits[dto.GranterOrganizationId],
                Granter = granter,
                GranterSignatureFileId = dto.GranterSignatureFileId,
                Proxy = proxy,
                Authorities = dto.Authorities.Select(x => new ProcurationAuthority
                {
                    Code = x.Code,
                    Description = x.Description
                }).ToList(),
            };

            procurations.Add(procuration);

            // Each procuration is grouped under both its granter and its proxy, so a person who
            // grants to themselves appears in both groups.
            procurationsForGranter.GetOrAdd(procuration.Granter, _ => []).Add(procuration);
            procurationsForProxy.GetOrAdd(procuration.Proxy, _ => []).Add(procuration);
        }

        foreach ((Person person, var list) in procurationsForGranter)
        {
            person.InternalGranterProcurations = list.ToArray();
        }

        foreach ((Person person, var list) in procurationsForProxy)
        {
            person.InternalProxyProcurations = list.ToArray();
        }

        org.Procurations = new ProcurationCollection(procurations, org);
    }
}
}
