/*
 * Reads a named property from the DirectoryEntry behind a directory principal as text, giving an
 * empty string when the entry does not contain that property.
 */
using System.DirectoryServices.AccountManagement;

namespace System.DirectoryServices.AccountManagement
{
    public static class Extensions
    {
        public static string GetProperty(this Principal principal, string property)
        {
            var directoryEntry = principal.GetUnderlyingObject() as DirectoryEntry;
            if (directoryEntry.Properties.Contains(property))
                return directoryEntry.Properties[property].Value.ToString();
            else
                return string.Empty;
        }
    }
}
