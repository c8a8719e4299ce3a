using SELSALIO.Driver.IPlugIn;
namespace SELSALIO.Driver.SensorManager
{
    /// <summary>
    /// Series reading for the sensors whose library takes one reading per call: count single
    /// readings, each axis combined as the Spyder classes combine theirs.
    /// </summary>
    internal static class SensorSeries
    {
        public static bool Measure(ISensor sensor, out float X, out float Y, out float Z, int count)
        {
            X = Y = Z = 0;
            float[] x = new float[count];
            float[] y = new float[count];
            float[] z = new float[count];
            // A failed read aborts the whole series. The outputs stay 0 and no partial average is
            // returned.
            for (int index = 0; index < count; ++index)
            {
                if (!sensor.Measure(out x[index], out y[index], out z[index]))
                    return false;
            }
            X = SpyderX.AverageTrimmed(x);
            Y = SpyderX.AverageTrimmed(y);
            Z = SpyderX.AverageTrimmed(z);
            return true;
        }
    }
}
