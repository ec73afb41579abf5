namespace QuabeDor.Dialogs
{
    using System;
    using System.Collections.Generic;
    using Interfaces.Applications;
    using Interfaces.Applications.Objects;
    using RepositoryManager.Utilities;
    using QuabeDor.Dialog.Dialogs;

    /// <summary>
    /// Read-only view of one bundle's name, version, OS type and the systems it is compatible with.
    /// </summary>
    public class BundlePropertiesDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Controller currently being viewed.
        /// </summary>
        private IController _controller = Utility.CreateController();

        /// <summary>
        /// Bundle property to display the bundle being viewed.
        /// </summary>
        private IBundle _bundle;

        /// <summary>
        /// The bundle in a collection.
        /// </summary>
        private List<IBundle> _bundles;


        #region Bundle Properties

        /// <summary>
        /// Name.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// Event args are created once and reused for every change notification of this property.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventArgs namePropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("Name");

        /// <summary>
        /// Version.
        /// </summary>
        private string _version = string.Empty;
        private System.ComponentModel.PropertyChangedEventArgs versionPropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("Version");

        /// <summary>
        /// Specific OS.
        /// </summary>
        private string _osType = string.Empty;
        private System.ComponentModel.PropertyChangedEventArgs osTypePropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("OSType");

        /// <summary>
        /// List of compatible OSes.
        /// </summary>
        private List<IOperatingSystem> _operatingSystems = new List<IOperatingSystem>();

        /// <summary>
        /// List of compatible platforms.
        /// </summary>
        private List<IPlatform> _platforms = new List<IPlatform>();

        #endregion


        /// <summary>
        /// Constructor.
        /// </summary>
        public BundlePropertiesDialogViewModel(IBundle bundle)
        {
            this._bundle = bundle;
            // The controller queries take a list, so the single bundle is wrapped in a one-item
            // collection.
            this._bundles = new List<IBundle>();
            this._bundles.Add(this._bundle);

            this.Title = "Bundle Properties";
            // Values are read once here; later changes to the bundle do not update these
            // properties.
            this.Name = this._bundle.Name;
            this.Version = this._bundle.Version;
            this.OSType = this._bundle.OSType;
        }


        #region Properties

        /// <summary>
        /// Name of the bundle being viewed.  GET SET
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                OnPropertyChanged(this.namePropertyChangedEventArgs);
            }
        }

        /// <summary>
        /// Version of the bundle being viewed.  GET SET
        /// </summary>
        public string Version
        {
            get { return _version; }
            set
            {
                if (_version == value)
                    return;

                _version = value;
                OnPropertyChanged(this.versionPropertyChangedEventArgs);
            }
        }

        /// <summary>
        /// Specific OS of the bundle being viewed.  GET SET
        /// </summary>
        public string OSType
        {
            get { return _osType; }
            set
            {
                if (_osType == value)
                    return;

                _osType = value;
                OnPropertyChanged(this.osTypePropertyChangedEventArgs);
            }
        }

        /// <summary>
        /// List of compatible OSes for this bundle.  GET
        /// </summary>
        public List<IOperatingSystem> OperatingSystems
        {
            get
            {
                // Each read queries the controller again; on a non-Ok status the list is emptied
                // so the view gets an empty list.
                IStatus status = _controller.GetOSesForBundles(_bundles, out _operatingSystems);
                if (status.Status != eStatus.Ok)
                    _operatingSystems.Clear();

                return _operatingSystems;
            }
        }

        /// <summary>
        /// List of compatible platforms for this bundle.  GET
        /// </summary>
        public List<IPlatform> Platforms
        {
            get
            {
                // Same rule as OperatingSystems: queried on every read, emptied on a non-Ok
                // status.
                IStatus status = _controller.GetSystemsForBundles(_bundles, out _platforms);
                if (status.Status != eStatus.Ok)
                    _platforms.Clear();

                return _platforms;
            }
        }

        #endregion
    }
}
