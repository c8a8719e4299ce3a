/*
 * Exposes a sensor driven through the DCX_ functions of ExternalLibrary\\dcxmtr.dll as an ISensor.
 * Initialize starts the library with a pid argument of 2560 and authorizes with a StringTable key
 * that takes no device number. It then selects calibration mode 2, with pauses of 200 ms before
 * and one second after. The single-reading Measure selects calibration mode 2 again before
 * DCX_GetXYZ, which takes no frame argument. The counted Measure reads several times and averages
 * per axis with AverageTrimmed. Release only calls DCX_Shutdown.
 */
using System.Runtime.InteropServices;
using System.Text;
using SELSALIO.Driver.IPlugIn;
using System.Threading;
namespace SELSALIO.Driver.SensorManager
{
    public class SpyderX : ISensor
    {
        /// <summary>
        /// Callers treat a byte result of 1 as success. Other values lead to DCX_GetDetailedError
        /// and a false return.
        /// </summary>
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_Authorize(string key);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_Startup(ref DCX_VendorData_S vendorData, ushort pid);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern void DCX_Shutdown();
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_GetXYZ(out int X, out int Y, out int Z);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern uint DCX_GetDetailedError(out byte error);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_UseCalibration(uint mode);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_SetLED(byte mode, ushort rate);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_ReadAmbientLightLevel(ref ushort lux);
        [DllImport("ExternalLibrary\\dcxmtr.dll")]
        public static extern byte DCX_WriteAmbientLightControlRegVal(byte val);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int FormatMessage(int dwFlags, string lpSource, int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, string[] Arguments);
        public string GetSensorType() => StringTable.Get(346);
        /// <summary>
        /// Error text is a StringTable prefix plus the code formatted with a StringTable format
        /// string.
        /// </summary>
        private string FormatErrorCode(uint o) => StringTable.Get(364) + o.ToString(StringTable.Get(408));
        /// <summary>
        /// Succeeds only when startup, authorization and calibration selection all return 1. A
        /// successful call blocks for at least 1.2 seconds.
        /// </summary>
        public bool Initialize()
        {
            DCX_VendorData_S vendorData = new DCX_VendorData_S();
            byte num = DCX_Startup(ref vendorData, 2560);
            if (num != 1)
            {
                byte error;
                uint e = DCX_GetDetailedError(out error);
                return false;
            }
            // After a successful startup, a failed authorization shuts the library down before
            // returning false.
            num = DCX_Authorize(StringTable.Get(414));
            if (num != 1)
            {
                byte error;
                uint e = DCX_GetDetailedError(out error);
                DCX_Shutdown();
                return false;
            }
            Thread.Sleep(200);
            // Both failures past startup, this one included, call DCX_Shutdown before returning
            // false.
            num = DCX_UseCalibration(2U);
            if (num != 1)
            {
                byte error;
                uint e = DCX_GetDetailedError(out error);
                DCX_Shutdown();
                return false;
            }
            Thread.Sleep(1000);
            return true;
        }
        /// <summary>
        /// Shuts the library down without touching the LED, and there is no result to check.
        /// </summary>
        public void Release() => DCX_Shutdown();
        public bool Measure(out float X, out float Y, out float Z)
        {
            // Outputs start at 0 and keep that value on every false return.
            X = Y = Z = 0;
            // Calibration mode 2 is selected before the reading; a failure stops the call before
            // DCX_GetXYZ.
            byte num3 = DCX_UseCalibration(2U);
            if (num3 != 1)
            {
                byte error;
                uint num4 = DCX_GetDetailedError(out error);
                return false;
            }
            int X1;
            int Y1;
            int Z1;
            byte xyz = DCX_GetXYZ(out X1, out Y1, out Z1);
            if (xyz != 1)
            {
                byte error;
                uint num4 = DCX_GetDetailedError(out error);
                return false;
            }
            // Each raw integer is divided by 1000, so a raw 750 becomes 0.75f.
            X = X1 / 1000f;
            Y = Y1 / 1000f;
            Z = Z1 / 1000f;
            return true;
        }
        public bool Measure(out float X, out float Y, out float Z, int count)
        {
            // Unlike the single-reading overload, this one selects no calibration mode before
            // reading.
            X = Y = Z = 0;
            // A negative count throws OverflowException. A count of 0 skips the loop, and each
            // axis becomes NaN from 0 / 0 in AverageTrimmed.
            float[] x = new float[count];
            float[] y = new float[count];
            float[] z = new float[count];
            for (int index = 0; index < count; ++index)
            {
                int X1;
                int Y1;
                int Z1;
                byte xyz = DCX_GetXYZ(out X1, out Y1, out Z1);
                if (xyz != 1)
                {
                    byte error;
                    uint num4 = DCX_GetDetailedError(out error);
                    // A failed reading returns false immediately, discarding the readings gathered
                    // so far.
                    return false;
                }
                x[index] = X1 / 1000f;
                y[index] = Y1 / 1000f;
                z[index] = Z1 / 1000f;
            }
            X = AverageTrimmed(x);
            Y = AverageTrimmed(y);
            Z = AverageTrimmed(z);
            return true;
        }
        /// <summary>
        /// Internal and static, so other code in the assembly can call it without an instance. From
        /// five values up it drops one minimum and one maximum: {1, 2, 3, 4, 10} gives (20 - 10 -
        /// 1) / 3 = 3, while {1, 2, 3, 6} gives 12 / 4 = 3.
        /// </summary>
        internal static float AverageTrimmed(float[] values)
        {
            float sum = 0.0f;
            float max = 0.0f;
            float min = 10000f;
            for (int index = 0; index < values.Length; ++index)
            {
                sum += values[index];
                if (min > values[index])
                    min = values[index];
                if (max < values[index])
                    max = values[index];
            }
            if (values.Length >= 5)
            {
                sum = sum - max - min;
                sum /= values.Length - 2;
            }
            else
                sum /= values.Length;
            return sum;
        }
        /// <summary>
        /// Passed by ref to DCX_Startup. SerialNumber is marshaled as an inline array of exactly 8
        /// bytes, so the native layout is two 16-bit fields followed by 8 bytes.
        /// </summary>
        public struct DCX_VendorData_S
        {
            public ushort DriverVersion;
            public ushort HardwareVersion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] SerialNumber;
        }
    }
}
