// Stand-in for the interop types of the CA-210/CA-310 colorimeter's COM server (CA200Srvr), which
// is not on this machine. Only the members that Ca210Sensor uses are declared. Mono has no COM, so
// nothing creates these types here: Ca210Sensor.Initialize cannot get past
// Marshal.GetTypeFromCLSID on this machine.
namespace CA200SRVRLib
{
    public interface Ca200
    {
        Ca SingleCa { get; }
        void AutoConnect();
    }

    public interface Ca
    {
        Probe SingleProbe { get; }
        Memory Memory { get; }
        int DisplayMode { get; set; }
        int RemoteMode { get; set; }
        void Measure(int mode);
    }

    public interface Probe
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }

    public interface Memory
    {
    }
}
