/* Stand-in for the Spyder colorimeter libraries, which drive devices that are not on this
   machine: built with -DS3 as Spyder3.dll (S3_ calls), with -DDC as Spyder4.dll and dccmtr.dll
   (DC_ calls) and with -DDCX as dcxmtr.dll (DCX_ calls). Each call returns 1 on success and 0 on
   failure, after which GetDetailedError reports a nonzero error. Startup, the LED, ambient-light
   and calibration-mode calls succeed while a device is connected (readings.c). Authorize is the
   vendor's licence check: it always refuses, so GetXYZ, which needs it to have succeeded, gives no
   reading: it fails with the not-authorized error while a device is connected, else with the
   no-device error. */
#include "readings.h"

#if defined(S3)
#define FN(name) S3_##name
#elif defined(DC)
#define FN(name) DC_##name
#else
#define FN(name) DCX_##name
#endif

#define NO_DEVICE 1
#define NOT_AUTHORIZED 2

static unsigned last_error;

static unsigned char result(unsigned error)
{
    last_error = error;
    return error == 0;
}

static unsigned char connected(void)
{
    return result(readings_connected() ? 0 : NO_DEVICE);
}

static unsigned char get_xyz(void)
{
    return connected() && result(NOT_AUTHORIZED);
}

#if defined(DCX)
unsigned char DCX_Authorize(const char *key) { return result(NOT_AUTHORIZED); }
unsigned char DCX_Startup(void *vendorData, unsigned short pid) { return connected(); }
unsigned char DCX_GetXYZ(int *X, int *Y, int *Z) { return get_xyz(); }
#else
unsigned char FN(Authorize)(const char *key, int device) { return result(NOT_AUTHORIZED); }
#if defined(S3)
unsigned char S3_Startup(void *vendorData) { return connected(); }
#else
unsigned char DC_Startup(void *vendorData, unsigned short pid) { return connected(); }
#endif
unsigned char FN(GetXYZ)(unsigned short frame, int *X, int *Y, int *Z) { return get_xyz(); }
#endif

#if !defined(S3)
unsigned char FN(UseCalibration)(unsigned mode) { return connected(); }
#endif

void FN(Shutdown)(void) { last_error = 0; }

unsigned FN(GetDetailedError)(unsigned char *error)
{
    *error = (unsigned char)last_error;
    return last_error;
}

unsigned char FN(SetLED)(unsigned char mode, unsigned short rate) { return connected(); }

unsigned char FN(ReadAmbientLightLevel)(unsigned short *lux)
{
    *lux = 0;
    return connected();
}

unsigned char FN(WriteAmbientLightControlRegVal)(unsigned char val) { return connected(); }
