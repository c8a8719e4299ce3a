/* Stand-in for lgwbservice.dll, the white-balance camera service, which is not on this machine.
   It has one camera, at index 0, and takes no pictures: each call checks its input and answers
   with the service's status, 0 for success. */
#define WBS_RETURN_OK 0
#define WBS_RETURN_CAMERA_ERROR (-1)
#define WBS_RETURN_INPUT_ERROR (-11)

#pragma pack(push, 1)
typedef struct
{
    int row;
    int col;
    double width;
    double height;
} WallInfo;
#pragma pack(pop)

static int opened;

int WBS_Open(void *hWnd, int camera)
{
    if (camera != 0)
        return WBS_RETURN_CAMERA_ERROR;
    opened = 1;
    return WBS_RETURN_OK;
}

int WBS_Close(void)
{
    opened = 0;
    return WBS_RETURN_OK;
}

static int check_open(void)
{
    return opened ? WBS_RETURN_OK : WBS_RETURN_CAMERA_ERROR;
}

static int check_wall(WallInfo wallInfo)
{
    if (!opened)
        return WBS_RETURN_CAMERA_ERROR;
    return wallInfo.row < 1 || wallInfo.col < 1 ? WBS_RETURN_INPUT_ERROR : WBS_RETURN_OK;
}

int WBS_LiveView(int control)
{
    return check_open();
}

int WBS_CameraSetup(void)
{
    return check_open();
}

int WBS_DetectReflect(void)
{
    return check_open();
}

int WBS_DetectReflectAdaptive(void)
{
    return check_open();
}

int WBS_Measure(WallInfo wallInfo)
{
    return check_wall(wallInfo);
}

int WBS_DetectMonitor(WallInfo wallInfo, int curRowIdx, int curColIdx)
{
    int status = check_wall(wallInfo);
    if (status == WBS_RETURN_OK
        && (curRowIdx < 0 || curRowIdx >= wallInfo.row || curColIdx < 0 || curColIdx >= wallInfo.col))
        return WBS_RETURN_INPUT_ERROR;
    return status;
}

int WBS_DetectMonitorMulti(WallInfo wallInfo, int imageIdx)
{
    int status = check_wall(wallInfo);
    if (status == WBS_RETURN_OK && (imageIdx < 0 || imageIdx >= wallInfo.row * wallInfo.col))
        return WBS_RETURN_INPUT_ERROR;
    return status;
}
