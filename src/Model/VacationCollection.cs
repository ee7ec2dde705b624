/*
 * Wraps vacation records as read-only objects tied to the org structure. The person is looked up
 * through the structure's People indexer only on first access to Person and then cached. The
 * collection creates one Vacation per record, keyed by Id.
 */
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;

namespace OrgStructure.Model
{
    public class Vacation : IHaveId
    {
        private readonly VacationDTO _record;
        /// <summary>
        /// Deferred so building vacations does not require resolving people; a failing lookup
        /// surfaces on first Person access.
        /// </summary>
        private readonly Lazy<Person> _person;

        internal Vacation(VacationDTO record, IOrgStructure orgStructure)
        {
            _record = record;
            OrgStructure = orgStructure;
            _person = new Lazy<Person>(FindPerson);
        }

        internal IOrgStructure OrgStructure { get; }

        public Guid Id => _record.Id;

        public DateTime? From => _record.From;

        public DateTime? To => _record.To;

        public VacationState State => _record.State;

        public Person Person => _person.Value;

        private Person FindPerson()
        {
            return OrgStructure.People[_record.PersonId];
        }
    }

    public sealed class VacationCollection : BaseCollection<Vacation, VacationDTO>
    {
        internal VacationCollection(IReadOnlyList<VacationDTO> records, IOrgStructure orgStructure)
            : base(records, orgStructure, record => new Vacation(record, orgStructure), x => x.Id)
        {
        }
    }
}
