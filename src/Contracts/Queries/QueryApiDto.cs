/*
 * Base for query requests; each reports its own runtime class name as its request name.
 */
using OrgStructure.Common;
using OrgStructure.Common.DTOs;

namespace OrgStructure.Contracts.Queries;

public abstract class QueryApiDto : IQueryDTO
{
  public string RequestName => GetType().Name;
  public User User { get; set; }
}
