namespace OrgStructure;

public interface IOrganizationViewBuilder
{
    string Key { get; }

    /// <summary>
    /// When true, the view is built before the structure is published; otherwise on first read.
    /// </summary>
    bool IsRequiredForPublication { get; }

    /// <summary>
    /// The result is typed as object, so callers cast it back.
    /// </summary>
    Task<object> Build(Model.IOrgStructure orgStructure, CancellationToken ct = default);
}
