using System.Linq;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The counts the navigation panel shows for a repository.
    /// </summary>
    public class RepositoryInformation
    {
        public RepositoryInformation(IRepository repository)
        {
            if (repository != null)
            {
                NumBundles = repository.Bundles.Count;
                NumComponents = repository.Components.Count;
                UnAssignedComponents = RepositoryOperations.GetUnAssignedComponents(repository).Count > 0;
            }
        }

        public int NumBundles { get; private set; }
        public int NumComponents { get; private set; }
        /// <summary>
        /// True when a component is in no bundle of the repository.
        /// </summary>
        public bool UnAssignedComponents { get; private set; }
    }

    public static class RepositorySummaries
    {
        /// <summary>
        /// The summary of the selected repository, all zero when none is selected.
        /// </summary>
        public static RepositoryInformation SelectedRepositorySummary
        {
            get { return new RepositoryInformation(LoadedRepositories.SelectedRepository); }
        }
    }
}
