/*
 * Tells whether today's local date falls inside an inclusive From–To range.
 */
namespace OrgStructure.Extensions
{
    internal static class DateTimeExtensions
    {
        public static bool IsActual(this (DateTime From, DateTime To) self)
        {
            var today = DateTime.Today;

            return self.From <= today && self.To >= today;
        }
    }
}
