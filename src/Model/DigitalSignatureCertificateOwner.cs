/*
 * States whether a digital signature certificate belongs to an organization or a person.
 */
namespace OrgStructure.Model;

public enum DigitalSignatureCertificateOwner
{
    Organization,
    Person
}
