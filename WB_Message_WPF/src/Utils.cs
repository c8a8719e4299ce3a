/*
 * Builds serial command strings and turns typed text into bounded integers.
 */
namespace WB_Message_WPF
{
    public class Utils
    {
        /// <summary>
        /// Example: Red, 192, set 2 gives jm 002 01 C0; only colour gains carry the extra 01 token.
        /// </summary>
        public static string GenerateSerialCommand(string command, int value, int setId)
        {
            string cmd = command + " ";
            cmd += GetHexString(setId,3) + " ";

            if (command==SerialCommands.Red || command == SerialCommands.Green || command == SerialCommands.Blue)
            {
                cmd += "01 ";
            }

            cmd += GetHexString(value, 2);

            return cmd;

        }

        /// <summary>
        /// Returns -1 for null or empty text; non-numeric text throws; only the upper bound is
        /// applied.
        /// </summary>
        public static int GetIntByString(string text, int max)
        {
            if (text == null || text == "")
            {
                return -1;
            }

            int value = int.Parse(text);

            if (value > max)
            {
                return max;
            }

            return value;
            
        }

        private static string GetHexString(int value, int digit)
        {
            if (value == 256)
            {
                return value.ToString("ff");
            }

            // X2 pads to two uppercase hex digits, so 255 becomes FF.
            return value.ToString("X" + digit);
        }
    }
}
