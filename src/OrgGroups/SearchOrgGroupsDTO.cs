/*
 * Holds a group search term with Skip and Count paging values.
 */
namespace OrgStructure.OrgGroups
{
    public class SearchOrgGroupsDTO
    {
        public string Term { get; set; }
        public int Skip { get; set; }
        public int Count { get; set; }
    }
}
