/*
 * Contract for model objects that expose a Guid identifier.
 */
namespace OrgStructure.Model;

public interface IHaveId
{
    public Guid Id { get; }
}
