/*
 * Wraps the native camera library and republishes the data it leaves in a named shared memory
 * mapping. Each command wrapper calls its native function and then reads an 800-byte header and a
 * 720000-byte image from the mapping once, sending both through CameraInterface.Response. Live
 * view instead starts a BackgroundWorker that opens the mapping and republishes both buffers in a
 * loop until it is cancelled. The opened state is a static flag, so WBS_OpenControl and
 * WBS_CloseControl guard the native open and close across all instances, and the same two buffer
 * arrays are reused by every read and handed out in every event.
 */
using SELSALIO.Driver.IPlugIn;
using System;
using System.ComponentModel;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;

namespace SELSALIO.Driver.CameraManager
{
    /// <summary>
    /// Thin wrappers over the native library. Each returns the native status, where 0 means success
    /// as the open check assumes. If a native call or its argument throws, the exception is
    /// swallowed and the wrapper returns WBS_RETURN_UNKNOWN_ERROR, or the earlier status when it
    /// throws after that.
    /// </summary>
    public class CameraWBService
    {
        // Declaration
        #region
        // 외부 dll 함수 등록
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_Open", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WBS_Open(IntPtr hWnd, int camera);
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_LiveView", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_LiveView(int control);
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_CameraSetup", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_CameraSetup();
        /// <summary>
        /// WallInfo is passed by value; with Pack = 1 its layout is two ints then two doubles, 24
        /// bytes, and it has to match what the native side reads.
        /// </summary>
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_DetectMonitor", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_DetectMonitor(WallInfo wallInfo, int curRowIdx, int curColIdx);
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_DetectReflect", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_DetectReflect();
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_Measure", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_Measure(WallInfo wallInfo);
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_Close", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_Close();
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_DetectMonitorMulti", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_DetectMonitorMulti(WallInfo wallInfo, int imageIdx);
        [DllImport("lgwbservice.dll", EntryPoint = "WBS_DetectReflectAdaptive", CallingConvention = CallingConvention.Cdecl)]
        private static extern int WBS_DetectReflectAdaptive();

        /// <summary>
        /// The window handle comes back as an int, which WBS_OpenControl widens to IntPtr; with a
        /// null class name Windows matches by title alone and returns 0 when no window has that
        /// title.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string className, string windowName);

        // 멤버 변수, 객체 선언
        private string windowTitle;
        private MemoryMappedFile sharedMemory;
        /// <summary>
        /// Only CreateSharedMemory sets this, with a view spanning the mapping it creates.
        /// </summary>
        private MemoryMappedViewAccessor sharedMemoryAccessor;
        private CameraInterface cameraInterface;
        private BackgroundWorker sharedDataWorker;
        /// <summary>
        /// Because the flag is static, a second instance sees the camera as already open and skips
        /// WBS_Open.
        /// </summary>
        private static bool isOpened;

        /// <summary>
        /// Both arrays are allocated once and overwritten in place by every read; handlers receive
        /// these same references, so data they keep changes on the next read.
        /// </summary>
        private byte[] headerBuffer;
        private byte[] imageBuffer;

        // 현재 디바이스 상태 정보 연동 구조체
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CurrentInfo
        {
            public int rowIdx;
            public int colIdx;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct WallInfo
        {
            public int row;
            public int col;
            public double width;
            public double height;
        }

        #endregion
        // 카메라 정보 연동 클래스
        public class WallSettingInfo
        {
            public int row;
            public int col;
            public double width;
            public double height;
        }

        // 현재 카메라 선택 정보 연동 클래스
        public class CurDeviceInfo
        {
            public int rowIdx;
            public int colIdx;
        }
        // API Fuctions
        #region       
        // 클래스 생성자 함수
        public CameraWBService(CameraInterface handle)
        {
            windowTitle = string.Format(lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(364), new object[0]);
            // DoWork is attached once, here, so each RunWorkerAsync runs a single streaming loop.
            sharedDataWorker = new BackgroundWorker();
            InitializeBuffers();
            cameraInterface = handle;
            // CancelAsync throws InvalidOperationException unless this is set, so
            // UpdateSharedData(false) depends on it.
            sharedDataWorker.WorkerSupportsCancellation = true;
            sharedDataWorker.DoWork += new DoWorkEventHandler(SharedDataWorker_DoWork);
        }

        // 초기화 함수
        private void InitializeBuffers()
        {
            // The sizes match ReadBuffers: the header is at offset 0 for 800 bytes and the image
            // at offset 800 for 720000 bytes, so the mapping must hold at least 720800 bytes.
            headerBuffer = new byte[800];
            imageBuffer = new byte[720000];
        }

        // 카메라 오픈 함수
        public int WBS_OpenControl(Object Data)
        {
            // Returns 0 without touching the native library when the camera is already open, so
            // each combined feature can call this first.
            int num = 0;
            try
            {
                // If Data is null or not a boxed int, the cast throws and the unknown error code
                // is returned.
                if (!isOpened)
                {
                    // 외부 dll 처리 함수
                    num = WBS_Open(new IntPtr(FindWindow(null, lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(456))), (int)Data);
                    // Only a 0 status marks the camera open; any other status is returned, and the
                    // next request tries WBS_Open again.
                    if (num == 0)
                    {
                        isOpened = true;
                        Thread.Sleep(10);
                    }
                }
            }
            catch (AccessViolationException) { num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR; }
            catch (Exception) { num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR; }
            return num;
        }

        // 카메라 클로즈 함수
        public int WBS_CloseControl()
        {
            int num = 0;
            try
            {
                // When nothing is open this returns 0 without a native call.
                if (isOpened)
                {
                    // 외부 dll 처리 함수
                    num = WBS_Close();
                    // The flag clears once WBS_Close returns, whatever status it gives; if the
                    // call throws, the flag stays set.
                    isOpened = false;
                }
            }
            catch (AccessViolationException) { num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR; }
            catch (Exception) { num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR; }
            return num;
        }

        // 리얼뷰 함수
        public int WBS_LiveViewControl(int control)
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                // 외부 dll 처리 함수
                num = WBS_LiveView(control);
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        // 공유메모리 처리 함수
        public void UpdateSharedData(bool control)
        {
            // A start while the worker runs is ignored, and a stop while it is idle does nothing;
            // CancelAsync only raises CancellationPending, so the loop ends at its next check.
            if (control)
            {
                if (!sharedDataWorker.IsBusy)
                {
                    // 처리 작업 task 호출
                    sharedDataWorker.RunWorkerAsync();
                }
            }
            else if (sharedDataWorker.IsBusy)
            {
                // task 취소
                sharedDataWorker.CancelAsync();
            }
        }

        // 공유메모리 쓰레드 호출 함수
        private void SharedDataWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // 공유메모리 오픈
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;
            // OpenExisting throws if no mapping with this name exists, which ends the worker
            // before any event is sent; BackgroundWorker keeps that exception for its completion
            // event rather than rethrowing it.
            this.sharedMemory = MemoryMappedFile.OpenExisting(lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(520));

            // 이벤트 객체 선언
            CommonEventArgs commonEventArgs = new CommonEventArgs();
            // One args object is reused for every frame, so handlers get the same instance each
            // time.
            commonEventArgs.Feature = lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(550);
            // Each pass reads, publishes and then sleeps 10 ms, so frames go out at most about 100
            // times per second.
            while (true)
            {
                // 작업 취소여부 확인
                if (backgroundWorker.CancellationPending)
                {
                    // Setting Cancel marks the run as ended by cancellation for BackgroundWorker.
                    e.Cancel = true;
                    return;
                }
                // 공유메모리 데이터 추출
                ReadBuffers(this.sharedMemory);
                commonEventArgs.Result = this.headerBuffer;
                commonEventArgs.Result2 = this.imageBuffer;
                // The event is raised synchronously on this worker thread, so a slow handler slows
                // the loop.
                this.cameraInterface.Response(commonEventArgs);
                Thread.Sleep(10);
            }
        }
        /// <summary>
        /// Copies the header and the image out of the mapping into the reused buffers, through
        /// views that are closed again after the read.
        /// </summary>
        private void ReadBuffers(MemoryMappedFile mapping)
        {
            // CreateViewStream fails if the mapping is shorter than the 720800 bytes these two
            // views span.
            using (MemoryMappedViewStream headerStream = mapping.CreateViewStream(0L, 800L))
            using (MemoryMappedViewStream imageStream = mapping.CreateViewStream(800L, 720000L))
            {
                headerStream.Read(this.headerBuffer, 0, 800);
                imageStream.Read(this.imageBuffer, 0, 720000);
            }
        }
        private void ReadSharedData()
        {
            // This mapping is closed after the read; the worker's, in the sharedMemory field, stays
            // open.
            using (MemoryMappedFile sharedMemory = MemoryMappedFile.OpenExisting(lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(572)))
            {
                ReadBuffers(sharedMemory);
            }
            // Each call gets a new args object, unlike the worker's reused one, but it still
            // carries the shared buffer arrays.
            CommonEventArgs obj = new CommonEventArgs();
            obj.Feature = lKHCpspx5c2gMxonRZ.LUgJt3nLIoZdcBxJGU.eXeQ6Xrbl(602);
            obj.Result = this.headerBuffer;
            obj.Result2 = this.imageBuffer;
            this.cameraInterface.Response(obj);
        }

        public int WBS_CameraSetupControl()
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                num = WBS_CameraSetup();
                // The read runs whether or not the native status is 0, so a frame is published
                // even after a non-zero status.
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        public int WBS_DetectMonitorControl(CommonEventArgs args)
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                // The four wall fields are copied into the struct the native call takes; the
                // current row and column indices go as separate arguments.
                WallInfo wbInfo = new WallInfo
                {
                    row = args.WallInfo.row,
                    col = args.WallInfo.col,
                    width = args.WallInfo.width,
                    height = args.WallInfo.height
                };
                int curRowIdx = args.WallInfo.curRowIdx;
                int curColIdx = args.WallInfo.curColIdx;
                num = WBS_DetectMonitor(wbInfo, curRowIdx, curColIdx);
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        public int WBS_DetectReflectControl()
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                num = WBS_DetectReflect();
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        public int WBS_MeasureControl(CommonEventArgs args)
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                WallInfo wbInfo = new WallInfo
                {
                    row = args.WallInfo.row,
                    col = args.WallInfo.col,
                    width = args.WallInfo.width,
                    height = args.WallInfo.height
                };
                // Both runs use the same wall data, and each is followed by a read and publish;
                // the returned status is the second run's, so a first status of 5 followed by 0
                // returns 0.
                num = WBS_Measure(wbInfo);
                ReadSharedData();
                num = WBS_Measure(wbInfo);
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        public int WBS_DetectMonitorMultiControl(CommonEventArgs args)
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                WallInfo wbInfo = new WallInfo
                {
                    row = args.WallInfo.row,
                    col = args.WallInfo.col,
                    width = args.WallInfo.width,
                    height = args.WallInfo.height
                };
                // ImageIdx goes to the native call alongside the wall layout, taking the place of
                // the current row and column indices.
                int imageIdx = args.WallInfo.ImageIdx;
                num = WBS_DetectMonitorMulti(wbInfo, imageIdx);
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        public int WBS_DetectReflectAdaptiveControl(CommonEventArgs args)
        {
            int num = CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR;
            try
            {
                num = WBS_DetectReflectAdaptive();
                ReadSharedData();
            }
            catch (AccessViolationException) { }
            catch (Exception) { }
            return num;
        }

        /// <summary>
        /// Replaces the sharedMemory field, which the streaming worker also reassigns.
        /// </summary>
        public void CreateSharedMemory(string mapName, long capacity)
        {
            // CreateNew throws IOException if a mapping with this name already exists; the
            // accessor spans the whole capacity.
            this.sharedMemory = MemoryMappedFile.CreateNew(mapName, capacity);
            this.sharedMemoryAccessor = this.sharedMemory.CreateViewAccessor();
        }
        #endregion
    }
}
