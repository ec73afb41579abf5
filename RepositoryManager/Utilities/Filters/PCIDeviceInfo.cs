using System;
using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities.Filters
{
    /// <summary>
    /// All, or with Contains the components one of whose devices' PCI info contains
    /// PCIDeviceInfoString, ignoring case.
    /// </summary>
    public class PCIDeviceInfo : SearchFilterBase
    {
        public bool All { get; set; } = true;
        public bool Contains { get; set; }
        public string PCIDeviceInfoString { get; set; } = "";

        public override bool Passes(IComponent component)
        {
            return ToString() == "" || component.Devices.Any(d => (d.PCIInfo ?? "").IndexOf(PCIDeviceInfoString.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        }

        public override string ToString()
        {
            return Contains && !string.IsNullOrWhiteSpace(PCIDeviceInfoString) ? "PCI info contains: " + PCIDeviceInfoString.Trim() : "";
        }
    }
}
