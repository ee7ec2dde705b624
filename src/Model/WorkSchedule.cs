/*
 * Wraps a work schedule record and formats its shift and optional break as display text. ToString
 * appends the break in parentheses only when both break bounds are set.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model
{
    public sealed class WorkSchedule
    {
        private readonly WorkScheduleDTO _record;

        internal WorkSchedule(WorkScheduleDTO record, IOrgStructure orgStructure)
        {
            _record = record;
            OrgStructure = orgStructure;
        }

        internal IOrgStructure OrgStructure { get; }

        public string Description => _record.Description;

        /// <summary>
        /// Время начала смены, час:мин:сек:мс
        /// </summary>
        public TimeSpan StartTime => _record.StartTime;

        /// <summary>
        /// Время окончания смены, час:мин:сек:мс
        /// </summary>
        public TimeSpan FinishTime => _record.FinishTime;

        /// <summary>
        /// Время начала перерыва
        /// </summary>
        public TimeSpan? BreakStartTime => _record.BreakStartTime;

        /// <summary>
        /// Время окончания перерыва
        /// </summary>
        public TimeSpan? BreakFinishTime => _record.BreakFinishTime;

        /// <summary>
        /// Минимальная длительность перерыва
        /// </summary>
        public TimeSpan? MinBreakDuration => _record.MinBreakDuration;

        /// <summary>
        /// Максимальная длительность перерыва
        /// </summary>
        public TimeSpan? MaxBreakDuration => _record.MaxBreakDuration;

        /// <summary>
        /// The hh\:mm TimeSpan format escapes the colon and shows only the hours component, so a
        /// span of a day or more loses its days.
        /// </summary>
        public string ToWorkIntervalString() => $"С {StartTime:hh\\:mm} по {FinishTime:hh\\:mm}";

        public string ToBreakIntervalString()
        {
            // Both break bounds are required; if either is null the result is an empty string
            // rather than a partial interval.
            return BreakStartTime == null || BreakFinishTime == null
                ? string.Empty
                : $"Перерыв c {BreakStartTime:hh\\:mm} по {BreakFinishTime:hh\\:mm}";
        }

        public override string ToString()
        {
            // Example: a 09:00–18:00 shift with a 13:00–14:00 break gives "С 09:00 по 18:00
            // (Перерыв c 13:00 по 14:00)"; without a break only the first part is returned.
            return ToBreakIntervalString().IsNullOrEmpty()
                ? ToWorkIntervalString()
                : $"{ToWorkIntervalString()} ({ToBreakIntervalString()})";
        }
    }
}
