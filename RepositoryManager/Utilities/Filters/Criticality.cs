/*
 * Restricts components by their single Criticality value to the checked levels, with the matching,
 * case-insensitive and unrestricted when nothing is checked, done by CheckedValuesFilter.
 */
using System.Collections.Generic;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    public class Criticality : CheckedValuesFilter
    {
        public bool Urgent { get; set; }
        public bool Recommended { get; set; }
        public bool Optional { get; set; }

        protected override string Caption
        {
            get { return "Criticality"; }
        }

        protected override IEnumerable<string> CheckedValues()
        {
            return Checked(Urgent ? "Urgent" : null, Recommended ? "Recommended" : null, Optional ? "Optional" : null);
        }

        protected override IEnumerable<string> ValuesOf(IComponent component)
        {
            // A null criticality is compared as empty, so it never matches a checked box.
            return new[] { component.Criticality };
        }
    }
}
