/*
 * Flags enum: Structural (1) and Functional (2) combine, and All equals 3.
 */
namespace OrgStructure.Model;

[Flags]
public enum SubordinationType
{
    Structural = 1,

    Functional = 2,

    All = Structural + Functional
}
