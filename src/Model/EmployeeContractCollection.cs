/*
 * Indexes employee contract records by Id, creating an EmployeeContract per record on demand and
 * keeping every record, since no validity filter is applied.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class EmployeeContractCollection : BaseCollection<EmployeeContract, EmployeeContractDTO>
{
    internal EmployeeContractCollection(IReadOnlyList<EmployeeContractDTO> records, IOrgStructure orgStructure)
    : base(records, orgStructure, c => new EmployeeContract(c, orgStructure), x => x.Id)
    {
    }
}
