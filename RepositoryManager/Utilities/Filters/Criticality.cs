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
            return Checked(new KeyValuePair<string, bool>("Urgent", Urgent), new KeyValuePair<string, bool>("Recommended", Recommended),
                new KeyValuePair<string, bool>("Optional", Optional));
        }

        protected override IEnumerable<string> ValuesOf(IComponent component)
        {
            return new[] { component.Criticality };
        }
    }
}
