using System.Windows;

namespace WB_Message_WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Empty because App.xaml's StartupUri opens MainWindow at launch.
        /// </summary>
        public App()
        {
        }
    }
}
