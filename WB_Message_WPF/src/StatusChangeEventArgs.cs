/*
 * Carries one display's full state to its listeners. The constructor parses each hex string into
 * an integer, so "C0" becomes 192. A string that is not valid hex throws before the event is
 * raised.
 */
using System;

namespace WB_Message_WPF
{
    /// <summary>
    /// Event Arguments for the status change event.
    /// </summary>
    class StatusChangeEventArgs:EventArgs
    {
        public int index;
        public int rGain;
        public int gGain;
        public int bGain;
        public int backlight;
        public int screenMute;

        public StatusChangeEventArgs(int id, string r,string g, string b, string bl, string sm)
        {
            index = id;
            rGain = Convert.ToInt32(r, 16);
            gGain = Convert.ToInt32(g, 16);
            bGain = Convert.ToInt32(b, 16);
            backlight = Convert.ToInt32(bl, 16);
            screenMute = Convert.ToInt32(sm, 16);
        }
        
    }
}
