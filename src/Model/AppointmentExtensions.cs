/*
 * Short predicates over an appointment: whether it is still current and what kind of leadership
 * role its staff position gives.
 */
using System.ComponentModel;

namespace OrgStructure.Model
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class AppointmentExtensions
    {
        /// <summary>
        /// An appointment with no end date, or one ending today or later, counts as active, so an
        /// appointment whose end date is today is still active.
        /// </summary>
        public static bool IsActive(this Appointment self) => self.To == null || self.To.Value >= DateTime.Today;
        public static bool IsChief(this Appointment self) => self.StaffPosition.IsChief;
        public static bool IsManager(this Appointment self) => self.StaffPosition.IsManager || self.StaffPosition.IsChief;
        public static bool IsTopManager(this Appointment self) => (self.IsManager() || self.IsChief()) && self.StaffPosition.OrgUnit.Level == OrgUnitLevel.Top;
    }
}
