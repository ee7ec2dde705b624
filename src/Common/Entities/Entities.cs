// SubordinationDTO imports this namespace; nothing from it is used yet.
namespace OrgStructure.Common.Entities;
