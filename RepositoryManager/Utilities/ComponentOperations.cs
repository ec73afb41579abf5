using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The work behind the components views and the component actions.
    /// </summary>
    public static class ComponentOperations
    {
        /// <summary>
        /// Where downloaded component files go, in the program's data folder.
        /// </summary>
        public static string DownloadFolder
        {
            get { return Path.Combine(Utility.DataFolder, "Downloads"); }
        }

        /// <summary>
        /// The components of the bundles that pass the filters.
        /// </summary>
        public static DataSet GetComponentsData(SearchFilters filters, List<IBundle> bundles, ref List<IComponent> components, ref string strError)
        {
            return GetComponentsData(filters, bundles.SelectMany(b => b.Components).Distinct(), ref components);
        }

        /// <summary>
        /// All of the repository's components that pass the filters.
        /// </summary>
        public static DataSet GetComponentsData(SearchFilters filters, IRepository repository, ref List<IComponent> components, ref string strError)
        {
            return GetComponentsData(filters, repository, ref components, false, ref strError);
        }

        /// <summary>
        /// The repository's components that pass the filters, only those in no bundle when
        /// bUnAssignedOnly is true.
        /// </summary>
        public static DataSet GetComponentsData(SearchFilters filters, IRepository repository, ref List<IComponent> components, bool bUnAssignedOnly, ref string strError)
        {
            return GetComponentsData(filters, bUnAssignedOnly ? RepositoryOperations.GetUnAssignedComponents(repository) : repository.Components, ref components);
        }

        private static DataSet GetComponentsData(SearchFilters filters, IEnumerable<IComponent> source, ref List<IComponent> components)
        {
            components = filters.Apply(source);
            DataSet dataSet = new DataSet();
            DataTable table = dataSet.Tables.Add("Components");
            table.Columns.Add("Selected", typeof(bool));
            table.Columns.Add("File Name", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Version", typeof(string));
            table.Columns.Add("Release Type", typeof(string));
            table.Columns.Add("Criticality", typeof(string));
            table.Columns.Add("Release Date", typeof(DateTime));
            foreach (IComponent component in components)
            {
                table.Rows.Add(false, component.FileName, component.Name, component.Version, component.ReleaseType, component.Criticality, component.ReleaseDate);
            }
            return dataSet;
        }

        /// <summary>
        /// The repository's devices whose name matches the pattern as a regular expression,
        /// ignoring case; "" matches all.
        /// </summary>
        public static bool SearchRepositoryForDevices(string strPattern, IRepository repository, ref List<IDevice> devices, ref string strError)
        {
            Regex regex = new Regex(strPattern, RegexOptions.IgnoreCase);
            devices = repository.Components.SelectMany(c => c.Devices).Where(d => regex.IsMatch(d.Name ?? "")).ToList();
            return true;
        }

        /// <summary>
        /// Adds components; one whose file name the repository holds already is left out. Returns
        /// how many were added.
        /// </summary>
        public static int AddComponents(IRepository repository, IEnumerable<IComponent> components)
        {
            List<IComponent> added = components.Where(c => !repository.Components.Any(r => r.FileName == c.FileName)).ToList();
            repository.Components.AddRange(added);
            ChangedRepositories.MarkChanged(repository);
            return added.Count;
        }

        /// <summary>
        /// Removes components from the repository and from its bundles.
        /// </summary>
        public static void RemoveComponents(IRepository repository, List<IComponent> components)
        {
            repository.Components.RemoveAll(components.Contains);
            repository.Bundles.ForEach(b => b.Components.RemoveAll(components.Contains));
            ChangedRepositories.MarkChanged(repository);
        }

        /// <summary>
        /// Writes a repository file that holds only these components.
        /// </summary>
        public static void ExportComponents(IRepository repository, List<IComponent> components, string path)
        {
            Repository export = new Repository { Name = repository.Name };
            export.Components.AddRange(components);
            Repository.Save(export, path);
        }

        /// <summary>
        /// The address of a component's file: its Path, resolved against the repository's address
        /// when it is relative.
        /// </summary>
        public static Uri GetComponentAddress(IRepository repository, IComponent component)
        {
            return new Uri(Utility.ToUri(repository.Location), component.Path);
        }

        public static byte[] ReadComponentFile(IRepository repository, IComponent component)
        {
            using (Stream stream = Utility.OpenRead(GetComponentAddress(repository, component).AbsoluteUri))
            using (MemoryStream memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Fetches each component's file into the folder, reporting how many are done. Returns one
        /// line for each file that could not be fetched.
        /// </summary>
        public static List<string> DownloadComponents(IRepository repository, List<IComponent> components, string folder, Action<int> progress)
        {
            List<string> failures = new List<string>();
            Directory.CreateDirectory(folder);
            for (int i = 0; i < components.Count; i++)
            {
                try
                {
                    File.WriteAllBytes(Path.Combine(folder, components[i].FileName), ReadComponentFile(repository, components[i]));
                }
                catch (Exception ex)
                {
                    failures.Add(components[i].FileName + ": " + ex.Message);
                }
                progress?.Invoke(i + 1);
            }
            return failures;
        }

        /// <summary>
        /// Each component as "file version", the key that comparisons use.
        /// </summary>
        public static IEnumerable<string> Describe(IEnumerable<IComponent> components)
        {
            return components.Select(c => c.FileName + " " + c.Version);
        }

        public static string GetComponentProperties(IComponent component)
        {
            return string.Format("Name: {0}\nFile: {1}\nVersion: {2}\nRelease Type: {3}\nCriticality: {4}\nRelease Date: {5}\nOSes: {6}\nPlatforms: {7}\nDevices: {8}",
                component.Name, component.FileName, component.Version, component.ReleaseType, component.Criticality, component.ReleaseDate.ToShortDateString(),
                string.Join(", ", component.OperatingSystems.Select(os => os.Description)),
                string.Join(", ", component.Platforms.Select(p => p.BrandName + " " + p.ModelName)),
                string.Join(", ", component.Devices.Select(d => d.Name)));
        }
    }
}
