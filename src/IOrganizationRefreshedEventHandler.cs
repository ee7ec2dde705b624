/*
 * Callback contract that is run after an organization load and can be cancelled.
 */
namespace OrgStructure;

public interface IOrganizationRefreshedEventHandler
{
    Task RunAfterLoad(CancellationToken ct);
}
