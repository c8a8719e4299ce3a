/* Stand-in for LG_ACB8300.dll, the library of the ACB8300 colorimeter, which is not on this
   machine. 0 means success and -1 failure: opening and setting the monitor type succeed while a
   device is connected (readings.c), and a reading with repeats n is the mean of the next n. */
#include "readings.h"

int LG_Calibrator_DeviceOpen(void)
{
    return readings_connected() ? 0 : -1;
}

int LG_Calibrator_SetMonitorType(int type)
{
    return readings_connected() ? 0 : -1;
}

int LG_Calibrator_GetXYZ(double *X, double *Y, double *Z, unsigned repeats)
{
    double sum[3] = { 0, 0, 0 }, xyz[3];
    unsigned i;
    if (repeats == 0)
        return -1;
    for (i = 0; i < repeats; i++)
    {
        if (!readings_next(xyz))
            return -1;
        sum[0] += xyz[0];
        sum[1] += xyz[1];
        sum[2] += xyz[2];
    }
    *X = sum[0] / repeats;
    *Y = sum[1] / repeats;
    *Z = sum[2] / repeats;
    return 0;
}
