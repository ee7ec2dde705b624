/*
 * Treats a unit as active only when its chief has an active appointment.
 */
using OrgStructure.Model;

namespace OrgStructure.Search;

public static class OrgUnitExtensions
{
	public static bool IsActive(this OrgUnit self)
	{
		return (self.Chief?.Appointment is not null) && self.Chief.Appointment.IsActive();
	}
}
