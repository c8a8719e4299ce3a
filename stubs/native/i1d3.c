/* Stand-in for i1d3SDK.dll, the library of the i1Display Pro colorimeter, which is not on this
   machine. 0 means success and -1 failure. While a device is connected (readings.c) the library
   has one device, at index 0, which opens and gives the next reading. */
#include <stddef.h>
#include "readings.h"

typedef struct
{
    double X;
    double Y;
    double Z;
} i1d3XYZ_t;

static int device;

int i1d3Initialize(void)
{
    return readings_connected() ? 0 : -1;
}

unsigned i1d3GetNumberOfDevices(void)
{
    return readings_connected() ? 1 : 0;
}

int i1d3GetDeviceHandle(unsigned index, void **handle)
{
    if (index >= i1d3GetNumberOfDevices())
        return -1;
    *handle = &device;
    return 0;
}

int i1d3DeviceOpen(void *handle)
{
    return handle == &device && readings_connected() ? 0 : -1;
}

int i1d3MeasureXYZ(void *handle, i1d3XYZ_t *xyz)
{
    double v[3];
    if (handle != &device || !readings_next(v))
        return -1;
    xyz->X = v[0];
    xyz->Y = v[1];
    xyz->Z = v[2];
    return 0;
}

int i1d3DeviceClose(void *handle)
{
    return 0;
}

int i1d3Destroy(void)
{
    return 0;
}
