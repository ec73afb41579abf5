/*
 * Common base for dialog view models. It supplies a Title that notifies bindings, a RequestClose
 * event that views subscribe to in order to close their window, and a CloseCommand that raises it.
 * Derived classes raise PropertyChanged through OnPropertyChanged, passing cached event args.
 */
namespace QuabeDor.Dialog.Dialogs
{
    using System;
    using System.Windows.Input;
    using System.ComponentModel;
    using RepositoryManager.Commands;

    public abstract class DialogViewModelBase : INotifyPropertyChanged
    {
        #region Delegate Commands

        RelayCommand _closeCommand;

        #region Close Command
        /// <summary>
        /// Created on first read and then reused, so every binding gets the same instance.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(param => this.OnRequestClose());
                }
                return _closeCommand;
            }
        }
        #endregion

        #endregion

        #region Properties

        #region Title
        private string _title = string.Empty;
        private PropertyChangedEventArgs titlePropertyChangedEventArgs = new PropertyChangedEventArgs("Title");

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                // Equal values are ignored, so no change event is raised for them.
                if (_title == value)
                    return;

                _title = value;
                OnPropertyChanged(this.titlePropertyChangedEventArgs);
            }
        }

        #endregion

        #endregion

        #region "Events" handling

        public event EventHandler RequestClose;

        /// <summary>
        /// Does nothing when no view has subscribed.
        /// </summary>
        protected void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
	        {
		        handler(this, EventArgs.Empty);
	        }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        protected void OnPropertyChanged(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Copying the delegate to a local means the check and the call use the same handler
            // list, even if a handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, propertyChangedEventArgs);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
