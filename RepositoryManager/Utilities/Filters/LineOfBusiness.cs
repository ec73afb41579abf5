/*
 * Supplies three brand boxes to CheckedValuesFilter, which keeps a component when any supported
 * platform's brand matches a checked name, ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// Restricts by the brand name of the platforms a component supports.
    /// </summary>
    public class LineOfBusiness : CheckedValuesFilter
    {
        public bool Optiplex { get; set; }
        public bool Latitude { get; set; }
        public bool Precision { get; set; }

        protected override string Caption
        {
            get { return "Line of Business"; }
        }

        protected override IEnumerable<string> CheckedValues()
        {
            return Checked(Optiplex ? "Optiplex" : null, Latitude ? "Latitude" : null, Precision ? "Precision" : null);
        }

        protected override IEnumerable<string> ValuesOf(IComponent component)
        {
            // Any one platform suffices: with Latitude checked, a component supporting both an
            // Optiplex and a Latitude platform passes.
            return component.Platforms.Select(p => p.BrandName);
        }
    }
}
