using System.Collections.Generic;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// A non-empty SelectedDevices (device IDs) keeps the components that support one of them.
    /// The category flags only choose the list of devices that the panel shows.
    /// </summary>
    public class SupportedDevices : SearchFilterBase
    {
        public bool AllDevices { get; set; } = true;
        public bool NIC { get; set; }
        public bool PERC { get; set; }
        public bool HardDisk { get; set; }
        public bool Video { get; set; }
        public bool Audio { get; set; }
        public bool Chipset { get; set; }
        public List<string> SelectedDevices { get; set; } = new List<string>();

        public override bool Passes(IComponent component)
        {
            return SelectedDevices.Count == 0 || component.Devices.Any(d => SelectedDevices.Contains(d.ID));
        }

        public override string ToString()
        {
            return SelectedDevices.Count == 0 ? "" : "Devices: " + string.Join(", ", SelectedDevices);
        }
    }
}
