/*
 * Carries only a procuration identifier, with no time field, unlike the revoke request.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public class UnrevokeProcurationDTO
    {
        public Guid ProcurationId { get; set; }
    }
}
