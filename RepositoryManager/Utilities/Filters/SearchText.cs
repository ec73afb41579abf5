/*
 * Keeps components whose name, file name or version contains the trimmed search text. ToString
 * doubles as the on/off check, so blank or whitespace-only text lets everything pass.
 */
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// The name, file name or version contains the text, ignoring case.
    /// </summary>
    public class SearchText : SearchFilterBase
    {
        public string SearchString { get; set; } = "";

        public override bool Passes(IComponent component)
        {
            return ToString() == "" || Contains(component.Name) || Contains(component.FileName) || Contains(component.Version);
        }

        private bool Contains(string value)
        {
            // A null field never matches, and case is ignored, so "bios" finds "BIOS-A12".
            return value != null && value.IndexOf(SearchString.Trim(), System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(SearchString) ? "" : "Text: " + SearchString.Trim();
        }
    }
}
