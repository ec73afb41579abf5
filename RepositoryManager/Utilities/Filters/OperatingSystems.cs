using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// All OSes; Windows or Linux keeps the components that run on an OS of that kind; a
    /// non-empty SelectedOSes (descriptions or OS codes) keeps those that run on one of them.
    /// </summary>
    public class OperatingSystems : SearchFilterBase
    {
        public bool All { get; set; } = true;
        public bool Windows { get; set; }
        public bool Linux { get; set; }
        public List<string> SelectedOSes { get; set; } = new List<string>();

        /// <summary>
        /// The kind chosen, or null for all kinds.
        /// </summary>
        public string Kind
        {
            get
            {
                if (All)
                {
                    return null;
                }
                return Windows ? "Windows" : (Linux ? "Linux" : null);
            }
        }

        public override bool Passes(IComponent component)
        {
            if (All)
            {
                return true;
            }
            return component.OperatingSystems.Any(os =>
                (Kind == null || os.Kind == Kind) &&
                (SelectedOSes.Count == 0 || SelectedOSes.Contains(os.Description) || SelectedOSes.Contains(os.OSCode)));
        }

        public override string ToString()
        {
            if (All || (Kind == null && SelectedOSes.Count == 0))
            {
                return "";
            }
            return "OS: " + string.Join(", ", new[] { Kind }.Concat(SelectedOSes).Where(s => s != null));
        }
    }
}
