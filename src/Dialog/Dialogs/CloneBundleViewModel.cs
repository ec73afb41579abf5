/*
 * Backs a dialog that clones a bundle. The constructor copies the source bundle's name, version
 * and OS type for display and proposes a clone name and version. The view binds CloneName and
 * CloneVersion for editing. The command from CloneCommand checks that both are non-empty, asks
 * BundleOperations to clone into the selected loaded repository, and then raises RequestClose so
 * the view closes. Setters skip equal values and otherwise raise PropertyChanged with cached event
 * args.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Interfaces.Applications;
using Interfaces.Applications.Objects;
using RepositoryManager.Commands;
using RepositoryManager.Utilities;

namespace QuabeDor.Dialog.Dialogs
{
    public class CloneBundleViewModel : DialogViewModelBase, INotifyPropertyChanged
    {
        IBundle _bundle;

        /// <summary>
        /// Event args are created once per property and reused for each change notification.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventArgs _namePropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("Name");
        private System.ComponentModel.PropertyChangedEventArgs _versionPropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("Version");
        private System.ComponentModel.PropertyChangedEventArgs _cloneNamePropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("CloneName");
        private System.ComponentModel.PropertyChangedEventArgs _cloneVersionPropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("CloneVersion");
        private System.ComponentModel.PropertyChangedEventArgs _osTypePropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("OSType");

        string _name;
        string _version;
        string _cloneName;
        string _cloneVersion;
        string _osType;

        public CloneBundleViewModel(IBundle bundle)
        {
            _bundle = bundle;
            Name = _bundle.Name;
            Version = _bundle.Version;
            OSType = _bundle.OSType;

            // Example: a bundle named Base gets the proposed clone name "Base ( Copy )", and the
            // clone version starts equal to the source's.
            CloneName = string.Format("{0} ( Copy )", _bundle.Name);
            CloneVersion = _bundle.Version;
        }

        #region Properties

        public string Name
        {
            get { return _name; }
            // Name and OSType are set only from the constructor; they show the source bundle.
            private set
            {
                if (_name == value)
                    return;

                _name = value;
                OnPropertyChanged(_namePropertyChangedEventArgs);
            }
        }

        public string Version
        {
            get { return _version; }
            set
            {
                if (_version == value)
                    return;

                _version = value;
                OnPropertyChanged(_versionPropertyChangedEventArgs);
            }
        }

        public string CloneName
        {
            get { return _cloneName; }
            set
            {
                if (_cloneName == value)
                    return;

                _cloneName = value;
                OnPropertyChanged(_cloneNamePropertyChangedEventArgs);
            }
        }

        public string CloneVersion
        {
            get { return _cloneVersion; }
            set
            {
                if (_cloneVersion == value)
                    return;

                _cloneVersion = value;
                OnPropertyChanged(_cloneVersionPropertyChangedEventArgs);
            }
        }

        public string OSType
        {
            get { return _osType; }
            private set
            {
                if (_osType == value)
                    return;

                _osType = value;
                OnPropertyChanged(_osTypePropertyChangedEventArgs);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each call builds a new RelayCommand, so the caller keeps the returned instance. When
        /// CloneName or CloneVersion is empty, executing does nothing and the dialog stays open.
        /// </summary>
        public ICommand CloneCommand()
        {
            return new RelayCommand((o) =>
            {
                if (CanCloneBundle())
                {
                    CloneBundle(_bundle);
                    // Close is requested only after the clone call returns; if it throws, the
                    // dialog stays open.
                    OnRequestClose();
                }
            });
        }

        #endregion

        /// <summary>
        /// Adds the copy to the selected repository, which is then changed.
        /// </summary>
        private void CloneBundle(IBundle bundle)
        {
            // Reads the selected repository at execution time, not when the dialog was built.
            BundleOperations.CloneBundle(LoadedRepositories.SelectedRepository, bundle, CloneName, CloneVersion);
        }

        private bool CanCloneBundle()
        {
            bool bCanCreate = true;
            // Only null or empty strings block the clone; whitespace-only values pass this check.
            if (String.IsNullOrEmpty(CloneName) || String.IsNullOrEmpty(CloneVersion))
            {
                bCanCreate = false;
            }
            return bCanCreate;
        }
    }
}
