/*
 * Two-valued enum that separates an absence state from a presence state.
 */
namespace OrgStructure.Contracts
{
    public enum VacationState
    {
        Absence,
        Presence
    }
}
