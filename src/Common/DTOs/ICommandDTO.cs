/*
 * Marker for command requests; RequestExecutor and CommandHandler accept only these.
 */
namespace OrgStructure.Common.DTOs;

public interface ICommandDTO : IRequestDTO
{
}
