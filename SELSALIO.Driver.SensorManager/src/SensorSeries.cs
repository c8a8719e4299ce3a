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
            float[] numArray1 = new float[count];
            float[] numArray2 = new float[count];
            float[] numArray3 = new float[count];
            // A failed read aborts the whole series. The outputs stay 0 and no partial average is
            // returned.
            for (int index = 0; index < count; ++index)
            {
                if (!sensor.Measure(out numArray1[index], out numArray2[index], out numArray3[index]))
                    return false;
            }
            X = SpyderX.AverageTrimmed(numArray1);
            Y = SpyderX.AverageTrimmed(numArray2);
            Z = SpyderX.AverageTrimmed(numArray3);
            return true;
        }
    }
}
