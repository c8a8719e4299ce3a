using System.Runtime.InteropServices;
using SELSALIO.Driver.IPlugIn;
namespace SELSALIO.Driver.SensorManager
{
    /// <summary>
    /// ISensor over the native LG_ACB8300.dll. A native int result counts as success only when it
    /// equals 0; any other value makes the method return false.
    /// </summary>
    public class ACB8300 : ISensor
    {
        [DllImport("ExternalLibrary\\LG_ACB8300.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LG_Calibrator_DeviceOpen();
        [DllImport("ExternalLibrary\\LG_ACB8300.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LG_Calibrator_SetMonitorType(int type);
        [DllImport("ExternalLibrary\\LG_ACB8300.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LG_Calibrator_GetXYZ(ref double X, ref double Y, ref double Z, uint repeats);

        private int monitorType;

        /// <summary>
        /// The monitor type is set on the device by Initialize, after it is opened.
        /// </summary>
        public ACB8300(int type)
        {
            monitorType = type;
        }
        public string GetSensorType()
        {
            return "ACB8300";
        }
        public bool Initialize()
        {
            if (LG_Calibrator_DeviceOpen() != 0)
                return false;
            return LG_Calibrator_SetMonitorType(monitorType) == 0;
        }
        /// <summary>
        /// The library has no close call, so there is nothing to free.
        /// </summary>
        public void Release()
        {
        }
        public bool Measure(out float X, out float Y, out float Z)
        {
            double X1 = 0, Y1 = 0, Z1 = 0;
            // A failed read leaves X, Y and Z at 0.
            X = Y = Z = 0;
            if (LG_Calibrator_GetXYZ(ref X1, ref Y1, ref Z1, 1) != 0)
                return false;
            X = (float)X1;
            Y = (float)Y1;
            Z = (float)Z1;
            return true;
        }
        public bool Measure(out float X, out float Y, out float Z, int count) => SensorSeries.Measure(this, out X, out Y, out Z, count);
    }
}
