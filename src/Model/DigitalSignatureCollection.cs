/*
 * Indexes digital signature records by Id, with no validity filter. Add and remove requests are
 * sent as commands through an executor; those commands leave the records held here unchanged.
 */
using OrgStructure.Contracts;
using OrgStructure.Contracts.Commands.DigitalSignatures;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class DigitalSignatureCollection : BaseCollection<DigitalSignature, DigitalSignatureDTO>
{
    public async Task Create(NewDigitalSignatureDTO signature, CancellationToken ct = default)
    {
        // The executor factory is invoked again for every command rather than being kept in a
        // field.
        var executor = OrgStructure.GetExecutorFactory();
        await executor.ExecuteCommand(new AddDigitalSignatureCommandApiDto(signature), ct);
    }
    
    public async Task Remove(RemoveDigitalSignatureDTO signature, CancellationToken ct = default)
    {
        var executor = OrgStructure.GetExecutorFactory();
        await executor.ExecuteCommand(new RemoveDigitalSignatureCommandApiDto(signature), ct);
    }
    
    internal DigitalSignatureCollection(IReadOnlyList<DigitalSignatureDTO> records, IOrgStructure orgStructure)
        : base(records, orgStructure, c => new DigitalSignature(c, orgStructure), x => x.Id)
    {
    }
}
