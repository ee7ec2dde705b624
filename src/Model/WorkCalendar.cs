using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;

namespace OrgStructure.Model
{
    public class WorkCalendar
    {
        /// <summary>
        /// Built from the record's special days on first access. Dates are the keys, so the time of
        /// day is ignored.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<DateOnly, SpecialDay>> _specialDayMap;
        private readonly WorkCalendarDTO _record;

        public IReadOnlyDictionary<DateOnly, SpecialDay> SpecialDayMap => _specialDayMap.Value;

        internal WorkCalendar(WorkCalendarDTO record)
        {
            _record = record;
            _specialDayMap = new Lazy<IReadOnlyDictionary<DateOnly, SpecialDay>>(CollectSpecialDays);
        }

        /// <summary>
        /// Возвращает следующий рабочий день (принимая во внимание дни переносов рабочих/выходных дней).
        /// </summary>
        /// <example>
        /// 1 января 2022 выпадает на субботу, тогда <see cref="GetNextWorkDay(DateTime, int)"/>
        /// вернёт понедельник 3 января.
        /// </example>
        /// <param name="date">Дата, с которой будет определяться следующий рабочий день</param>
        /// <param name="daysToAdd">Смещение для искомой с даты (рабочие дни)</param>
        public DateTime GetNextWorkDay(DateTime date, int daysToAdd = 1)
        {
            // Zero or negative offsets are rejected, so at least one day is always stepped.
            if (daysToAdd < 1)
                throw new ArgumentOutOfRangeException($"{nameof(daysToAdd)} должно быть > 1");

            var currentDate = date.Date;
            while (daysToAdd > 0)
            {
                currentDate = currentDate.AddDays(1); //начнём с завтра, т.к. аргумент `date` может совпасть с отрицательным типом дня.
                // ExtraRestDay, and any type without a case below, leaves daysToAdd unchanged, so
                // such days are skipped like weekends. Example: from a Friday with daysToAdd 2 and
                // no special days, Saturday and Sunday are skipped, Monday counts one, and Tuesday
                // is returned.
                switch (GetDayType(currentDate))
                {
                    case DayType.WorkDay:
                    case DayType.ExtraWorkDay:
                    case DayType.ShortTimeWorkDay:
                        --daysToAdd;
                        break;
                    case DayType.RestDay:
                        break;
                }
            }

            return currentDate;
        }

        public bool IsExtraRestDay(DateTime date) => GetDayType(date) == DayType.ExtraRestDay;
        public bool IsExtraWorkDay(DateTime date) => GetDayType(date) == DayType.ExtraWorkDay;
        public bool IsShortTimeWorkDay(DateTime date) => GetDayType(date) == DayType.ShortTimeWorkDay;

        public DayType GetDayType(DateTime date)
        {
            // Only the calendar date is used. The time and Kind of the argument do not affect the
            // lookup.
            var specialDateKey = new DateOnly(date.Year, date.Month, date.Day);
            if (_specialDayMap.Value.TryGetValue(specialDateKey, out var specialDay))
                return specialDay.DayType;

            //Если даты нет в справочнике, то вернуть обычный день
            return date.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday ? DayType.RestDay : DayType.WorkDay;
        }

        private IReadOnlyDictionary<DateOnly, SpecialDay> CollectSpecialDays()
        {
            return _record
                .SpecialDays
                .Select(FromSpecialDayDTO)
                .ToList()
                .ToDictionary(x => new DateOnly(x.Date.Year, x.Date.Month, x.Date.Day));

            SpecialDay FromSpecialDayDTO(SpecialDayDTO dto) => new()
            {
                Date = dto.Date,
                DayType = dto.DayType,
                HolidayName = dto.HolidayName,
                MovedFromDate = dto.MovedFromDate
            };
        }
    }
}
