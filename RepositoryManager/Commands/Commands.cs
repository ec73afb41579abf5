using System;
using System.Windows.Input;
using RepositoryManager.Utilities;

namespace RepositoryManager.Commands
{
    /// <summary>
    /// A command that runs an action, when its optional predicate allows.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_execute(parameter);
        }
    }

    /// <summary>
    /// Stores the welcome screen's "do not show" option; the parameter is the check box's state.
    /// </summary>
    public class SetShowWelcomeScreenCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Utility.SetDoNotShow((bool)parameter);
        }
    }

    /// <summary>
    /// Stores the welcome screen's auto-import option; the parameter is the check box's state.
    /// </summary>
    public class SetAutoImportCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Utility.SetAutoFtp((bool)parameter);
        }
    }
}
