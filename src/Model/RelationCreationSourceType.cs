namespace OrgStructure.Model
{
    /// <summary>
    /// Источник создания связи: UI-редактор, импорт, сидер или миграция.
    /// </summary>
    public enum RelationCreationSourceType
    {
        /// <summary>
        /// Связь создана пользователем через UI-редактор.
        /// </summary>
        Editor = 2,
        
        /// <summary>
        /// Связь пришла из импорта.
        /// </summary>
        Import = 0,

        /// <summary>
        /// Связь создана программным сидом.
        /// </summary>
        Seeder = 1,

        /// <summary>
        /// Связь создана миграциями.
        /// </summary>
        Migration = 3
    }
}
