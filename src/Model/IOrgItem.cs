/*
 * Common contract for org items: a Guid id, an item kind and the structure that owns the item.
 */
namespace OrgStructure.Model;

public interface IOrgItem
{
    Guid Id { get; }

    OrgItemType OrgItemType { get; }

    IOrgStructure OrgStructure { get; }
}
