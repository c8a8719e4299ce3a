using System.Runtime.InteropServices;

namespace SELSALIO.Driver.SensorManager
{
    /// <summary>
    /// Passed by ref to the Startup call of Spyder3, Spyder4 and Spyder5, with the same layout as
    /// SpyderX.DCX_VendorData_S. SerialNumber is marshalled inline as exactly 8 bytes.
    /// </summary>
    public struct CV_VendorData_S
    {
        public ushort DriverVersion;
        public ushort HardwareVersion;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] SerialNumber;
    }
}
