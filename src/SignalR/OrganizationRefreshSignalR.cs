namespace OrgStructure.SignalR
{
    /// <summary>
    /// Константы хаба SignalR "структура организации изменилась".
    /// </summary>
    public static class OrganizationRefreshSignalR
    {
        /// <summary>
        /// Относительный URL-путь, по которому доступен хаб.
        /// Эта константа используется как конечный адрес для подключения SignalR клиента.
        /// </summary>
        public const string HubPath = "/signalr/org-structure-refresh";

        /// <summary>
        ///  Имя метода хаба, который сервер вызывает для всех подключенных клиентов (broadcast).
        ///  На клиенте подписка выполняется как `Client.On(OrganizationChangedMethod, ...)`.
        /// </summary>
        public const string OrganizationChangedMethod = "OrganizationChanged";
    }
}
