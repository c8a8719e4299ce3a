/*
 * Runs CameraWBService through one open, use and close sequence on camera 0 and checks the return
 * code of every call, including rejected wall geometry and a request with no wall at all. A second
 * test checks that CameraInterface.Response stamps the routing fields on the object it raises and
 * hands that same object to subscribers.
 */
using SELSALIO.Driver.CameraManager;
using SELSALIO.Driver.IPlugIn;
using Xunit;

namespace SELSALIO.Tests
{
    /// <summary>
    /// The open flag of CameraWBService and the camera service's state are static, so every test
    /// that opens the camera is in this one class.
    /// </summary>
    public class CameraTests
    {
        /// <summary>
        /// Builds a request whose only content is the wall geometry; width and height are fixed
        /// because no assertion here depends on them.
        /// </summary>
        private static CommonEventArgs Wall(int row, int col, int curRowIdx, int curColIdx, int imageIdx)
        {
            return new CommonEventArgs
            {
                WallInfo = new DisplayWallInfo { row = row, col = col, curRowIdx = curRowIdx, curColIdx = curColIdx, ImageIdx = imageIdx, width = 1.5, height = 0.9 }
            };
        }

        [Fact]
        public void ServiceOpensCameraZeroPassesTheWallOnAndCloses()
        {
            var service = new CameraWBService(new CameraInterface());

            // A camera index that is not an int opens nothing.
            Assert.Equal(CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR, service.WBS_OpenControl("0"));
            // Camera 1 is refused while nothing is open yet; the open that follows on camera 0
            // succeeds.
            Assert.Equal(CameraManagerObject.WBS_RETURN_CAMERA_ERROR, service.WBS_OpenControl(1));
            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_OpenControl(0));
            // Already open: camera 1 is not asked for again.
            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_OpenControl(1));

            // On a 2 by 3 wall the cursor (1, 2) is the last cell and is accepted, while row index
            // 2 equals the row count and is rejected as an input error.
            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_DetectMonitorControl(Wall(2, 3, 1, 2, 0)));
            Assert.Equal(CameraManagerObject.WBS_RETURN_INPUT_ERROR, service.WBS_DetectMonitorControl(Wall(2, 3, 2, 0, 0)));
            // Image index 5 is accepted and 6 is rejected, and 6 equals rows times columns for
            // this wall (2 × 3).
            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_DetectMonitorMultiControl(Wall(2, 3, 0, 0, 5)));
            Assert.Equal(CameraManagerObject.WBS_RETURN_INPUT_ERROR, service.WBS_DetectMonitorMultiControl(Wall(2, 3, 0, 0, 6)));
            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_MeasureControl(Wall(2, 3, 0, 0, 0)));
            // Zero rows is an input error, but a request with no WallInfo at all gives the unknown
            // error instead.
            Assert.Equal(CameraManagerObject.WBS_RETURN_INPUT_ERROR, service.WBS_MeasureControl(Wall(0, 3, 0, 0, 0)));
            Assert.Equal(CameraManagerObject.WBS_RETURN_UNKNOWN_ERROR, service.WBS_MeasureControl(new CommonEventArgs()));

            Assert.Equal(CameraManagerObject.WBS_RETURN_OK, service.WBS_CloseControl());
            // Once closed, a control call gets the camera error, as it would if the camera had
            // never been opened.
            Assert.Equal(CameraManagerObject.WBS_RETURN_CAMERA_ERROR, service.WBS_DetectReflectControl());
        }

        [Fact]
        public void ResponseHandsTheSameObjectToTheUI()
        {
            var camera = new CameraInterface();
            object sender = null;
            CommonEventArgs received = null;
            camera.OnDriverEventOccurred += (s, e) => { sender = s; received = e; };
            var answer = new CommonEventArgs();

            // The handler runs during Response itself, so sender and received are already set when
            // the asserts run. Assert.Same shows the object is handed over, not copied, after its
            // routing fields are set.
            camera.Response(answer);

            Assert.Same(camera, sender);
            Assert.Same(answer, received);
            Assert.Equal(EventModule.MD_Camera_Manager, answer.Source);
            Assert.Equal(EventModule.MD_UI_Manager, answer.Destination);
            Assert.Equal(EventTarget.UI_UPDATE, answer.EventTarget);
        }
    }
}
