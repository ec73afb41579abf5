/*
 * Converts between the repository XML file and the in-memory model. Load builds every component
 * first, with its OS, platform and device lists, and only then builds the bundles, which hold the
 * very same component objects, looked up by file name. That order is required: a ComponentRef can
 * only find a component that has already been read. Each component's path is turned into an
 * absolute address at load time. Save writes components before bundles, mirroring what Load
 * expects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Interfaces.Applications.Objects
{
    /// <summary>
    /// A loaded repository: its bundles, and all of its components, including those in no bundle.
    /// </summary>
    public interface IRepository
    {
        string Name { get; }
        /// <summary>
        /// The file or address the repository came from; it is saved back there.
        /// </summary>
        string Location { get; set; }
        List<IBundle> Bundles { get; }
        List<IComponent> Components { get; }
    }

    /// <summary>
    /// A repository and its XML file format: Component elements with their OperatingSystem,
    /// Platform and Device children, then Bundle elements naming their components by ComponentRef.
    /// </summary>
    public class Repository : IRepository
    {
        private const string DateFormat = "yyyy-MM-dd";

        public string Name { get; set; }
        public string Location { get; set; }
        public List<IBundle> Bundles { get; } = new List<IBundle>();
        public List<IComponent> Components { get; } = new List<IComponent>();

        #region Reading

        /// <summary>
        /// Reads a repository file; a ComponentRef naming no component is skipped.
        /// </summary>
        public static Repository Load(Stream stream, string location)
        {
            XElement root = XDocument.Load(stream).Root;
            Repository repository = new Repository();
            repository.Name = (string)root.Attribute("Name") ?? "";
            repository.Location = location;
            // Base address for resolving each component's Path attribute.
            Uri address = RepositoryManager.Utilities.Utility.ToUri(location);

            foreach (XElement element in root.Elements("Component"))
            {
                Component component = new Component();
                component.FileName = (string)element.Attribute("FileName");
                component.Name = (string)element.Attribute("Name") ?? "";
                component.Version = (string)element.Attribute("Version") ?? "";
                component.ReleaseType = (string)element.Attribute("ReleaseType") ?? "";
                component.Criticality = (string)element.Attribute("Criticality") ?? "";
                // The date must be in yyyy-MM-dd form under the invariant culture. A missing or
                // differently formatted ReleaseDate throws, and that aborts the whole load rather
                // than skipping one component.
                component.ReleaseDate = DateTime.ParseExact((string)element.Attribute("ReleaseDate"), DateFormat, CultureInfo.InvariantCulture);
                // With no Path attribute, the file name is used instead. A relative value is
                // resolved against the repository's address; for example, "pkgs/a.bin" becomes the
                // address of pkgs/a.bin beside the repository file. An absolute value is kept as
                // it is.
                component.Path = new Uri(address, (string)element.Attribute("Path") ?? component.FileName).AbsoluteUri;
                foreach (XElement os in element.Elements("OperatingSystem"))
                {
                    component.OperatingSystems.Add(new OperatingSystem { OSCode = (string)os.Attribute("OSCode"), Description = (string)os.Attribute("Description"), Kind = (string)os.Attribute("Kind") });
                }
                foreach (XElement platform in element.Elements("Platform"))
                {
                    component.Platforms.Add(new Platform { BrandName = (string)platform.Attribute("BrandName"), ModelName = (string)platform.Attribute("ModelName"), FormFactor = (string)platform.Attribute("FormFactor") });
                }
                foreach (XElement device in element.Elements("Device"))
                {
                    // Only PCIInfo defaults to "" here, so a device's ID and Name may stay null.
                    component.Devices.Add(new Device { ID = (string)device.Attribute("ID"), Name = (string)device.Attribute("Name"), PCIInfo = (string)device.Attribute("PCIInfo") ?? "" });
                }
                repository.Components.Add(component);
            }

            foreach (XElement element in root.Elements("Bundle"))
            {
                Bundle bundle = new Bundle();
                bundle.ID = (string)element.Attribute("ID");
                bundle.Name = (string)element.Attribute("Name") ?? "";
                bundle.Version = (string)element.Attribute("Version") ?? "";
                bundle.OSType = (string)element.Attribute("OSType") ?? "";
                foreach (XElement reference in element.Elements("ComponentRef"))
                {
                    // Every reference scans the whole component list. If two components share a
                    // file name, the first one read wins. Because the bundle receives the shared
                    // object, an edit to a component shows in every bundle that holds it.
                    IComponent component = repository.Components.FirstOrDefault(c => c.FileName == (string)reference.Attribute("FileName"));
                    if (component != null)
                    {
                        bundle.Components.Add(component);
                    }
                }
                repository.Bundles.Add(bundle);
            }
            return repository;
        }

        #endregion

        #region Writing

        /// <summary>
        /// Writes the repository in the format Load reads.
        /// </summary>
        public static void Save(IRepository repository, string path)
        {
            // Null text fields are written as "" so they load back as empty strings. XAttribute
            // throws on a null value, though, so FileName here and bundle ID below must be set.
            XElement root = new XElement("Repository", new XAttribute("Name", repository.Name ?? ""));
            foreach (IComponent component in repository.Components)
            {
                root.Add(new XElement("Component",
                    new XAttribute("FileName", component.FileName),
                    new XAttribute("Name", component.Name ?? ""),
                    new XAttribute("Version", component.Version ?? ""),
                    new XAttribute("ReleaseType", component.ReleaseType ?? ""),
                    new XAttribute("Criticality", component.Criticality ?? ""),
                    new XAttribute("ReleaseDate", component.ReleaseDate.ToString(DateFormat, CultureInfo.InvariantCulture)),
                    new XAttribute("Path", component.Path ?? component.FileName),
                    component.OperatingSystems.Select(os => new XElement("OperatingSystem", new XAttribute("OSCode", os.OSCode ?? ""), new XAttribute("Description", os.Description ?? ""), new XAttribute("Kind", os.Kind ?? ""))),
                    component.Platforms.Select(p => new XElement("Platform", new XAttribute("BrandName", p.BrandName ?? ""), new XAttribute("ModelName", p.ModelName ?? ""), new XAttribute("FormFactor", p.FormFactor ?? ""))),
                    component.Devices.Select(d => new XElement("Device", new XAttribute("ID", d.ID ?? ""), new XAttribute("Name", d.Name ?? ""), new XAttribute("PCIInfo", d.PCIInfo ?? "")))));
            }
            foreach (IBundle bundle in repository.Bundles)
            {
                root.Add(new XElement("Bundle",
                    new XAttribute("ID", bundle.ID),
                    new XAttribute("Name", bundle.Name ?? ""),
                    new XAttribute("Version", bundle.Version ?? ""),
                    new XAttribute("OSType", bundle.OSType ?? ""),
                    bundle.Components.Select(c => new XElement("ComponentRef", new XAttribute("FileName", c.FileName)))));
            }
            // Replaces any existing file at the path.
            new XDocument(root).Save(path);
        }

        #endregion
    }
}
