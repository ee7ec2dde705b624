/*
 * Certificate kinds; LaborProtection is the only member defined.
 */
namespace OrgStructure.Model;

public enum CertificateType
{
    LaborProtection
}
