/*
 * Record describing a work schedule by description, start and finish TimeSpans and an optional
 * break window with min/max durations; record equality compares all fields.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public record WorkScheduleDTO
    {
        public required string Description { get; init; }

        public TimeSpan StartTime { get; init; }

        public TimeSpan FinishTime { get; init; }

        public TimeSpan? BreakStartTime { get; init; }

        public TimeSpan? BreakFinishTime { get; init; }

        public TimeSpan? MinBreakDuration { get; init; }

        public TimeSpan? MaxBreakDuration { get; init; }
    }
}
