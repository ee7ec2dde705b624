/*
 * Typed readers for two named entries in a person's property collection. Each falls back to a
 * default when the value is absent or has the wrong type.
 */
namespace OrgStructure
{
    using System;
    using Model;

    public static class NorvivoExtensions
    {
        public static Guid? GetZupId(this PersonPropertiesCollection self)
        {
            object value = self["ZupId"];
            if (value == null)
            {
                return null;
            }

            // Only a string that parses as a Guid yields an id. A Guid stored as a Guid object, or
            // an unparsable string, gives null.
            if (value is string textValue &&
                Guid.TryParse(textValue, out Guid id))
            {
                return id;
            }

            return null;
        }

        public static bool GetStaffEDM(this PersonPropertiesCollection self)
        {
            if (self["StaffEDM"] == null)
            {
                return false;
            }

            // Only a stored bool counts. A string such as "true" falls through and returns false.
            if (self["StaffEDM"] is bool staffEdmAsBool)
                return staffEdmAsBool;

            return false;
        }
    }
}
