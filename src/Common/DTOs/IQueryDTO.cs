/*
 * Marker for query requests; RequestExecutor's TQuery is constrained to it.
 */
namespace OrgStructure.Common.DTOs;

public interface IQueryDTO : IRequestDTO
{
}
