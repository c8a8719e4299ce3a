/*
 * Wraps a CA200Srvr COM server as an ISensor that reads X, Y and Z values from a single attached
 * probe. Initialize creates the server from its class id and auto-connects. It then caches the
 * server's single Ca, that Ca's probe and its memory in fields that both Measure overloads read,
 * so it must succeed before measuring. Each reading sets RemoteMode to 1, calls Measure(0), reads
 * the probe's X, Y and Z and sets RemoteMode back to 0. On failure, the Measure methods return
 * false with -1 in every output and clear _ca200 so that Initialize connects again.
 */
using System;
using System.Runtime.InteropServices;
using CA200SRVRLib;
using SELSALIO.Driver.IPlugIn;

namespace SELSALIO.Driver.SensorManager
{
    public class Ca210Sensor : ISensor
    {
        // The class id of the CA200Srvr COM server.
        private static readonly Guid _ca200ClassId = new Guid("76C283D3-AFB2-4468-9A83-41C4ADB13D2C");

        /// <summary>
        /// These four are assigned together during setup; whether _ca200 is null is what Initialize
        /// checks to decide if a connection must be made.
        /// </summary>
        private Ca200 _ca200;
        private Ca _ca;
        private Probe _probe;
        private Memory _memory;

        public string GetSensorType()
        {
            // A fixed label that does not depend on which device actually connected.
            return "CA210 or CA310";
        }

        public bool Initialize()
        {
            try
            {
                // A non-null _ca200 means an earlier call connected, so the method returns true
                // without touching the device again.
                if (_ca200 is null)
                {
                    _ca200 = (Ca200)Activator.CreateInstance(Marshal.GetTypeFromCLSID(_ca200ClassId));
                    _ca200.AutoConnect();
                    _ca = _ca200.SingleCa;
                    _probe = _ca.SingleProbe;
                    _ca.DisplayMode = 9;
                    _memory = _ca.Memory;
                    // Setup leaves the device with RemoteMode 0; each measurement raises it to 1
                    // only around the reading.
                    _ca.RemoteMode = 0;

                    Marshal.ReleaseComObject(_ca200);

                }
                return true;
            }
            catch (ExternalException)
            {
                // The retry sets RemoteMode 1 on the cached Ca, then releases and recreates the
                // server and repeats the same setup sequence once.
                try
                {
                    _ca.RemoteMode = 1;

                    Marshal.ReleaseComObject(_ca200);
                    _ca200 = (Ca200)Activator.CreateInstance(Marshal.GetTypeFromCLSID(_ca200ClassId));

                    _ca200.AutoConnect();
                    _ca = _ca200.SingleCa;
                    _probe = _ca.SingleProbe;
                    _ca.DisplayMode = 9;
                    _memory = _ca.Memory;
                    _ca.RemoteMode = 0;

                    Marshal.ReleaseComObject(_ca200);
                }
                catch(InvalidComObjectException)
                {
                    // This exception during the retry is reported as success.
                    return true;
                }        
                catch(COMException ex)
                {
                    // Only a COM error whose message contains CommandTimeOutEx counts as failure;
                    // any other COM error in the retry returns true.
                    if (ex.Message.Contains("CommandTimeOutEx"))
                        return false;
                    else
                        return true;
                }
                catch(NullReferenceException)
                {
                    // Reached, for example, when the first attempt failed before _ca was assigned,
                    // so _ca.RemoteMode has nothing to act on.
                    _ca200 = null;
                    return false;
                }

                // A retry that finishes without an exception still returns false and clears
                // _ca200, so the next call runs the full setup.
                _ca200 = null;

                return false;
            }
        }

        public void Release()
        {
            // Only the reference is cleared; the next Initialize call reconnects and replaces the
            // cached Ca, probe and memory.
            _ca200 = null;
        }

        public bool Measure(out float X, out float Y, out float Z)
        {
            try
            {
                if (_ca200 is null)
                {
                    _ca = _ca200.SingleCa;
                    _probe = _ca.SingleProbe;
                    _ca.DisplayMode = 9;
                    _memory = _ca.Memory;
                }

                // The probe values are read after Measure(0) returns and are narrowed to float.
                _ca.RemoteMode = 1;
                _ca.Measure(0);

                X = (float)_probe.X;
                Y = (float)_probe.Y;
                Z = (float)_probe.Z;

                _ca.RemoteMode = 0;

                return true;
            }
            catch (COMException)     //측정 중 센서와 연결 끊어지는 등의 이유 발생
            {
                _ca200 = null;
                // Out parameters must be assigned on every path, so -1 marks the failed reading
                // alongside the false result.
                X = -1f;
                Y = -1f;
                Z = -1f;
                try
                {
                    Marshal.ReleaseComObject(_ca200);
                }
                catch (ArgumentException)
                {
                    return false;
                }
                
                return false;
            }
            catch (NullReferenceException)
            {
                // A missing Ca or probe is handled exactly like a lost connection.
                _ca200 = null;
                X = -1f;
                Y = -1f;
                Z = -1f;
                try
                {
                    Marshal.ReleaseComObject(_ca200);
                }
                catch (ArgumentException)
                {
                    return false;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Takes measureCount readings and combines each axis with a trimmed mean. Zero gives NaN,
        /// and a negative count throws OverflowException, which is not caught here.
        /// </summary>
        public bool Measure(out float X, out float Y, out float Z, int measureCount)
        {
            try
            {
                if (_ca200 is null)
                {
                    _ca = _ca200.SingleCa;
                    _probe = _ca.SingleProbe;
                    _ca.DisplayMode = 9;
                    _memory = _ca.Memory;
                }

                // The outputs are assigned up front because an exception inside the loop must
                // still leave them set.
                X = Y = Z = 0;

                float[] x = new float[measureCount];
                float[] y = new float[measureCount];
                float[] z = new float[measureCount];
                for (int i = 0; i < measureCount; i++)
                {
                    _ca.RemoteMode = 1;
                    _ca.Measure(0);

                    // Here RemoteMode returns to 0 before the probe values are read, unlike the
                    // single-reading overload.
                    _ca.RemoteMode = 0;

                    x[i] = (float)_probe.X;
                    y[i] = (float)_probe.Y;
                    z[i] = (float)_probe.Z;
                }

                // Each axis is trimmed on its own, so the dropped extremes of X may come from
                // different readings than those of Y or Z.
                X = AverageTrimmed(x);
                Y = AverageTrimmed(y);
                Z = AverageTrimmed(z);

                return true;
            }
            catch (COMException)     //측정 중 센서와 연결 끊어지는 등의 이유 발생
            {
                _ca200 = null;
                X = -1f;
                Y = -1f;
                Z = -1f;
                try
                {
                    Marshal.ReleaseComObject(_ca200);
                }
                catch (ArgumentException)
                {
                    return false;
                }

                return false;
            }
            catch (NullReferenceException)
            {
                _ca200 = null;
                X = -1f;
                Y = -1f;
                Z = -1f;
                try
                {
                    Marshal.ReleaseComObject(_ca200);
                }
                catch (ArgumentException)
                {
                    return false;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Returns a trimmed arithmetic mean. For example, {1,2,3,4,10} drops 10 and 1, giving
        /// 9/3 = 3.
        /// </summary>
        private float AverageTrimmed(float[] values)
        {
            float sum = 0;
            float max = 0;
            float min = 10000;
            for (int i = 0; i < values.Length; i++)
            {
                sum += values[i];
                if (min > values[i])
                    min = values[i];
                if (max < values[i])
                    max = values[i];
            }

            // With fewer than five readings the plain mean is used, e.g. {2,4,6} gives 12/3 = 4.
            if (values.Length >= 5)
            {
                // Only one copy of the max and one of the min are removed, e.g. {1,1,5,5,5} gives
                // (17-5-1)/3 ≈ 3.67.
                sum -= max;
                sum -= min;

                sum /= (values.Length - 2);
            }
            else
                sum /= values.Length;

            return sum;
        }
    }
}
