/*
 * Keyed collection of procurations by Id that adds lookup by procuration number, using a map built
 * lazily on first use. Create only sends a create command through the executor.
 */
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class ProcurationCollection : BaseCollection<Procuration, ProcurationDTO>
{
    private readonly Lazy<IReadOnlyDictionary<string, Lazy<Procuration>>> _procurationsByNumber;


    internal ProcurationCollection(IReadOnlyList<ProcurationDTO> records, IOrgStructure orgStructure)
        : base(records, orgStructure, x => new Procuration(x, orgStructure), x => x.Id)
    {
        _procurationsByNumber = new(BuildProcurationsByNumberMap);
    }


    /// <summary>
    /// The map holds only the loaded records, and keys are compared case-sensitively; a missing
    /// number gives null here, and GetByNumber turns that into KeyNotFoundException.
    /// </summary>
    public Procuration? GetByNumberOrDefault(string number) => _procurationsByNumber.Value.GetValueOrDefault(number)?.Value;
    public Procuration GetByNumber(string number) => GetByNumberOrDefault(number) ?? throw new KeyNotFoundException();
    public bool ContainsNumber(string number) => _procurationsByNumber.Value.ContainsKey(number);


    public async Task Create(NewProcurationDTO procuration, CancellationToken ct = default)
    {
        IOrgStructureExecutor executor = OrgStructure.GetExecutorFactory();
        var createProcurationCommand = new CreateProcurationCommandApiDto(procuration);
        await executor.ExecuteCommand(createProcurationCommand, ct);
    }


    private IReadOnlyDictionary<string, Lazy<Procuration>> BuildProcurationsByNumberMap()
    {
        var dict = new Dictionary<string, Lazy<Procuration>>();

        foreach (var record in Records)
        {
            // A repeated number overwrites the earlier entry, so the last record wins; each entry
            // defers to Get by Id until it is first read.
            dict[record.Number] = new(() => Get(record.Id));
        }

        return dict;
    }
}
