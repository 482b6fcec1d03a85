/*
 * Yields unique names by turning an increasing static counter into text.
 */
namespace ION.Collections.UnitTests
{
    public static class NameGenerator
    {
        static int UniqueName;

        public static string GetNewName()
        {
            return (UniqueName++).ToString();
        }
    }
}
