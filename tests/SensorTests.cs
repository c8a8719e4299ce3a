/*
 * Drives the ISensor classes through readings written to the file that SENSOR_READINGS names. The
 * Spyder classes fail Initialize and report zeros even with a readings file present. ACB8300 and
 * i1DisplayPro fail with no file, then succeed and measure from it. Ca210Sensor reports -1 values
 * when measured without Initialize.
 */
using System;
using System.IO;
using SELSALIO.Driver.IPlugIn;
using SELSALIO.Driver.SensorManager;
using Xunit;

namespace SELSALIO.Tests
{
    /// <summary>
    /// Every test that sets SENSOR_READINGS, the stand-in devices' readings file, is in this one
    /// class, so they run one after another; each test restores the variable it found.
    /// </summary>
    public class SensorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so each test
        /// captures the variable's earlier value and gets its own temporary file, which
        /// GetTempFileName creates empty.
        /// </summary>
        private readonly string previous = Environment.GetEnvironmentVariable("SENSOR_READINGS");
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SENSOR_READINGS", previous);
            File.Delete(file);
        }

        private void Readings(params string[] lines)
        {
            File.WriteAllLines(file, lines);
            Environment.SetEnvironmentVariable("SENSOR_READINGS", file);
        }

        /// <summary>
        /// Setting the variable to null removes it from the process environment.
        /// </summary>
        private static void NoDevice() => Environment.SetEnvironmentVariable("SENSOR_READINGS", null);

        private static void AssertXYZ(float x, float y, float z, float X, float Y, float Z)
        {
            // Float equality here is exact, so expected values must equal what the sensor's cast
            // to float produces, e.g. 95.047f.
            Assert.Equal(x, X);
            Assert.Equal(y, Y);
            Assert.Equal(z, Z);
        }

        /// <summary>
        /// One reading, then a series of five whose trimmed mean drops 10 and 1: (2 + 3 + 4) / 3.
        /// </summary>
        private void AssertMeasures(ISensor sensor)
        {
            float X, Y, Z;
            Readings("95.047 100.0 108.883");
            Assert.True(sensor.Measure(out X, out Y, out Z));
            AssertXYZ(95.047f, 100f, 108.883f, X, Y, Z);

            // Per axis, the highest and lowest readings are dropped. For Y that leaves 20, 30 and
            // 40, giving (20 + 30 + 40) / 3 = 30; Z gives 300 the same way.
            Readings("1 10 100", "2 20 200", "3 30 300", "4 40 400", "10 100 1000");
            Assert.True(sensor.Measure(out X, out Y, out Z, 5));
            AssertXYZ(3f, 30f, 300f, X, Y, Z);
        }

        [Theory]
        [InlineData(typeof(Spyder3))]
        [InlineData(typeof(Spyder4))]
        [InlineData(typeof(Spyder5))]
        [InlineData(typeof(SpyderX))]
        public void SpyderStopsAtTheLicenceCheck(Type type)
        {
            var sensor = (ISensor)Activator.CreateInstance(type);
            float X, Y, Z;
            Readings("95.047 100.0 108.883");
            // Initialize fails even with readings present, and both Measure forms then return
            // false with all three values at 0.
            Assert.False(sensor.Initialize());

            Assert.False(sensor.Measure(out X, out Y, out Z));
            AssertXYZ(0f, 0f, 0f, X, Y, Z);
            Assert.False(sensor.Measure(out X, out Y, out Z, 5));
            AssertXYZ(0f, 0f, 0f, X, Y, Z);
        }

        [Theory]
        [InlineData(typeof(ACB8300))]
        [InlineData(typeof(i1DisplayPro))]
        public void SensorInitializesMeasuresAndReleases(Type type)
        {
            // ACB8300 needs a monitor type, and 0 is passed.
            var sensor = type == typeof(ACB8300) ? new ACB8300(0) : (ISensor)new i1DisplayPro();
            NoDevice();
            Assert.False(sensor.Initialize());

            Readings("95.047 100.0 108.883");
            // The same instance that failed Initialize is initialized again, so a failed
            // Initialize can be retried.
            Assert.True(sensor.Initialize());
            AssertMeasures(sensor);
            sensor.Release();
        }

        [Fact]
        public void Ca210MeasureBeforeInitializeFails()
        {
            var sensor = new Ca210Sensor();
            float X, Y, Z;

            Assert.False(sensor.Measure(out X, out Y, out Z));
            // Ca210Sensor leaves -1 rather than 0 in X, Y and Z on failure, and its series form
            // does the same.
            AssertXYZ(-1f, -1f, -1f, X, Y, Z);
            Assert.False(sensor.Measure(out X, out Y, out Z, 5));
            AssertXYZ(-1f, -1f, -1f, X, Y, Z);
        }
    }
}
