using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.SignalR
{
    /// <summary>
    /// Подписчик хаба "структура организации изменилась" (<see cref="OrganizationRefreshSignalR"/>):
    /// слушает входящие сообщения хаба. Запуск — <see cref="StartAsync"/>, остановка — <see cref="StopAsync"/>.
    /// </summary>
    public interface IOrganizationRefreshSignalSubscriber
    {
        /// <summary>
        /// Подключается к хабу и подписывается на входящие сообщения.
        /// </summary>
        Task StartAsync(CancellationToken ct);

        /// <summary>
        /// Отключается от хаба и освобождает соединение.
        /// </summary>
        Task StopAsync(CancellationToken ct);
    }
}
