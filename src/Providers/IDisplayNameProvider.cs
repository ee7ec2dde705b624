using OrgStructure.Model;

namespace OrgStructure.Providers
{
    /// <summary>
    /// Build and retrieve DisplayName of given unit. 
    /// </summary>
    public interface IDisplayNameProvider
    {
        /// <summary>
        /// Takes the organization too, since a unit's display name depends on its organization.
        /// </summary>
        string GetDisplayName(OrgUnit orgUnit, IOrgStructure organization);
    }
}
