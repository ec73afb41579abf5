namespace QuabeDor
{
    using System.Windows;
    using QuabeDor.Dialogs;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Asks for the mode first (its Cancel ends the program), then opens the main window of
        /// that mode. The program ends with the main window.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            InitClientServerMode initMode = new InitClientServerMode();
            initMode.ShowDialog();

            MainWindow mainWindow = new MainWindow(initMode.IsClient);
            MainWindow = mainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            mainWindow.Show();
        }
    }
}
