/*
 * Holds staff positions and appointments in Guid-keyed dictionaries that callers fill in place.
 */
namespace OrgStructure.Builders;

using OrgStructure.Model;

internal class BuilderContext
{
    public Dictionary<Guid, StaffPosition> Staffs { get; } = new ();

    public Dictionary<Guid, Appointment> Appointments { get; } = new ();
}
