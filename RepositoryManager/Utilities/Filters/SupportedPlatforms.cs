using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// All platforms, or with Selected the components that support one of SelectedPlatforms,
    /// each written "Brand Model".
    /// </summary>
    public class SupportedPlatforms : SearchFilterBase
    {
        public bool All { get; set; } = true;
        public bool Selected { get; set; }
        public List<string> SelectedPlatforms { get; set; } = new List<string>();

        public override bool Passes(IComponent component)
        {
            return ToString() == "" || component.Platforms.Any(p => SelectedPlatforms.Contains(p.BrandName + " " + p.ModelName));
        }

        public override string ToString()
        {
            return Selected && SelectedPlatforms.Count > 0 ? "Platforms: " + string.Join(", ", SelectedPlatforms) : "";
        }
    }
}
