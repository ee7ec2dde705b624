/*
 * Read-only view of a facsimile record: its value type, a text value and a byte value, and its
 * width, height and baseline, each read straight from the record on every access.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model
{
    public sealed class Facsimile
    {
        private readonly FacsimileDTO _record;

        internal Facsimile(FacsimileDTO record, IOrgStructure orgStructure)
        {
            _record = record;
            OrgStructure = orgStructure;
        }

        internal IOrgStructure OrgStructure { get; }

        public FacsimileValueType ValueType => _record.ValueType;

        public string? ValueText => _record.ValueText;

        public byte[]? Value => _record.Value;

        public double Width => _record.Width;

        public double Height => _record.Height;

        public double Baseline => _record.Baseline;
    }
}
