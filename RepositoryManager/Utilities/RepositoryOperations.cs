using System.Collections.Generic;
using System.Linq;
using System.Text;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The work behind the repository links.
    /// </summary>
    public static class RepositoryOperations
    {
        /// <summary>
        /// The repository's distinct platforms, by brand and model.
        /// </summary>
        public static bool GetSystemsForRepository(IRepository repository, ref List<IPlatform> platforms, ref string strError)
        {
            platforms = repository.Components.SelectMany(c => c.Platforms)
                .GroupBy(p => p.BrandName + " " + p.ModelName).Select(g => g.First()).ToList();
            return true;
        }

        /// <summary>
        /// The components that no bundle of the repository holds.
        /// </summary>
        public static List<IComponent> GetUnAssignedComponents(IRepository repository)
        {
            return repository.Components.Where(c => !repository.Bundles.Any(b => b.Components.Contains(c))).ToList();
        }

        public static string GetDetails(IRepository repository)
        {
            return string.Format("Name: {0}\nLocation: {1}\n{2}\nBundles: {3}\nComponents: {4}",
                repository.Name, repository.Location, Utility.CheckRepoTreatedAsReadOnly(repository) ? "Read-only" : "Writable",
                repository.Bundles.Count, repository.Components.Count);
        }

        /// <summary>
        /// The components, as "file version", that only one of the two repositories holds, each
        /// line naming the repository that holds it.
        /// </summary>
        public static List<string> CompareRepositories(IRepository first, IRepository second)
        {
            List<string> firstComponents = ComponentOperations.Describe(first.Components).ToList();
            List<string> secondComponents = ComponentOperations.Describe(second.Components).ToList();
            return firstComponents.Except(secondComponents).Select(c => "Only in " + first.Name + ": " + c)
                .Concat(secondComponents.Except(firstComponents).Select(c => "Only in " + second.Name + ": " + c)).ToList();
        }

        /// <summary>
        /// The repository compared with each of the others.
        /// </summary>
        public static string GetComparison(IRepository repository, IEnumerable<IRepository> others)
        {
            StringBuilder text = new StringBuilder();
            foreach (IRepository other in others.Where(r => r != repository))
            {
                List<string> differences = CompareRepositories(repository, other);
                text.AppendLine(string.Format("{0} and {1}: {2}", repository.Name, other.Name, differences.Count == 0 ? "the same components" : ""));
                differences.ForEach(d => text.AppendLine(d));
            }
            return text.Length == 0 ? "No other repository is loaded." : text.ToString();
        }
    }
}
