/*
 * Transfer object that describes a schedule by start and finish times of day, with a description
 * and an optional break.
 */
using System;

namespace OrgStructure.Contracts {
    public class WorkScheduleDTO {
        public string Description { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan FinishTime { get; set; }
        /// <summary>
        /// The break times are nullable, and null leaves the break unset.
        /// </summary>
        public TimeSpan? BreakStartTime { get; set; }
        public TimeSpan? BreakFinishTime { get; set; }

        public WorkScheduleDTO() {
        }
    }
}
