/*
 * Org unit levels from Root down to Bottom; None marks no level and, unlike the others, has no
 * Display name.
 */
using System.ComponentModel.DataAnnotations;

namespace OrgStructure.Model;

public enum OrgUnitLevel
{
    [Display(Name = "Головной")]
    Root,

    [Display(Name = "Высший")]
    Top,

    [Display(Name = "Средний")]
    Middle,

    [Display(Name = "Внутренний")]
    Bottom,

    None
}
