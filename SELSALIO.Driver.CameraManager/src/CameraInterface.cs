/*
 * Routes camera requests to the native camera wrapper and sends the data it produces back out as
 * UI events. Initialize must run first: it scans the given assembly and creates the
 * CameraWBService when a type's full name contains the configured service name. Request runs each
 * call on a new thread and blocks on the request's WaitingHandle until ThreadHandle sets it or 30
 * seconds pass, and the caller then reads the outcome from request.Result. Data flowing the other
 * way enters through Response, which stamps routing fields and raises OnDriverEventOccurred on
 * whatever thread called it.
 */
using SELSALIO.Driver.IPlugIn;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace SELSALIO.Driver.CameraManager
{
    // 외부 DLL과 통신하기위한 인터페이스
    public class CameraInterface : CommonInterface
    {
        //카메라 매니저 이벤트 핸들러
        public event EventHandler<CommonEventArgs> OnDriverEventOccurred;

        private string interfaceName;
        /// <summary>
        /// Substring matched against each type's FullName in Initialize.
        /// </summary>
        private string serviceTypeName;
        /// <summary>
        /// Created by Initialize; every feature branch in ThreadHandle calls into it, so Initialize
        /// must run before the first Request.
        /// </summary>
        private CameraWBService wbService;

        public CameraInterface()
        {
            // Format with an empty argument array returns the looked-up string as it is, provided
            // it holds no format items; a string with one would throw FormatException here.
            interfaceName = string.Format(lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(0), new object[0]);
            serviceTypeName = string.Format(lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(86), new object[0]);
        }
        public void Initialize(Assembly assembly)
        {
            // GetTypes throws ReflectionTypeLoadException when some types cannot be loaded, and
            // Initialize does not catch it.
            var types = assembly.GetTypes();
            foreach (var type in types)
            {
                // Any type whose full name contains the service name counts, and each match
                // replaces wbService with a fresh instance; with no match the field keeps its
                // previous value.
                if (type.FullName.Contains(serviceTypeName))
                {
                    this.wbService = new CameraWBService(this);
                }
            }
        }

        /// <summary>
        /// The caller is blocked for up to 30000 ms (30 s), and Request does not report whether the
        /// wait timed out, so on a timeout the request thread keeps running and Result holds
        /// whatever it had.
        /// </summary>
        public void Request(CommonEventArgs request)
        {
            try
            {
                // 외부 dll Task 함수 처리
                Thread thread = new Thread(() => ThreadHandle(request));
                // This is a new foreground thread for each request; if Feature matches no branch
                // in ThreadHandle, the handle is never set and the caller waits the full 30
                // seconds.
                thread.Start();
                request.WaitingHandle.WaitOne(30000);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Feature is checked against each looked-up name with independent if blocks. The combined
        /// branches first call WBS_OpenControl, which returns 0 without a native call once the
        /// camera is open, and stop at the first non-zero status. Each branch sets WaitingHandle
        /// before leaving, which releases Request.
        /// </summary>
        private void ThreadHandle(CommonEventArgs o)
        {
            // 외부 dll Logic 함수 처리
            #region WBS_OpenControl
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(120))
            {
                // Data is passed through unchanged; WBS_OpenControl casts it to int for the native
                // open.
                o.Result = wbService.WBS_OpenControl(o.Data);
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_CloseControl
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(132))
            {
                // Only this branch ends the opened state; the other branches leave the camera open
                // for later requests.
                o.Result = wbService.WBS_CloseControl();
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_LiveView_Control
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(146))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                // Result holds a boxed int here, so the cast unboxes it; any non-zero status
                // releases the caller without running the second step.
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                // This calls this class's own WBS_LiveViewControl, which also starts or stops
                // streaming of shared memory frames.
                o.Result = WBS_LiveViewControl(o);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_CameraSetup_Control
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(166))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.Result = wbService.WBS_CameraSetupControl();
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_Calibration_Control
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(192))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                // The whole request is passed on, since it carries the wall layout and the current
                // row and column indices.
                o.Result = wbService.WBS_DetectMonitorControl(o);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_DetectReflect_Control
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(222))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.Result = wbService.WBS_DetectReflectControl();
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_Measure_Control
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(252))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                // Measurement runs twice inside WBS_MeasureControl, and the status left here is
                // from the second run.
                o.Result = wbService.WBS_MeasureControl(o);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_DetectMonitorMultiControl
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(270))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.Result = wbService.WBS_DetectMonitorMultiControl(o);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
            #region WBS_DetectReflectAdaptiveControl
            if (o.Feature == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(310))
            {
                o.Result = wbService.WBS_OpenControl(o.Data);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.Result = wbService.WBS_DetectReflectAdaptiveControl(o);
                if ((int)o.Result != 0)
                {
                    o.WaitingHandle.Set();
                    return;
                }
                o.WaitingHandle.Set();
            }
            #endregion
        }
        /// <summary>
        /// The native live view is started with 1 when Command equals the looked-up start name, and
        /// stopped with 0 for any other Command, including null. The shared memory worker is
        /// started or cancelled whatever status the native call returns, and that status becomes
        /// Result.
        /// </summary>
        private int WBS_LiveViewControl(CommonEventArgs o)
        {
            int num = 0;
            // 리얼뷰 startup
            if (o.Command == lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(356))
            {
                num = this.wbService.WBS_LiveViewControl(1);
                this.wbService.UpdateSharedData(true);
            }
            // 리얼뷰 cancel
            else
            {
                num = this.wbService.WBS_LiveViewControl(0);
                this.wbService.UpdateSharedData(false);
            }
            return num;
        }
        // 이벤트 처리 함수
        public void Response(CommonEventArgs eventInfo)
        {
            // Routing fields are overwritten on every call, so each event goes from the camera
            // manager to the UI manager as a UI update, whatever the caller set.
            eventInfo.Source = EventModule.MD_Camera_Manager;
            eventInfo.Destination = EventModule.MD_UI_Manager;
            eventInfo.EventTarget = EventTarget.UI_UPDATE;
            RaiseEvent(eventInfo);
        }
        private void RaiseEvent(CommonEventArgs e)
        {
            // Handlers run synchronously on the calling thread, which is the background worker
            // during live view and the request thread after a command. With no subscribers nothing
            // happens.
            this.OnDriverEventOccurred?.Invoke(this, e);
        }
    }
}
