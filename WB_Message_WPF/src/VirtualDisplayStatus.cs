using System;
using System.Linq;

namespace WB_Message_WPF
{
    /// <summary>
    /// Holds one simulated monitor's settings as the hex strings received, and raises
    /// StatusChangeEvent after every set.
    /// </summary>
    public class VirtualDisplayStatus
    {
        /// <summary>
        /// Red Gain 
        /// </summary>
        private string red { get; set; }

        /// <summary>
        /// Green Gain 
        /// </summary>
        private string green { get; set; }

        /// <summary>
        /// Blue Gain 
        /// </summary>
        private string blue { get; set; }

        /// <summary>
        /// Backlight parameter 
        /// </summary>
        private string backlight { get; set; }

        /// <summary>
        /// Screen mute parameter 
        /// </summary>
        private string screenMute { get; set; }

        /// <summary>
        /// set ID for each Virtual Display
        /// </summary>
        private int setId { get; set; }

        #region Event processing

        /// <summary>
        /// Event of status change.
        /// </summary>
        public event EventHandler StatusChangeEvent;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor with parameters : setID
        /// </summary>
        /// <param name="id">set ID for the virtual display</param>
        public VirtualDisplayStatus(int id)
        {
            //Set init value
            red = "C0";
            // C0 = 192 gain, 64 = 100 backlight and 00 = mute off, which match the initial label
            // contents in SubWindow.xaml.
            green = "C0";
            blue = "C0";
            backlight = "64";
            screenMute = "00";
            setId = id;
        }
        #endregion

        #region main function of VirtualDisplay

        /// <summary>
        /// Process Serial Messages
        /// A read request returns the current value,
        /// any other value is set first and then returned.
        /// </summary>
        /// <param name="msg">Serial message</param>
        /// <returns>Reply message</returns>
        public string ProcessSerialCommands(string msg)
        {
            // The message is split on single spaces; the first word is the command and the last is
            // the value.
            string[] msgs = msg.Split(' ');

            if (!SerialCommands.isSerialCommands(msgs[0]))
            {
                return "NG - Not Serial Commands";
            }

            // For a read, the last word is replaced by the current value and nothing is stored.
            if (SerialCommands.isReadValue(msgs[msgs.Length-1]))
            {
                string value=GetValueFromString(msgs[0]);
                msgs[msgs.Length - 1] = value;
            }
            else
            {
                // The raw string is stored with no range check, then read back so the reply echoes
                // what is held.
                SetValueFromString(msgs[0], msgs[msgs.Length-1]);
                
                //Read again for messages
                string value = GetValueFromString(msgs[0]);
                msgs[msgs.Length - 1] = value;
            }

            // "jm 001 01 C0" replies "m 001 OK01C0x"; "mg 002 64" replies "g 002 OK64x".
            return GetCommandString(msgs);

        }

        /// <summary>
        /// Get value from the command
        /// </summary>
        /// <param name="command">command for read</param>
        /// <returns>value for the command</returns>
        public string GetValueFromString(string command)
        {
            switch (command)
            {
                case SerialCommands.Red:
                    return red;
                case SerialCommands.Green:
                    return green;
                case SerialCommands.Blue:
                    return blue;
                case SerialCommands.Backlight:
                    return backlight;
                case SerialCommands.ScreenMute:
                    return screenMute;
                default:
                    // Unknown commands are rejected before this point, so only TestPattern reaches
                    // this default.
                    return "ff";
            }
        }


        /// <summary>
        /// Change the value of parameters
        /// </summary>
        /// <param name="command">send the command for setting</param>
        /// <param name="value">value for command</param>
        public void SetValueFromString(string command, string value)
        {
            // Other commands leave the state unchanged, but the event below is still raised. At
            // least one handler must be attached before any set, because Invoke is called without
            // a null check. The handler parses every value as hex, so a non-hex value throws after
            // it has already been stored.
            switch (command)
            {
                case SerialCommands.Red:
                    red = value;
                    break;
                case SerialCommands.Green:
                    green = value;
                    break;
                case SerialCommands.Blue:
                    blue = value;
                    break;
                case SerialCommands.Backlight:
                    backlight = value;
                    break;
                case SerialCommands.ScreenMute:
                    screenMute = value;
                    break;
            }

            //Event will be sended when the status change
            StatusChangeEvent.Invoke(this, 
                                     new StatusChangeEventArgs(setId,
                                                                red,
                                                                green,
                                                                blue,
                                                                backlight,
                                                                screenMute));

        }

        /// <summary>
        /// Output the return command
        /// </summary>
        /// <param name="cmds">Words of the serial message</param>
        /// <returns>Reply message</returns>
        public string GetCommandString(string[] cmds)
        {
            // Only the last character of the command is echoed, so "jm" becomes "m".
            string cmd = cmds[0][cmds[0].Length - 1].ToString()??"";
            // The message needs at least two words, or cmds[1] throws IndexOutOfRangeException.
            cmd += " " + cmds[1] + " OK";

            // The remaining words are joined without spaces.
            for (int i = 2; i < cmds.Length;i++ )
            {
                cmd +=cmds[i];
            }
            cmd +="x";

            return cmd;
        }

        #endregion
    }
}
