/*
 * Makes a fixed set of sensor implementations available to the rest of the program through an
 * event-based request and response. Initialize fills the list only if the given assembly has a
 * type whose full name contains the ISensor interface name. Request answers only the
 * SENSOR_COLLECTION feature by attaching the list and raising OnDriverEventOccurred, addressed
 * from the sensor manager to the UI manager. Any other feature gets no response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELSALIO.Driver.IPlugIn;
using System.Reflection;

namespace SELSALIO.Driver.SensorManager
{
    public class SensorInterface : CommonInterface
    {
        /// <summary>
        /// Raised synchronously from Request, with the same args object the caller passed in.
        /// </summary>
        public event EventHandler<CommonEventArgs> OnDriverEventOccurred;

        /// <summary>
        /// Holds "v" followed by the executing assembly's version, such as v1.0.0.0.
        /// </summary>
        private string _sensor_manager_VersionInfo;

        private string _targetInterfaceName;

        private List<ISensor> _sensorList;

        /* ------------------------------------------------------------------------------------ */
        /*
        Constructors
        */
        /* ------------------------------------------------------------------------------------ */
        public SensorInterface()
        {
            _sensor_manager_VersionInfo = $"v{Assembly.GetExecutingAssembly().GetName().Version}";

            _targetInterfaceName = "SELSALIO.Driver.IPlugIn.ISensor";

            _sensorList = new List<ISensor>();
        }

        /* ------------------------------------------------------------------------------------ */
        /*
        Public Methods
        */
        /* ------------------------------------------------------------------------------------ */
        public void Initialize(Assembly assembly)
        {
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                // This is a substring test, so any type name containing the interface name
                // matches; clearing first keeps repeated matches from duplicating entries. If
                // nothing matches, the list keeps its earlier contents.
                if (type.FullName.Contains(_targetInterfaceName))
                {
                    _sensorList.Clear();
                    _sensorList.Add(new Spyder5());
                    _sensorList.Add(new SpyderX());
                    _sensorList.Add(new ACB8300(0));
                    _sensorList.Add(new i1DisplayPro());
                    _sensorList.Add(new Ca210Sensor());
                }
            }
        }

        public void Request(CommonEventArgs request)
        {
            // The comparison is ordinal and case-sensitive, so any other spelling is ignored
            // without a response.
            if (request.Feature == "SENSOR_COLLECTION")
            {
                // The list instance itself is handed over, so a later Initialize that clears and
                // refills it changes what the receiver holds.
                request.Data = _sensorList;

                Response(request);
            }
        }

        /* ------------------------------------------------------------------------------------ */
        /*
        Event
        */

        private void Response(CommonEventArgs response)
        {
            // The routing fields are overwritten on the request object, so the caller's args
            // travel back as the response.
            response.Source = EventModule.MD_Sensor_Manager;

            response.Destination = EventModule.MD_UI_Manager;

            response.EventTarget = EventTarget.Target_Resonse;

            InvokeDriverEvent(response);
        }

        private void InvokeDriverEvent(CommonEventArgs o)
        {
            // With no subscribers, the null-conditional call does nothing and the response is
            // dropped.
            OnDriverEventOccurred?.Invoke(this, o);
        }
    }
}
