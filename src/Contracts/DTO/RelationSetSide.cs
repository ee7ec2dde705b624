namespace OrgStructure.Contracts.DTO
{
    /// <summary>
    /// Сторона связи, с которой выполняется изменение: <see cref="Principal"/> — ведущая сторона,
    /// <see cref="Dependent"/> — зависимая сторона.
    /// </summary>
    public enum RelationSetSide
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches neither side.
        /// </summary>
        Principal = 1,
        Dependent = 2,
    }
}
