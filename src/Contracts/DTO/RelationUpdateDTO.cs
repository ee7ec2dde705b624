using System;

namespace OrgStructure.Contracts.DTO
{
    /// <summary>
    /// DTO для обновления существующей связи (патч-семантика). Меняются только те поля,
    /// у которых соответствующие флаги <see cref="SetFrom"/>/<see cref="SetTo"/>/<see cref="SetProperties"/>
    /// выставлены в true. <see cref="Id"/> указывает на редактируемую связь.
    /// </summary>
    public record RelationUpdateDTO
    {
        /// <summary>
        /// Идентификатор редактируемой связи.
        /// </summary>
        public Guid Id { get; init; }

        /// <summary>
        /// Устанавливать ли значение <see cref="From"/>, даже если оно null (открытый конец по началу).
        /// </summary>
        public bool SetFrom { get; init; }

        /// <summary>
        /// Новое начало действия. Имеет смысл только если <see cref="SetFrom"/> = true.
        /// </summary>
        public DateTime? From { get; init; }

        /// <summary>
        /// Устанавливать ли значение <see cref="To"/>, даже если оно null (открытый конец по окончанию).
        /// </summary>
        public bool SetTo { get; init; }

        /// <summary>
        /// Новое окончание действия. Имеет смысл только если <see cref="SetTo"/> = true.
        /// </summary>
        public DateTime? To { get; init; }

        /// <summary>
        /// Обновлять ли <see cref="Properties"/> (свойства связи).
        /// </summary>
        public bool SetProperties { get; init; }

        /// <summary>
        /// Новое значение свойств связи. Имеет смысл только если <see cref="SetProperties"/> = true.
        /// </summary>
        public string Properties { get; init; }

        /// <summary>
        /// Применяет патч к существующему состоянию связи и возвращает результирующий вариант.
        /// <see cref="DateTime"/> приводится к дате (<c>Date</c>): время обнуляется, таймзона не трогается.
        /// </summary>
        public RelationDTO ApplyTo(RelationDTO relation)
        {
            // A patch built for one relation must never be applied to another; mismatched ids
            // throw instead of silently overwriting a different record.
            if (relation.Id != Id)
            {
                throw new ArgumentException("Идентификатор обновляемой связи не совпадает");
            }

            // Each Set flag decides whether its value is taken, so a null From or To with the flag
            // set clears that bound, while an unset flag keeps the old value. Dates lose their
            // time part: 2024-03-05 17:30 becomes 2024-03-05 00:00 with the same Kind.
            // The input relation is left unchanged; callers must use the returned copy.
            return relation with
            {
                From = SetFrom ? From?.Date : relation.From,
                To = SetTo ? To?.Date : relation.To,
                Properties = SetProperties ? Properties : relation.Properties,
            };
        }
    }
}
