/*
 * Returns increasing counter values as strings, "0" first, from one shared static.
 */
namespace INVITE.UnitTests
{
    public static class NameGenerator
    {
        private static int UniqueName;

        public static string GetNewName()
        {
            int newName = NameGenerator.UniqueName++;
            return newName.ToString();
        }
    }
}
