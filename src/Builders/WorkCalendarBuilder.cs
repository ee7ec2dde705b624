/*
 * Builds the organization's work calendar from the bundle's calendar DTO, copying each special-day
 * DTO into a SpecialDay model field by field.
 */
using System.Linq;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Builders
{
    internal class WorkCalendarBuilder : IOrganizationBuilder
    {
        /// <summary>
        /// Overwrites any existing WorkCalendar; special days keep the DTO's order and are gathered
        /// by the spread collection expression.
        /// </summary>
        public void Build(Organization org, OrgStructure.Contracts.DTO.OrganizationDTO bundle)
            => org.WorkCalendar = new WorkCalendar(
               [.. bundle.WorkCalendarDTO.SpecialDays
                            .Select(FromSpecialDayDTO)],
               bundle.WorkCalendarDTO.LastUpdateDate);

        private SpecialDay FromSpecialDayDTO(SpecialDayDTO dto)
            => new()
            {
                Date = dto.Date,
                DayType = dto.DayType,
                HolidayName = dto.HolidayName,
                MovedFromDate = dto.MovedFromDate
            };
    }
}
