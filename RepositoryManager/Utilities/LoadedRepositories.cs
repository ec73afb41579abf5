using System;
using System.Collections.Generic;
using System.IO;
using Interfaces.Applications.Objects;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// The repositories the program has loaded, and the one the user has chosen.
    /// </summary>
    public static class LoadedRepositories
    {
        private static readonly List<IRepository> m_repositories = new List<IRepository>();

        public static List<IRepository> Repositories
        {
            get { return m_repositories; }
        }

        public static IRepository SelectedRepository { get; set; }

        /// <summary>
        /// Reads a repository from a file or address, without loading it.
        /// </summary>
        public static IRepository Read(string location)
        {
            using (Stream stream = Utility.OpenRead(location))
            {
                return Repository.Load(stream, location);
            }
        }

        /// <summary>
        /// Reads a repository from a file or address and adds it to the loaded ones.
        /// </summary>
        public static IRepository Load(string location)
        {
            IRepository repository = Read(location);
            m_repositories.Add(repository);
            return repository;
        }

        public static void Remove(IRepository repository)
        {
            m_repositories.Remove(repository);
            ChangedRepositories.Remove(repository);
            if (SelectedRepository == repository)
            {
                SelectedRepository = null;
            }
        }

        public static bool SaveSelected()
        {
            return Save(SelectedRepository);
        }

        /// <summary>
        /// Writes the repository to its location; false when it is read-only or the write fails.
        /// A saved repository is no longer changed.
        /// </summary>
        public static bool Save(IRepository repository)
        {
            if (repository == null || Utility.CheckRepoTreatedAsReadOnly(repository))
            {
                return false;
            }
            Uri location = Utility.ToUri(repository.Location);
            if (!location.IsFile)
            {
                return false;
            }
            try
            {
                Repository.Save(repository, location.LocalPath);
                ChangedRepositories.Remove(repository);
                return true;
            }
            catch (Exception ex)
            {
                global::Utilities.Logger.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
