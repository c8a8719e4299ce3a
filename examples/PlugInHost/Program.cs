/*
 * Loads the sensor and camera plug-in assemblies from the executable's own folder and creates
 * every class in them that implements CommonInterface. Each plug-in gets PrintEvent as its event
 * handler and is then initialized once with each of the three assemblies. The first argument picks
 * one of two paths. "sensors" sends SENSOR_COLLECTION to the sensor plug-ins and exercises each
 * ISensor that comes back in the request's Data. "camera" sends the named feature and optional
 * command to the camera plug-ins and prints the Result left on the same request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SELSALIO.Driver.IPlugIn;

namespace PlugInHost
{
    /// <summary>
    /// Example of the host's part: loads the two plug-ins, prints every event they raise and sends
    /// them the request given on the command line.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Accepts "sensors" alone or "camera" with at least a feature. For example, "camera"
            // by itself fails because args.Length is below 2, and any other first word fails at
            // once with exit code 1.
            if (args.Length == 0 || (args[0] != "sensors" && (args[0] != "camera" || args.Length < 2)))
            {
                Console.WriteLine("usage: PlugInHost.exe sensors | camera <feature> [command]");
                return 1;
            }

            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            Assembly sensorAssembly = Assembly.LoadFrom(Path.Combine(folder, "SELSALIO.Driver.SensorManager.dll"));
            Assembly cameraAssembly = Assembly.LoadFrom(Path.Combine(folder, "SELSALIO.Driver.CameraManager.dll"));
            Assembly[] assemblies = { typeof(CommonInterface).Assembly, sensorAssembly, cameraAssembly };

            List<CommonInterface> plugIns = new List<CommonInterface>();
            foreach (Type type in sensorAssembly.GetTypes().Concat(cameraAssembly.GetTypes()))
            {
                if (type.IsClass && typeof(CommonInterface).IsAssignableFrom(type))
                {
                    CommonInterface plugIn = (CommonInterface)Activator.CreateInstance(type);
                    // The handler is attached before Initialize, so events raised while
                    // initializing are printed too.
                    plugIn.OnDriverEventOccurred += PrintEvent;
                    // Every plug-in sees every assembly, including the one that defines
                    // CommonInterface, so it can look for the types it needs in any of them.
                    foreach (Assembly assembly in assemblies)
                        plugIn.Initialize(assembly);
                    plugIns.Add(plugIn);
                }
            }

            CommonEventArgs request = new CommonEventArgs();
            if (args[0] == "sensors")
            {
                request.Feature = "SENSOR_COLLECTION";
                Send(plugIns, sensorAssembly, request);
                // The plug-in answers by writing into this same request object. If none sets Data,
                // it stays null and the loop runs over an empty array; Data of any other type
                // makes the cast throw.
                foreach (ISensor sensor in (IEnumerable<ISensor>)request.Data ?? new ISensor[0])
                    TrySensor(sensor);
            }
            else
            {
                request.Feature = args[1];
                request.Data = 0;
                request.Command = args.Length > 2 ? args[2] : null;
                Send(plugIns, cameraAssembly, request);
                Console.WriteLine($"Result: {Describe(request.Result)}");
            }
            return 0;
        }

        static void Send(List<CommonInterface> plugIns, Assembly assembly, CommonEventArgs request)
        {
            // Only plug-ins whose type is defined in the given assembly receive the request, so
            // sensor requests never reach the camera plug-in and the reverse.
            foreach (CommonInterface plugIn in plugIns.Where(p => p.GetType().Assembly == assembly))
                plugIn.Request(request);
        }

        static void TrySensor(ISensor sensor)
        {
            float X, Y, Z;
            try
            {
                Console.WriteLine($"{sensor.GetType().Name}: GetSensorType \"{sensor.GetSensorType()}\"");
                // A false from Initialize does not stop the later steps: both Measure calls still
                // run and print whatever their out values hold. An exception at any step skips the
                // rest, Release included.
                Console.WriteLine($"  Initialize: {sensor.Initialize()}");
                bool measured = sensor.Measure(out X, out Y, out Z);
                Console.WriteLine($"  Measure: {measured} {X} {Y} {Z}");
                measured = sensor.Measure(out X, out Y, out Z, 5);
                Console.WriteLine($"  Measure 5: {measured} {X} {Y} {Z}");
                sensor.Release();
                Console.WriteLine("  Release: done");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  {ex.GetType().Name}: {ex.Message}");
            }
        }

        static void PrintEvent(object sender, CommonEventArgs e)
        {
            Console.WriteLine($"Event: {e.Source} -> {e.Destination}, {e.EventTarget}, Feature \"{e.Feature}\", Data {Describe(e.Data)}, Result {Describe(e.Result)}");
        }

        /// <summary>
        /// Byte arrays are shown by length and other sequences of reference types by their element
        /// type names, e.g. "[ACB8300, i1DisplayPro]". A string is not an IEnumerable&lt;object&gt;
        /// because char is a value type, so it falls through to ToString. Null gives "null".
        /// </summary>
        static string Describe(object o)
        {
            if (o is byte[] bytes)
                return $"{bytes.Length} bytes";
            if (o is IEnumerable<object> items)
                return $"[{string.Join(", ", items.Select(i => i.GetType().Name))}]";
            return o?.ToString() ?? "null";
        }
    }
}
