/*
 * Base for the model collections. It keeps the raw records and, on the first lookup or
 * enumeration, builds a map from record id to a lazily created model, skipping records that
 * IsValidRecord rejects. Subclasses supply the model factory and the id selector. Each model is
 * created only when its entry is first read and is then reused.
 */
namespace OrgStructure.Model
{
    public abstract class BaseCollection<TModel, TRecord> : IEnumerable<TModel>
        where TModel : class
    {
        protected readonly IReadOnlyList<TRecord> Records;
        private readonly Func<TRecord, TModel> _createModel;
        private readonly Func<TRecord, Guid> _getRecordId;
        private readonly Lazy<IReadOnlyDictionary<Guid, Lazy<TModel>>> _modelsByIdMap;

        internal IOrgStructure OrgStructure { get; }

        /// <summary>
        /// Counts every source record, including any that IsValidRecord rejects, so it can exceed
        /// the number of models enumerated.
        /// </summary>
        public int Count => Records.Count;

        public TModel? GetOrDefault(Guid? id)
        {
            if (id == null)
            {
                return null;
            }

            return _modelsByIdMap.Value.GetValueOrDefault(id.Value)?.Value;
        }

        public TModel Get(Guid id)
        {
            var model = GetOrDefault(id);

            if (model == null)
            {
                // Reached both for ids that were never loaded and for records filtered out as
                // invalid.
                throw new KeyNotFoundException();
            }

            return model;
        }

        public bool Contains(Guid? id)
        {
            return id.HasValue && _modelsByIdMap.Value.ContainsKey(id.Value);
        }

        /// <summary>
        /// Unlike GetOrDefault, an unknown id here makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public TModel this[Guid id] => _modelsByIdMap.Value[id].Value;

        public IEnumerator<TModel> GetEnumerator()
        {
            foreach (var model in _modelsByIdMap.Value.Values)
            {
                yield return model.Value;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        internal BaseCollection(
            IReadOnlyList<TRecord> records, 
            IOrgStructure orgStructure,
            Func<TRecord, TModel> createModel,
            Func<TRecord, Guid> getRecordId)
        {
            OrgStructure = orgStructure;
            _createModel = createModel;
            _getRecordId = getRecordId;
            Records = records;
            _modelsByIdMap = new(BuildModelsMap);
        }

        private IReadOnlyDictionary<Guid, Lazy<TModel>> BuildModelsMap()
        {
            var dict = new Dictionary<Guid, Lazy<TModel>>();

            foreach (var record in Records)
            {
                if (IsValidRecord(record) == false)
                {
                    continue;
                }

                // A duplicate id replaces the earlier entry, so the last valid record with that id
                // wins.
                dict[_getRecordId(record)] = new(() => _createModel(record));
            }

            return dict;
        }

        protected virtual bool IsValidRecord(TRecord record)
        {
            return true;
        }
    }
}
