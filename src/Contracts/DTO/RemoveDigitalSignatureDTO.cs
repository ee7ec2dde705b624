using System;

namespace OrgStructure.Contracts.DTO
{
    /// <summary>
    /// DTO для удаления электронной подписи
    /// </summary>
    public class RemoveDigitalSignatureDTO
    {
        /// <summary>
        /// Id сертификата
        /// </summary>
        public Guid DigitalSignatureId { get; set; }
    }
}
