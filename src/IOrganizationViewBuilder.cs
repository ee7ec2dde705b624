namespace OrgStructure;

public interface IOrganizationViewBuilder
{
    string Key { get; }

    /// <summary>
    /// The result is typed as object, so callers cast it back.
    /// </summary>
    Task<object> Build(Model.IOrgStructure orgStructure);
}
