/*
 * Base for command handlers whose result is the whole OrganizationDTO; commands must be
 * ICommandDTO classes with parameterless constructors.
 */
using OrgStructure.Common.DTOs;
using OrgStructure.Common.Requests;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers;

internal abstract class CommandLocalHandler<TCommand>
    : CommandHandler<TCommand, OrganizationDTO>

    where TCommand : class, ICommandDTO, new()
{
}
