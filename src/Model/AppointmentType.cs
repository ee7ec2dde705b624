/*
 * Tells whether an appointment is permanent or a temporary substitution.
 */
namespace OrgStructure.Model;

public enum AppointmentType
{
    Permanent,
    TemporarySubstitution
}
