using System;
using System.Windows;

namespace WB_Message_WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Main window Constructer: opens the SubWindow with the four virtual displays.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            new SubWindow().Show();
        }

        /// <summary>
        /// Sends the typed serial message to the virtual displays and shows their reply.
        /// </summary>
        /// <param name="sender">send button</param>
        /// <param name="e">argument for the event</param>
        public void Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Reply.Content = SubWindow.SendSerialMessage(Message.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
