using System;

namespace WB_Message_WPF
{
    /// <summary>
    /// Command codes are two-letter strings; a message has the form "&lt;code&gt; &lt;set id&gt;
    /// [...] &lt;value&gt;", for example "jm 001 01 C0".
    /// </summary>
    class SerialCommands
    {
        //Read command
        private const string ReadValue = "ff";

        //Send Command
        public const string Red = "jm";
        public const string Green = "jn";
        public const string Blue = "jo";
        public const string Backlight = "mg";
        public const string ScreenMute="kd";
        public const string TestPattern = "wc";

        /// <summary>
        /// Check that the string is a serial command.
        /// </summary>
        /// <param name="command">String of a command</param>
        /// <returns>is a serial command: true/ no: false</returns>
        public static bool isSerialCommands(string command)
        {
            // The match is exact and case-sensitive, so "JM" is rejected while the read value
            // below accepts any case.
            if (command==Red|| command==Green || command == Blue || command == Backlight
                || command == ScreenMute || command == TestPattern)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Check whether the value is ReadValue
        /// </summary>
        /// <param name="value">String of a value.</param>
        /// <returns>is ReadValue: true/ no: false</returns>
        public static bool isReadValue(string value)
        {
            // value must not be null; "FF" and "ff" both count as a read request.
            if (value.ToLower() == ReadValue)
            {
                return true;
            }
            return false;
        }
    }
}
