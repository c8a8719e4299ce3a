/*
 * Checks SensorInterface's reply to SENSOR_COLLECTION: which ISensor classes it finds in an
 * assembly and in what order, how later Initialize calls change the list, and that a different
 * feature gets no reply.
 */
using System.Collections.Generic;
using System.Linq;
using SELSALIO.Driver.IPlugIn;
using SELSALIO.Driver.SensorManager;
using Xunit;

namespace SELSALIO.Tests
{
    public class SensorInterfaceTests
    {
        private static List<CommonEventArgs> Collect(SensorInterface plugIn, string feature)
        {
            var events = new List<CommonEventArgs>();
            // The handler is attached before Request, so the returned list holds every event
            // raised while the request ran.
            plugIn.OnDriverEventOccurred += (sender, e) => events.Add(e);
            plugIn.Request(new CommonEventArgs { Feature = feature });
            return events;
        }

        [Fact]
        public void SensorCollectionAnswersWithTheFiveSensors()
        {
            var plugIn = new SensorInterface();
            plugIn.Initialize(typeof(ISensor).Assembly);

            var e = Assert.Single(Collect(plugIn, "SENSOR_COLLECTION"));

            Assert.Equal(EventModule.MD_Sensor_Manager, e.Source);
            Assert.Equal(EventModule.MD_UI_Manager, e.Destination);
            Assert.Equal(EventTarget.Target_Resonse, e.EventTarget);
            var sensors = Assert.IsAssignableFrom<IEnumerable<ISensor>>(e.Data);
            // Assert.Equal compares the two sequences element by element, so the order of the
            // types matters as well as which ones are present.
            Assert.Equal(new[] { typeof(Spyder5), typeof(SpyderX), typeof(ACB8300), typeof(i1DisplayPro), typeof(Ca210Sensor) },
                         sensors.Select(s => s.GetType()));
        }

        [Fact]
        public void AssemblyWithoutISensorLeavesTheListAsItWas()
        {
            var plugIn = new SensorInterface();
            plugIn.Initialize(typeof(SensorInterface).Assembly);
            // This Data object is kept and checked again after more Initialize calls. Its count
            // growing from 0 to 5 shows that the reply hands out a live collection, filled by the
            // sensor assembly and left at 5 by a rescan of an assembly without sensors.
            var sensors = (IEnumerable<ISensor>)Assert.Single(Collect(plugIn, "SENSOR_COLLECTION")).Data;
            Assert.Empty(sensors);

            plugIn.Initialize(typeof(ISensor).Assembly);
            plugIn.Initialize(typeof(SensorInterface).Assembly);
            Assert.Equal(5, sensors.Count());
        }

        [Fact]
        public void OtherFeatureIsNotAnswered()
        {
            var plugIn = new SensorInterface();
            plugIn.Initialize(typeof(ISensor).Assembly);

            // GET_SENSOR_LIST is a different feature from SENSOR_COLLECTION, and the test expects
            // it to raise no event.
            Assert.Empty(Collect(plugIn, SensorControlCommand.GET_SENSOR_LIST));
        }
    }
}
