namespace OrgStructure.Contracts.DTO;

/// <summary>
/// A person's favourite: either another person or an org unit.
/// </summary>
public record FavoriteItemDTO
{
    public Guid Id { get; init; }
    public Guid PersonId { get; init; }
    public Guid? FavoritePersonId { get; init; }
    public Guid? FavoriteOrgUnitId { get; init; }
}
