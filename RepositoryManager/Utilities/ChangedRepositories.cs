using System.Collections.Generic;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The repositories changed since they were loaded or last saved.
    /// </summary>
    public static class ChangedRepositories
    {
        private static readonly List<IRepository> m_repositories = new List<IRepository>();

        public static List<IRepository> Repositories
        {
            get { return m_repositories; }
        }

        public static void MarkChanged(IRepository repository)
        {
            if (!m_repositories.Contains(repository))
            {
                m_repositories.Add(repository);
            }
        }

        public static void Remove(IRepository repository)
        {
            m_repositories.Remove(repository);
        }

        public static bool IsChangedRepository(IRepository repository)
        {
            return repository != null && m_repositories.Contains(repository);
        }
    }

    /// <summary>
    /// Repositories whose views must reload even when the filters did not change.
    /// </summary>
    public static class RepositoriesToRefresh
    {
        private static readonly List<IRepository> m_repositories = new List<IRepository>();

        public static void AddRepository(IRepository repository)
        {
            if (repository != null && !m_repositories.Contains(repository))
            {
                m_repositories.Add(repository);
            }
        }

        /// <summary>
        /// Answers whether the repository was marked, and clears the mark.
        /// </summary>
        public static bool DoRefresh(IRepository repository)
        {
            return m_repositories.Remove(repository);
        }
    }
}
