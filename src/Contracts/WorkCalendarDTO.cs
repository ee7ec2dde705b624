/*
 * Transfer object that holds calendar exceptions as a map from a date to its day type.
 */
using OrgStructure.Model;
using System;
using System.Collections.Generic;

namespace OrgStructure.Contracts {
    public class WorkCalendarDTO {
        public Dictionary<DateTime, DayType> SpecialDaysMap {
            get; set;
        }
        /// <summary>
        /// The constructor starts the map empty rather than null, so callers can add or look up
        /// dates right away.
        /// </summary>
        public WorkCalendarDTO() {
            this.SpecialDaysMap = new Dictionary<DateTime, DayType>();
        }
    }
}
