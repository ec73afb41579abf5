/*
 * Backs a dialog shown at shutdown that lists changed repositories and offers Save All, Cancel or
 * Exit. The host supplies RequestSaveRepositoryFunc to save one repository, and the view replaces
 * RequestCancelAction and RequestExitAction with a callback that sets its dialog result. Save All
 * tries each repository and removes the ones that saved. It then reports Cancel (true) if any save
 * failed, or Exit (false) if none did. Both actions start as no-ops, so the commands work before
 * the view wires them.
 */
namespace QuabeDor.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using Interfaces.Applications.Objects;
    using RepositoryManager.Commands;
    using QuabeDor.Dialog.Dialogs;

    public class ClosingNotificationsViewModel : DialogViewModelBase, INotifyPropertyChanged
    {
        BindingList<IRepository> _dirtyRepositories;
        /// <summary>
        /// Called with a repository's location and the repository; a false return or an exception
        /// counts as a failed save.
        /// </summary>
        public Func<string, IRepository, bool> RequestSaveRepositoryFunc;
        
        private System.ComponentModel.PropertyChangedEventArgs dirtyRepositoriesPropertyChangedEventArgs = new System.ComponentModel.PropertyChangedEventArgs("DirtyRepositories");

        RelayCommand _saveAllCommand;
        RelayCommand _requestCancelCommand;
        RelayCommand _requestExitCommand;

        /// <summary>
        /// Cancel passes true and Exit passes false; the view uses the value as its DialogResult.
        /// </summary>
        public Action<bool> RequestCancelAction = new Action<bool>(result => { });
        public Action<bool> RequestExitAction = new Action<bool>(result => { });

        public ClosingNotificationsViewModel(List<IRepository> repositories)
        {
            _dirtyRepositories = new BindingList<IRepository>();
            // The items are copied into a new list, so later changes to the caller's list don't
            // show here.
            repositories.ForEach(r => _dirtyRepositories.Add(r));

            Title = @"Save Changed Repositories?";
        }

        #region Properties

        public BindingList<IRepository> DirtyRepositories
        {
            get { return _dirtyRepositories; }
            set
            {
                if (_dirtyRepositories == value)
                    return;

                _dirtyRepositories = value;
                OnPropertyChanged(this.dirtyRepositoriesPropertyChangedEventArgs);
            }
        }

        #endregion

        #region Commands

        public ICommand SaveAllCommand
        {
            get
            {
                if (_saveAllCommand == null)
                {
                    _saveAllCommand = new RelayCommand(SaveAllExecute, SaveAllCanExecute);
                }
                return _saveAllCommand;
            }
        }

        private void SaveAllExecute(Object obj)
        {
            bool hasError = false;

            #region Do Save
            // With no save function set, nothing is saved, hasError stays false, and Exit runs.
            if (RequestSaveRepositoryFunc != null)
            {
                // Iterates over a snapshot because saved repositories are removed from the bound
                // list inside the loop, and changing a list while enumerating it throws.
                var dirtyRepositories = new List<IRepository>(_dirtyRepositories);
                foreach (var repository in dirtyRepositories)
                {
                    try
                    {
                        if (!RequestSaveRepositoryFunc(repository.Location, repository))
                        {
                            hasError = true;
                        }
                        else
                        {
                            // The list keeps only the repositories that failed, so the dialog
                            // still shows what is unsaved.
                            _dirtyRepositories.Remove(repository);
                        }
                    }
                    catch (Exception)
                    {
                        hasError = true;
                    }
                }
            }
            #endregion

            // Example: with three repositories where one save returns false, two are removed, one
            // stays listed, and CancelExecute passes true.
            if (hasError)
            {
                CancelExecute(true);
            }
            else
            {
                ExitExecute(false);
            }
        }

        private bool SaveAllCanExecute(object obj)
        {
            bool bCanSave = false;

            // Save All is disabled once the list is empty.
            if (_dirtyRepositories.Count > 0)
            {
                bCanSave = true;
            }

            return bCanSave;
        }

        public ICommand RequestCancel
        {
            get
            {
                if (_requestCancelCommand == null)
                {
                    _requestCancelCommand = new RelayCommand(CancelExecute, CancelCanExecute);
                }
                return _requestCancelCommand;
            }
        }

        private void CancelExecute(Object obj)
        {
            if (RequestCancelAction != null)
            {
                RequestCancelAction(true);
            }
        }

        private bool CancelCanExecute(object obj)
        {
            // True unless the action has been set to null; the field starts as a no-op.
            return RequestCancelAction != null;
        }

        public ICommand RequestExit
        {
            get
            {
                if (_requestExitCommand == null)
                {
                    _requestExitCommand = new RelayCommand(ExitExecute, ExitCanExecute);
                }
                return _requestExitCommand;
            }
        }

        private void ExitExecute(Object obj)
        {
            if (RequestExitAction != null)
            {
                RequestExitAction(false);
            }
        }

        private bool ExitCanExecute(object obj)
        {
            return RequestExitAction != null;
        }
        #endregion

    }
}
