using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using DiscUtils.Iso9660;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The work behind the bundles view and the bundle actions.
    /// </summary>
    public static class BundleOperations
    {
        public const string InstallScriptName = "install.sh";

        /// <summary>
        /// One row per bundle that passes the filters: Selected, BundleId, Name, Version, OSType.
        /// </summary>
        public static DataSet GetBundlesData(SearchFilters filters, IRepository repository, ref List<IBundle> bundles, ref string strError)
        {
            bundles = repository.Bundles.Where(filters.Passes).ToList();
            DataSet dataSet = new DataSet();
            DataTable table = dataSet.Tables.Add("Bundles");
            table.Columns.Add("Selected", typeof(bool));
            table.Columns.Add("BundleId", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Version", typeof(string));
            table.Columns.Add("OSType", typeof(string));
            foreach (IBundle bundle in bundles)
            {
                table.Rows.Add(false, bundle.ID, bundle.Name, bundle.Version, bundle.OSType);
            }
            return dataSet;
        }

        /// <summary>
        /// Adds the bundles of another repository, with their components; a component whose file
        /// name the repository already holds is shared, not added twice, and a bundle whose ID it
        /// holds is left out.
        /// </summary>
        public static void AddBundles(IRepository repository, IRepository source)
        {
            ComponentOperations.AddComponents(repository, source.Components);
            foreach (IBundle bundle in source.Bundles.Where(b => !repository.Bundles.Any(r => r.ID == b.ID)).ToList())
            {
                Bundle added = new Bundle { ID = bundle.ID, Name = bundle.Name, Version = bundle.Version, OSType = bundle.OSType };
                added.Components.AddRange(bundle.Components.Select(c => repository.Components.First(r => r.FileName == c.FileName)));
                repository.Bundles.Add(added);
            }
            ChangedRepositories.MarkChanged(repository);
        }

        /// <summary>
        /// Removes bundles; their components stay in the repository.
        /// </summary>
        public static void RemoveBundles(IRepository repository, List<IBundle> bundles)
        {
            repository.Bundles.RemoveAll(bundles.Contains);
            ChangedRepositories.MarkChanged(repository);
        }

        /// <summary>
        /// Adds a copy of the bundle, under a new ID, with the given name and version.
        /// </summary>
        public static IBundle CloneBundle(IRepository repository, IBundle bundle, string name, string version)
        {
            Bundle clone = new Bundle { ID = Guid.NewGuid().ToString(), Name = name, Version = version, OSType = bundle.OSType };
            clone.Components.AddRange(bundle.Components);
            repository.Bundles.Add(clone);
            ChangedRepositories.MarkChanged(repository);
            return clone;
        }

        /// <summary>
        /// For each bundle, the components it holds that the others lack. A single bundle is
        /// compared with the bundles of the same name in the other repositories.
        /// </summary>
        public static string CompareBundles(List<IBundle> bundles, IRepository repository, IEnumerable<IRepository> others)
        {
            List<IBundle> compared = new List<IBundle>(bundles);
            if (compared.Count == 1)
            {
                compared.AddRange(others.Where(r => r != repository).SelectMany(r => r.Bundles).Where(b => b.Name == bundles[0].Name));
            }
            if (compared.Count < 2)
            {
                return "There is no other bundle to compare with.";
            }
            StringBuilder text = new StringBuilder();
            foreach (IBundle bundle in compared)
            {
                List<string> lacking = ComponentOperations.Describe(bundle.Components)
                    .Except(compared.Where(b => b != bundle).SelectMany(b => ComponentOperations.Describe(b.Components))).ToList();
                text.AppendLine(string.Format("Only in {0} {1} ({2}): {3}", bundle.Name, bundle.Version, bundle.ID, lacking.Count == 0 ? "nothing" : string.Join(", ", lacking)));
            }
            return text.ToString();
        }

        /// <summary>
        /// Writes an ISO holding the bundle's component files and its install script. The default
        /// script runs each component file in turn; the custom script replaces it or follows it.
        /// </summary>
        public static void ExportIso(IRepository repository, IBundle bundle, ExportData exportData, string isoPath)
        {
            CDBuilder builder = new CDBuilder { UseJoliet = true, VolumeIdentifier = "BUNDLE" };
            StringBuilder script = new StringBuilder("#!/bin/sh\n");
            foreach (IComponent component in bundle.Components)
            {
                builder.AddFile(component.FileName, ComponentOperations.ReadComponentFile(repository, component));
                script.AppendFormat("./{0}\n", component.FileName);
            }
            string text = script.ToString();
            if (exportData != null && !string.IsNullOrEmpty(exportData.CustomBundleScript))
            {
                string custom = File.ReadAllText(exportData.CustomBundleScript);
                if (exportData.ReplaceScript)
                {
                    text = custom;
                }
                else if (exportData.AppendScript)
                {
                    text = text + custom;
                }
            }
            builder.AddFile(InstallScriptName, Encoding.UTF8.GetBytes(text));
            builder.Build(isoPath);
        }
    }
}
