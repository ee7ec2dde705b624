/*
 * Two vacation states: Absence (0) and Presence (1).
 */
namespace OrgStructure.Contracts.DTO;

public enum VacationState
{
    Absence,
    Presence
}
