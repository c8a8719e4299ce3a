using System;
using System.Runtime.InteropServices;
using SELSALIO.Driver.IPlugIn;
namespace SELSALIO.Driver.SensorManager
{
    /// <summary>
    /// ISensor over the native i1d3SDK.dll, on its first device. A native int result counts as
    /// success only when it equals 0; any other value makes the method return false.
    /// </summary>
    public class i1DisplayPro : ISensor
    {
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3Initialize();
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint i1d3GetNumberOfDevices();
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3GetDeviceHandle(uint index, out IntPtr handle);
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3DeviceOpen(IntPtr handle);
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3MeasureXYZ(IntPtr handle, ref i1d3XYZ_t xyz);
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3DeviceClose(IntPtr handle);
        [DllImport("ExternalLibrary\\i1d3SDK.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int i1d3Destroy();

        private IntPtr handle;

        public string GetSensorType()
        {
            return "i1Display Pro";
        }
        /// <summary>
        /// Opens device 0 when the library finds one.
        /// </summary>
        public bool Initialize()
        {
            if (i1d3Initialize() != 0 || i1d3GetNumberOfDevices() == 0)
                return false;
            if (i1d3GetDeviceHandle(0, out handle) != 0)
                return false;
            return i1d3DeviceOpen(handle) == 0;
        }
        public void Release()
        {
            i1d3DeviceClose(handle);
            i1d3Destroy();
        }
        public bool Measure(out float X, out float Y, out float Z)
        {
            i1d3XYZ_t xyz = new i1d3XYZ_t();
            // A failed read leaves X, Y and Z at 0.
            X = Y = Z = 0;
            if (i1d3MeasureXYZ(handle, ref xyz) != 0)
                return false;
            X = (float)xyz.X;
            Y = (float)xyz.Y;
            Z = (float)xyz.Z;
            return true;
        }
        public bool Measure(out float X, out float Y, out float Z, int count) => SensorSeries.Measure(this, out X, out Y, out Z, count);
        /// <summary>
        /// Passed by ref to i1d3MeasureXYZ, so field order and types must match the native layout.
        /// </summary>
        public struct i1d3XYZ_t
        {
            public double X;
            public double Y;
            public double Z;
        }
    }
}
