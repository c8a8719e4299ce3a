/*
 * Defines the shared contract between a host and its driver plug-ins. Routing enums name the
 * modules, targets and command kinds. CommonEventArgs carries each request and its answer. Static
 * classes supply the exact strings and integer codes that sender and receiver compare. Plug-ins
 * implement CommonInterface to receive requests through Request and report back through
 * OnDriverEventOccurred. Sensors expose a separate ISensor contract.
 */
using System.Reflection;
using System.Threading;

namespace SELSALIO.Driver.IPlugIn
{
    /// <summary>
    /// Defines the kinds of event command; nothing in this file refers to it.
    /// </summary>
    public enum EventCommandType
    {
        CMD_GetValue,
        CMD_SetValue,
        CMD_Response,
        CMD_NA
    }

    /// <summary>
    /// Only UI_UPDATE lacks the Target_ prefix, and Target_Resonse is used as spelled.
    /// </summary>
    public enum EventTarget
    {
        Target_Registration,
        Target_Display,
        Target_Camera,
        Target_Sensor,
        Target_DB,
        Target_Resonse,
        Target_NA,
        UI_UPDATE
    }

    /// <summary>
    /// Supplies the Source and Destination values of CommonEventArgs; only these three modules can
    /// be addressed.
    /// </summary>
    public enum EventModule
    {
        MD_Sensor_Manager,
        MD_UI_Manager,
        MD_Camera_Manager
    }

    /// <summary>
    /// Travels in CommonEventArgs.WallInfo. This type does not check that curRowIdx and curColIdx
    /// stay below row and col.
    /// </summary>
    public class DisplayWallInfo
    {        
        public int curRowIdx;
        public int curColIdx;
        public int row;
        public int col;
        public double width;
        public double height;
        public int ImageIdx;
    }

    /// <summary>
    /// The one request/answer object between the host and the plug-ins. Each instance carries its
    /// own WaitingHandle, which a handler sets once the answer is written.
    /// </summary>
    public class CommonEventArgs : System.EventArgs
    {
        public EventModule Source;
        public EventModule Destination;
        public EventTarget EventTarget;
        /// <summary>
        /// Feature and Command are plain strings filled from the constant classes below. A mistyped
        /// literal compiles and simply fails to match.
        /// </summary>
        public string Feature;
        public string Command;
        /// <summary>
        /// Data, Result and Result2 are typed as object, so the receiver must cast them to the type
        /// the sender boxed.
        /// </summary>
        public object Data;
        public object Result;
        public object Result2;
        public DisplayWallInfo WallInfo;
        /// <summary>
        /// Each instance starts unsignalled, so a thread that waits on it blocks until a handler
        /// calls Set. AutoResetEvent lets one waiter through per Set and then resets itself.
        /// </summary>
        public AutoResetEvent WaitingHandle = new AutoResetEvent(false);
    }


    /// <summary>
    /// Every field is an int, so patterns are chosen by index.
    /// </summary>
    public class UniformityPatternInfo
    {
        public int patternTypeIndex;
        public int patternNumberIndex;
        public int patternDirectionIndex;
        public int patternColorIndex;
        public int BackgroundColorIndex;
        public int positionX;
        public int positionY;
        public int width;
        public int height;
    }

    /// <summary>
    /// The colour values are held as strings, so any arithmetic needs a parse first.
    /// </summary>
    public class UniformityCalibrationValue
    {
        public int col;
        public int row;
        public int direction;
        public int positionIdx;
        public string valueRed;
        public string valueGreen;
        public string valueBlue;
     }

    /// <summary>
    /// Command strings for adding, deleting, updating and initialising the device list.
    /// </summary>
    public static class DataControlCommand
    {
        public const string ADD_NEW_DEVICE = "AddNewDevice";
        public const string DELETE_DEVICE = "DeleteDevice";
        public const string UPDATE_DEVICE_INFO = "UpdateDeviceInfo";
        public const string INIT_DEVICE_LIST = "InitDeviceList";
    }

    public static class DisplayControlCommand
    {
        public const string PATTERN_NEXT = "Next";
        public const string PATTERN_LEVEL9 = "Level9";
        public const string PATTERN_LEVEL17 = "Level17";
        public const string PATTERN_LEVEL33 = "Level33";
        public const string GAMMA_SEND = "Send";
        /// <summary>
        /// These values are compared exactly as written, so "Unifomity" has to be kept in this
        /// spelling.
        /// </summary>
        public const string PATTERN_UNIFOMITY_SEND = "UnifomitySend";
        public const string PATTERN_UNIFOMITY_CHECK = "UnifomityCheck";
        public const string PATTERN_UNIFOMITY_RESET = "UnifomityReset";
        public const string PATTERN_POINT_IDX = "PointIdx";
        public const string REMOTE_POWER = "Power";
        public const string REMOTE_MONITORON = "Monitoron";
        public const string REMOTE_MONITOROFF = "Monitoroff";
        public const string REMOTE_EXIT = "Exit";
        public const string PICTURE_VIVID = "Vivid";
        public const string PICTURE_STANDARD = "Standard";
        public const string PICTURE_CINEMA = "Cinema";
        public const string REMOTE_CONTROL_LOCK_OFF = "KeyLockOff";
        public const string REMOTE_CONTROL_LOCK_ON = "KeyLockOn";
    }

    /// <summary>
    /// Feature names for camera requests; WBS_MEASURE is "Measure".
    /// </summary>
    public static class CameraControlFeatures
    {
        public const string WBS_OPEN = "Open";
        public const string WBS_CLOSE = "Close";
        public const string WBS_LIVE_VIEW = "LiveView";
        public const string WBS_CAMERA_SETUP = "CameraSetup";
        public const string WBS_DETECT_MONITOR = "DetectMonitor";
        public const string WBS_DETECT_REFLECT = "DetectReflect";
        public const string WBS_MEASURE = "Measure";
        public const string WBS_UPDATE_SHM = "UpdateSHM";
        public const string WBS_DETECT_MONITOR_MULTI = "DetectMonitorMulti";
        public const string WBS_DETECT_REFLECT_ADAPTIVE = "DetectReflectAdaptive";
    }

    public static class CameraManagerObject
    {
        /*Camera result*/
        public const int WBS_RETURN_OK = 0x00;
        /// <summary>
        /// ~0x00 is -1, so the error codes run -1, -2, ... -14 (-0x0E) and then -15. Only
        /// WBS_RETURN_OK is zero.
        /// </summary>
        public const int WBS_RETURN_CAMERA_ERROR = ~0x00;
        public const int WBS_RETURN_CAMERA_REBOOT = -0x02;
        public const int WBS_RETURN_CAMERA_LOW_BATTERY = -0x03;
        public const int WBS_RETURN_CAMERA_PARAMETER_ERROR = -0x04;
        public const int WBS_RETURN_WALL_GUIDELINE_ERROR = -0x05;
        public const int WBS_RETURN_WALL_ANGLE_ERROR = -0x06;
        public const int WBS_RETURN_WALL_DETECT_ERROR = -0x07;
        public const int WBS_RETURN_WALL_REFLECT_ERROR = -0x08;
        public const int WBS_RETURN_UNKNOWN_ERROR = -0x09;
        public const int WBS_RETURN_BUSY = -0x0A;
        public const int WBS_RETURN_INPUT_ERROR = -0x0B;
        public const int WBS_RETURN_CAMERA_UNSUPPORT_LENS = -0x0C;
        public const int WBS_RETURN_CAMERA_FOCAL_LENGTH_ERROR = -0x0D;
        public const int WBS_RETURN_CAMERA_NOT_AUTO_FOCUS = -0x0E;
        /// <summary>
        /// Written in decimal, this code continues the sequence right after -0x0E, which is -14.
        /// </summary>
        public const int WBS_RETURN_NO_MONITOR = -15;
    }

    public static class SensorControlCommand
    {
        /// <summary>
        /// Note the lower-case first letter, which differs from the other command strings.
        /// </summary>
        public const string GET_SENSOR_LIST = "getSensorList";
    }

    /// <summary>
    /// Gain update commands for single channels (R, G, B), for channel pairs, and for all channels
    /// at once, plus read, pattern and reset commands.
    /// </summary>
    public static class IREControlCommand
    {
        public const string IRE_RGAIN_UPDATE = "IRERgainUpdate";
        public const string IRE_GGAIN_UPDATE = "IREGgainUpdate";
        public const string IRE_BGAIN_UPDATE = "IREBgainUpdate";
        public const string IRE_RGGAIN_UPDATE = "IRERGgainUpdate";
        public const string IRE_RBGAIN_UPDATE = "IRERBgainUpdate";
        public const string IRE_GBGAIN_UPDATE = "IREGBgainUpdate";
        public const string IRE_ALLGAIN_UPDATE = "IREALLgainUpdate";
        public const string IRE_ALLGAIN_READ = "IREALLSetRead";
        public const string IRE_PATTERN_ON = "IREPatternOn";
        public const string IRE_PATTERN_OFF = "IREPatternOff";
        public const string IRE_RESET_ALL = "IREAllReset";
    }

    /// <summary>
    /// "Time Out" contains a space, so a comparison against it must include the space.
    /// </summary>
    public static class CommonControlCommand
    {
        public const string CONTROL_ON = "On";
        public const string CONTROL_OFF = "Off";
        public const string CONTROL_ASK = "Ask";

        public const string LOW_MODEL_WC_CHECK = "Low_WC";
        public const string WEBOS_MODEL_WC_CHECK = "webOS_WC";
        public const string UNIFORMITY_MODEL_WC_CHECK = "Unifromity_WC";

        public const string RESULT_OK = "OK";
        public const string RESULT_NG = "NG";
        public const string RESULT_TIME_OUT = "Time Out";
    }

    /// <summary>
    /// Initialize receives an Assembly and Request receives a CommonEventArgs. Answers can come
    /// back through OnDriverEventOccurred, or by writing into the args and setting their
    /// WaitingHandle.
    /// </summary>
    public interface CommonInterface
    {
        event System.EventHandler<CommonEventArgs> OnDriverEventOccurred;

        void Initialize(Assembly assembly);
        void Request(CommonEventArgs request);
    }

    public interface ISensor
    {
        string GetSensorType();
        bool Initialize();
        void Release();
        /// <summary>
        /// The bool return reports success, and the readings come back through the out parameters.
        /// The second overload also takes a count.
        /// </summary>
        bool Measure(out float X, out float Y, out float Z);
        bool Measure(out float X, out float Y, out float Z, int count);
    }
}
