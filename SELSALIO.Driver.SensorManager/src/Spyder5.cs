/*
 * Connects a sensor served by ExternalLibrary\\dccmtr.dll to ISensor through the DC_ functions.
 * Initialize calls DC_Startup with a pid argument of 1280 and authorizes with a StringTable key.
 * It waits 200 ms before stepping the LED through modes 1 and 2, then writes, reads and resets the
 * ambient light register. Each Measure call selects calibration mode 2 and turns frame-120
 * DC_GetXYZ readings into floats by dividing by 1000; the counted form averages them with
 * AverageTrimmed. Release sets LED mode 0 and calls DC_Shutdown.
 */
using System.Runtime.InteropServices;
using System.Text;
using SELSALIO.Driver.IPlugIn;
using System.Threading;
namespace SELSALIO.Driver.SensorManager
{
    public class Spyder5 : ISensor
    {
        /// <summary>
        /// The calling methods treat a byte result of 1 as success. Any other value makes them
        /// query DC_GetDetailedError and return false.
        /// </summary>
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_Authorize(string key, int device);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_Startup(ref CV_VendorData_S vendorData, ushort pid);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern void DC_Shutdown();
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_GetXYZ(ushort frame, out int X, out int Y, out int Z);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern uint DC_GetDetailedError(out byte error);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_UseCalibration(uint mode);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_SetLED(byte mode, ushort rate);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_ReadAmbientLightLevel(ref ushort lux);
        [DllImport("ExternalLibrary\\dccmtr.dll")]
        public static extern byte DC_WriteAmbientLightControlRegVal(byte val);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int FormatMessage(int dwFlags, string lpSource, int dwMessageId, int dwLanguageId, StringBuilder lpBuffer, int nSize, string[] Arguments);
        public string GetSensorType() => StringTable.Get(450);
        /// <summary>
        /// Concatenates a StringTable prefix with the code formatted through a StringTable format
        /// string.
        /// </summary>
        private string FormatErrorCode(uint o) => StringTable.Get(468) + o.ToString(StringTable.Get(512));
        /// <summary>
        /// Returns true only if all seven native steps return 1. With the 200 ms and two one-second
        /// sleeps, a successful run blocks for at least 2.2 seconds.
        /// </summary>
        public bool Initialize()
        {
            CV_VendorData_S vendorData = new CV_VendorData_S();
            byte num = DC_Startup(ref vendorData, 1280);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            // A failed authorization shuts down the started library before returning false.
            num = DC_Authorize(StringTable.Get(518), 1);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                DC_Shutdown();
                return false;
            }
            // A 200 ms pause separates authorization from the first LED command.
            Thread.Sleep(200);
            num = DC_SetLED(1, byte.MaxValue);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            Thread.Sleep(1000);
            num = DC_SetLED(2, 0);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            // Register value 3 is written, the level is read into lux after one second, and then 0
            // is written back.
            num = DC_WriteAmbientLightControlRegVal(3);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            Thread.Sleep(1000);
            ushort lux = 0;
            num = DC_ReadAmbientLightLevel(ref lux);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            num = DC_WriteAmbientLightControlRegVal(0);
            if (num != 1)
            {
                byte error;
                uint e = DC_GetDetailedError(out error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Both results are ignored, so Release never signals failure.
        /// </summary>
        public void Release()
        {
            DC_SetLED(0, 0);
            DC_Shutdown();
        }
        public bool Measure(out float X, out float Y, out float Z)
        {
            ushort frame = 120;
            
            // Zeroing first guarantees X, Y and Z are 0 on any false return.
            X = Y = Z = 0;
            // Calibration mode 2 is selected before each single reading; a failure returns false
            // without reading.
            byte num3 = DC_UseCalibration(2U);
            if (num3 != 1)
            {
                byte error;
                uint num4 = DC_GetDetailedError(out error);
                return false;
            }
            int X1;
            int Y1;
            int Z1;
            byte xyz = DC_GetXYZ(frame, out X1, out Y1, out Z1);
            if (xyz != 1)
            {
                byte error;
                uint num4 = DC_GetDetailedError(out error);
                return false;
            }
            // For example, raw readings 2500, 3000 and 1200 become 2.5f, 3f and 1.2f.
            X = X1 / 1000f;
            Y = Y1 / 1000f;
            Z = Z1 / 1000f;
            return true;
        }
        public bool Measure(out float X, out float Y, out float Z, int count)
        {
            ushort frame = 120;
            
            X = Y = Z = 0;
            // Selected once here, then reused for every reading in the loop.
            byte num3 = DC_UseCalibration(2U);
            if (num3 != 1)
            {
                byte error;
                uint num4 = DC_GetDetailedError(out error);
                return false;
            }
            // A negative count throws OverflowException on allocation. A count of 0 produces NaN
            // for each axis through AverageTrimmed.
            float[] x = new float[count];
            float[] y = new float[count];
            float[] z = new float[count];
            for (int index = 0; index < count; ++index)
            {
                int X1;
                int Y1;
                int Z1;
                byte xyz = DC_GetXYZ(frame, out X1, out Y1, out Z1);
                if (xyz != 1)
                {
                    byte error;
                    uint num5 = DC_GetDetailedError(out error);
                    // Any failed reading returns false at once; the values already read are thrown
                    // away.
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
        /// Returns the mean, excluding one minimum and one maximum when five or more values are
        /// present. For example, {3, 4, 5, 6, 20} sums to 38; minus 20 and 3 gives 15, and 15 / 3 =
        /// 5.
        /// </summary>
        private float AverageTrimmed(float[] values)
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
            // With fewer than five values the full mean is used, e.g. {2, 4} gives 3. A duplicated
            // extreme loses only one copy.
            if (values.Length >= 5)
            {
                sum = sum - max - min;
                sum /= values.Length - 2;
            }
            else
                sum /= values.Length;
            return sum;
        }
    }
}
