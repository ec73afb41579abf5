/*
 * Supplies the Rack, Blade and Tower boxes to CheckedValuesFilter, which keeps a component when
 * any of its platforms has a checked form factor.
 */
using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// Restricts by the form factor of the platforms a component supports.
    /// </summary>
    public class FormFactor : CheckedValuesFilter
    {
        public bool Rack { get; set; }
        public bool Blade { get; set; }
        public bool Tower { get; set; }

        protected override string Caption
        {
            get { return "Form Factor"; }
        }

        protected override IEnumerable<string> CheckedValues()
        {
            return Checked(Rack ? "Rack" : null, Blade ? "Blade" : null, Tower ? "Tower" : null);
        }

        protected override IEnumerable<string> ValuesOf(IComponent component)
        {
            // One value per platform, so a component with no platforms fails whenever any box is
            // checked.
            return component.Platforms.Select(p => p.FormFactor);
        }
    }
}
