/*
 * Shows four virtual displays and lets the user drive them with serial-style text commands. The
 * constructor creates one VirtualDisplayStatus per set ID 1 to 4 and subscribes to their status
 * events. The button handlers build command strings with Utils, and SendSerialMessage routes each
 * string to the display named in its second token. That display raises StatusChangeEvent, which
 * reaches SetScreen to repaint the display's rectangle and labels. Every set message is followed
 * by one carrying 255, which formats as FF, the read value, so the display answers with what it
 * stored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WB_Message_WPF
{
    /// <summary>
    /// Interaction logic for SubWindow.xaml
    /// </summary>
    public partial class SubWindow : Window
    {

        /// <summary>
        /// Gain that maps to full colour in SetScreen; Set_Click clamps typed gains to the same
        /// 192.
        /// </summary>
        public const double MAX_GAIN = 192.0;
        public const double MAX_BL = 100.0;
        /// <summary>
        /// Backlight floor in percent: SetScreen maps backlight 0 to 100 onto 25 to 100, so an
        /// unmuted display keeps a visible alpha.
        /// </summary>
        public const double BL_MARGIN = 25.0;

        /// <summary>
        /// Static so that the static SendSerialMessage can reach it; each new SubWindow replaces
        /// the array, so messages go to the displays of the most recently built window.
        /// </summary>
        static VirtualDisplayStatus[] displays;

        /// <summary>
        /// Sub window Constructer
        /// </summary>
        public SubWindow()
        {
            InitializeComponent();
            
            //Create virtual displays
            displays = new VirtualDisplayStatus[4];
            // The set ID given here comes back in each event and equals the array slot plus one,
            // which SendSerialMessage relies on.
            displays[0] = new VirtualDisplayStatus(1);
            displays[1] = new VirtualDisplayStatus(2);
            displays[2] = new VirtualDisplayStatus(3);
            displays[3] = new VirtualDisplayStatus(4);


            displays[0].StatusChangeEvent += StatusChangeEventHandler;
            displays[1].StatusChangeEvent += StatusChangeEventHandler;
            displays[2].StatusChangeEvent += StatusChangeEventHandler;
            displays[3].StatusChangeEvent += StatusChangeEventHandler;
        }

        /// <summary>
        /// Event handler for the status change.
        /// </summary>
        /// <param name="sender">from</param>
        /// <param name="e">argument for the event</param>
        public void StatusChangeEventHandler(object sender, EventArgs e)
        {
            // VirtualDisplayStatus raises this event with StatusChangeEventArgs, so the cast holds
            // for these subscriptions.
            StatusChangeEventArgs the_e = (StatusChangeEventArgs)e;
            SetScreen(the_e.index, the_e.rGain, the_e.gGain, the_e.bGain, the_e.backlight, the_e.screenMute);
        }

        /// <summary>
        /// Caps a channel at 254 (0xFE), so a full-scale gain or backlight gives 254 rather than
        /// 255; there is no lower bound.
        /// </summary>
        private int ByteValue(int a)
        {
            if (a > 0xFE)
            {
                return 0xFE;
            }
            return a;
        }

        /// <summary>
        /// Repaints one display: gains scale to the colour channels and backlight to the brush's
        /// alpha, while the labels show the unscaled values; an index outside 1 to 4 changes
        /// nothing.
        /// </summary>
        public void SetScreen(int index, int rGain, int gGain, int bGain, int backlight, int screenMute)
        {
            // Example: gain 192 gives 192 / 192 * 255 = 255, capped to 254; gain 96 gives 127.5,
            // truncated to 127.
            int r0ck =ByteValue((int)( rGain / MAX_GAIN * 0xFF));
            int g0ck = ByteValue((int)(gGain / MAX_GAIN * 0xFF));
            int b0ck = ByteValue((int)(bGain / MAX_GAIN * 0xFF));

            // Backlight 0 gives 25, then 25 * 255 / 100 = 63.75, truncated to 63; backlight 100
            // gives 100, then 255, capped to 254.
            double v_bl = BL_MARGIN + backlight * 0.75;
            int bl0ck = ByteValue((int)(v_bl * 0xFF / MAX_BL));

            // Mute makes the brush fully transparent while the labels still show the stored
            // values.
            if (screenMute==1)
            {
                bl0ck = 0;
            }

            // Convert.ToByte throws OverflowException for a negative channel, and the exception
            // travels back through the event to whoever called SendSerialMessage.
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(Convert.ToByte(bl0ck), Convert.ToByte(r0ck), Convert.ToByte(g0ck), Convert.ToByte(b0ck)));

            switch (index)
            {
                case 1:
                    Screen1.Fill = brush;
                    R1.Content = rGain.ToString();
                    G1.Content = gGain.ToString();
                    B1.Content = bGain.ToString();
                    A1.Content = backlight.ToString();
                    break;
                case 2:
                    Screen2.Fill = brush;
                    R2.Content = rGain.ToString();
                    G2.Content = gGain.ToString();
                    B2.Content = bGain.ToString();
                    A2.Content = backlight.ToString();
                    break;
                case 3:
                    Screen3.Fill = brush;
                    R3.Content = rGain.ToString();
                    G3.Content = gGain.ToString();
                    B3.Content = bGain.ToString();
                    A3.Content = backlight.ToString();
                    break;
                case 4:
                    Screen4.Fill = brush;
                    R4.Content = rGain.ToString();
                    G4.Content = gGain.ToString();
                    B4.Content = bGain.ToString();
                    A4.Content = backlight.ToString();
                    break;

            }
        }

        /// <summary>
        /// Static method used for communication with the virtual displays.
        /// 
        /// </summary>
        /// <param name="msg">serial message used for demonstration</param>
        /// <returns>return status</returns>
        public static String SendSerialMessage(string msg)
        {
            // The second token is the set ID, which Utils writes as three hex digits; int.Parse
            // reads it as decimal, giving the same number for IDs 1 to 4. A missing token or an ID
            // outside 1 to 4 throws.
            int index = int.Parse(msg.Split(' ')[1]);

            // The reply string is returned, but the handlers in this window ignore it.
            return displays[index-1].ProcessSerialCommands(msg);                             
        }

        //Demonstration
        public void Set_Click(object sender, RoutedEventArgs e)
        {
            // GetIntByString returns -1 for an empty box, which leaves that setting unchanged, and
            // clamps larger numbers to the given maximum.
            try
            {
                // All fields are parsed before anything is sent, so a non-numeric field aborts
                // every send through the catch below, which shows the error.
                int r = Utils.GetIntByString(R.Text, 192);
                int g = Utils.GetIntByString(G.Text, 192);
                int b = Utils.GetIntByString(this.B.Text, 192);

                int bl = Utils.GetIntByString(this.Backlight.Text, 100);

                int target = Utils.GetIntByString(this.Index.Text, 4);

                // Index is already clamped to 4, so this check stops an empty box (-1), zero or a
                // negative number before any message is sent.
                if (target > 4 || target<1)
                {
                    return;
                }


                // The first message sets the value, for example jm 002 01 C0 for gain 192 on
                // display 2. The second carries 255, written as FF, which the display treats as a
                // read.
                if (r != -1)
                {
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Red, r, target));
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Red, 255, target));
                }

                if (g != -1)
                {
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Green, g, target));
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Green, 255, target));
                }

                if (b != -1)
                {
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Blue, b, target));
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Blue, 255, target));
                }

                // Backlight messages have no extra 01 token, so backlight 100 for display 1
                // becomes mg 001 64.
                if (bl != -1)
                {
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Backlight, bl, target));
                    SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.Backlight, 255, target));
                }
            }
            catch (Exception ex)
            {
                // Shows parse errors, and also exceptions thrown by a display or by SetScreen
                // while a message is handled.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Set screen mute ON/Off
        /// </summary>
        /// <param name="sender">screen mute button of a display</param>
        /// <param name="e">argument for the event</param>
        public void SM_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button text holds the set ID and the current state, such as 2:OFF; splitting
                // it on the colon gives both parts.
                string[] status = ((Button)sender).Content.ToString().Split(':');

                int target = int.Parse(status[0]);

                int screenMute;
                // The label names the current state: OFF switches mute on, sending 1, which
                // SetScreen draws as a transparent screen; any other text switches it off.
                if (status[1]=="OFF")
                {
                    screenMute = 1;
                    ((Button)sender).Content = target + ":ON";
                }
                else
                {
                    screenMute = 0;
                    ((Button)sender).Content = target + ":OFF";
                }

                // Sends the mute value as 00 or 01, then the 255 read request, as Set_Click does.
                SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.ScreenMute, screenMute, target));
                SendSerialMessage(Utils.GenerateSerialCommand(SerialCommands.ScreenMute, 255, target));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

    }
}
