/*
 * Offers five release-type boxes to CheckedValuesFilter, which keeps components whose ReleaseType
 * equals a checked name, ignoring case; with none checked every component passes and the summary
 * is empty.
 */
using System.Collections.Generic;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    public class ReleaseType : CheckedValuesFilter
    {
        public bool Driver { get; set; }
        public bool BIOS { get; set; }
        public bool Firmware { get; set; }
        public bool Applications { get; set; }
        public bool Utilities { get; set; }

        protected override string Caption
        {
            get { return "Release Type"; }
        }

        protected override IEnumerable<string> CheckedValues()
        {
            // The order of the arguments sets the order in the summary: with BIOS and Driver
            // checked it reads "Release Type: Driver, BIOS".
            return Checked(Driver ? "Driver" : null, BIOS ? "BIOS" : null, Firmware ? "Firmware" : null, Applications ? "Applications" : null, Utilities ? "Utilities" : null);
        }

        protected override IEnumerable<string> ValuesOf(IComponent component)
        {
            return new[] { component.ReleaseType };
        }
    }
}
