/*
 * Carries which procuration to revoke and the moment revocation takes effect.
 */
using System;

namespace OrgStructure.Contracts.DTO 
{
    public class RevokeProcurationDTO
    {
        public Guid ProcurationId { get; set; }
        public DateTime RevocationTime { get; set; }
    }
}
