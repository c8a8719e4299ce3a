/*
 * Checks VirtualDisplayStatus on display index 2. A set command stores its value, raises one
 * StatusChangeEvent and replies. A read replies without an event. A word that is not a serial
 * command is rejected and changes nothing. Also checks the Utils helpers that build commands and
 * parse values.
 */
using System;
using System.Collections.Generic;
using WB_Message_WPF;
using Xunit;

namespace SELSALIO.Tests
{
    public class VirtualDisplayTests
    {
        private static VirtualDisplayStatus Display(List<StatusChangeEventArgs> events)
        {
            // Index 2 matches the "002" address in the commands sent below.
            var display = new VirtualDisplayStatus(2);
            display.StatusChangeEvent += (sender, e) => events.Add((StatusChangeEventArgs)e);
            return display;
        }

        [Fact]
        public void SetStoresTheValueRaisesTheStatusAndReplies()
        {
            var events = new List<StatusChangeEventArgs>();
            var display = Display(events);

            // 128 travels as hex 80, and GetValueFromString returns the stored value in that same
            // hex form, "80".
            Assert.Equal("m 002 OK0180x", display.ProcessSerialCommands(Utils.GenerateSerialCommand(SerialCommands.Red, 128, 2)));

            var e = Assert.Single(events);
            // Only red changes; green and blue stay at 192 (hex C0, as the rejection test
            // confirms), backlight at 100 and screen mute at 0.
            Assert.Equal(new[] { 2, 128, 192, 192, 100, 0 }, new[] { e.index, e.rGain, e.gGain, e.bGain, e.backlight, e.screenMute });
            Assert.Equal("80", display.GetValueFromString(SerialCommands.Red));
        }

        [Fact]
        public void ReadRepliesTheCurrentValueAndRaisesNothing()
        {
            var events = new List<StatusChangeEventArgs>();
            var display = Display(events);

            // "mg" is the backlight command, as shown where it is generated, and the reply "64" is
            // hex for 100, the starting backlight.
            Assert.Equal("g 002 OK64x", display.ProcessSerialCommands("mg 002 ff"));
            Assert.Empty(events);
        }

        [Fact]
        public void WordThatIsNotASerialCommandIsRejected()
        {
            var events = new List<StatusChangeEventArgs>();
            var display = Display(events);

            Assert.Equal("NG - Not Serial Commands", display.ProcessSerialCommands("JM 002 01 10"));
            Assert.Empty(events);
            // Red still holds its starting C0, so the rejected command stored nothing.
            Assert.Equal("C0", display.GetValueFromString(SerialCommands.Red));
        }

        [Fact]
        public void GenerateSerialCommandAddsTheGainWordOnlyForGains()
        {
            // Green 192 becomes hex C0 with the extra word "01" before it. Backlight 50 becomes 32
            // with no extra word.
            Assert.Equal("jn 001 01 C0", Utils.GenerateSerialCommand(SerialCommands.Green, 192, 1));
            Assert.Equal("mg 004 32", Utils.GenerateSerialCommand(SerialCommands.Backlight, 50, 4));
        }

        [Fact]
        public void GetIntByStringGivesMinusOneForEmptyAndClampsTheTop()
        {
            // An empty string gives -1, and 300 is above the 192 limit, so it comes back as 192.
            Assert.Equal(-1, Utils.GetIntByString("", 192));
            Assert.Equal(192, Utils.GetIntByString("300", 192));
        }
    }
}
