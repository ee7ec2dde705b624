/*
 * Abstract base for command request payloads; RequestName returns the concrete subclass's runtime
 * type name.
 */
using OrgStructure.Common;
using OrgStructure.Common.DTOs;

namespace OrgStructure.Contracts.Commands;

public abstract class CommandApiDto : ICommandDTO
{
    public string RequestName => GetType().Name;

    public User User { get; }

    protected CommandApiDto() { }
}
