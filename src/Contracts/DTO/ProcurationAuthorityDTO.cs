/*
 * Carries a procuration authority as a code with its description.
 */
namespace OrgStructure.Contracts.DTO
{
    public class ProcurationAuthorityDTO
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
