/*
 * Holds the org structure's substitutions and answers queries about those that are currently
 * actual. On first use it builds a map from appointment id to the ids of its actual substitutions.
 * Every query reads that map and resolves ids to Substitution objects via Get. Create and Remove
 * only send commands through the executor factory; they do not touch the records or the cached
 * map.
 */
using OrgStructure.Common.Extensions;
using OrgStructure.Contracts.Commands.Substitutions;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;

namespace OrgStructure.Model
{
    public sealed class SubstitutionCollection : BaseCollection<Substitution, SubstitutionDTO>
    {
        /// <summary>
        /// Appointment id → set of actual substitution ids. It is computed once, lazily, and not
        /// rebuilt afterwards.
        /// </summary>
        private readonly Lazy<Dictionary<Guid, IReadOnlySet<Guid>>> _appointmentActualSubstitutionsMap;

        internal SubstitutionCollection(IReadOnlyList<SubstitutionDTO> records, IOrgStructure orgStructure)
            : base(records, orgStructure, x => new Substitution(x, orgStructure), x => x.Id)
        {
            _appointmentActualSubstitutionsMap = new(BuildAppointmentActualSubstitutionsMap);
        }

        private Dictionary<Guid, IReadOnlySet<Guid>> BuildAppointmentActualSubstitutionsMap()
        {
            // Only records whose (From, To) pair passes IsActual are kept. Example: actual s1 and
            // s2 on appointment A and s3 on B give {A: {s1, s2}, B: {s3}}; non-actual records have
            // no entry at all.
            return Records
                .Where(x => (x.From, x.To).IsActual())
                .GroupBy(x => x.AppointmentId)
                .ToDictionary(g => g.Key, g => (IReadOnlySet<Guid>)g.Select(x => x.Id).ToHashSet());
        }

        ///<summary>Все актуальные замещения</summary>
        public IEnumerable<Substitution> GetActualOnly()
        {
            // Flattens every set in the map, so each actual substitution is returned once.
            return _appointmentActualSubstitutionsMap.Value.Values.SelectMany(x => x.Select(Get));
        }

        /// <summary>
        /// Получение всех актуальных замещений для SearchBackend.Web.Modules.OrgStructure.OrgStructure.StaffPosition
        /// </summary>
        /// <param name="staffPositionId">Идентификатор SearchBackend.Web.Modules.OrgStructure.OrgStructure.StaffPosition</param>
        /// <returns>Список замещений</returns>
        public IReadOnlyCollection<Substitution> GetActualForStaffPosition(Guid staffPositionId)
        {
            var staffPosition = OrgStructure.StaffPositions.GetOrDefault(staffPositionId);
            // An unknown staff position or one with no appointment yields an empty array rather
            // than null.
            if (staffPosition?.Appointment == null)
                return Array.Empty<Substitution>();

            var substitutionIds = _appointmentActualSubstitutionsMap.Value.GetValueOrDefault(staffPosition.Appointment.Id);
            // An appointment with no actual substitutions has no key in the map, which also ends
            // in an empty array.
            return substitutionIds?.Select(Get).ToArray() ?? Array.Empty<Substitution>();
        }

        ///<summary>Все актуальные замещения назначения</summary>
        public IReadOnlyCollection<Substitution> GetActualForAppointment(Guid appointmentId)
        {
            var substitutionIds = _appointmentActualSubstitutionsMap.Value.GetValueOrDefault(appointmentId);
            return substitutionIds?.Select(Get).ToArray() ?? Array.Empty<Substitution>();
        }

        ///<summary>Создание замещений</summary>
        public async Task Create(IEnumerable<NewSubstitutionDTO> substitutions, CancellationToken ct = default)
        {
            var createSubsCommand = new CreateSubstitutionsCommandApiDto(substitutions);
            await OrgStructure.GetExecutorFactory().ExecuteCommand(createSubsCommand, ct);
        }

        ///<summary>Удаление замещения</summary>
        public async Task Remove(RemoveSubstitutionDTO substitution, CancellationToken ct = default) => await Remove([substitution], ct);
        ///<summary>Удаление замещений</summary>
        public async Task Remove(IEnumerable<RemoveSubstitutionDTO> substitutions, CancellationToken ct = default)
        {
            var removeSubsCommand = new RemoveSubstitutionsCommandApiDto(substitutions.ToList());
            await OrgStructure.GetExecutorFactory().ExecuteCommand(removeSubsCommand, ct);
        }
    }
}
