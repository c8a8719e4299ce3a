/* Shared by the colorimeter stand-ins in this folder (they stand in for devices that are not on
   this machine). A device is connected when the environment variable SENSOR_READINGS names a
   readable text file of readings, one "X Y Z" line each. Each reading takes the next line, and
   after the last line the first again. */
#include <stdio.h>
#include <stdlib.h>
#include "readings.h"

static unsigned long position;

static FILE *open_readings(void)
{
    const char *path = getenv("SENSOR_READINGS");
    return path ? fopen(path, "r") : NULL;
}

int readings_connected(void)
{
    FILE *f = open_readings();
    if (!f)
        return 0;
    fclose(f);
    return 1;
}

/* Writes the next reading to xyz and returns 1, or returns 0 when there is none to take. */
int readings_next(double xyz[3])
{
    FILE *f = open_readings();
    char line[256];
    unsigned long count = 0, wanted;
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
        if (sscanf(line, "%lf %lf %lf", &xyz[0], &xyz[1], &xyz[2]) == 3)
            count++;
    if (count > 0)
    {
        wanted = position++ % count;
        rewind(f);
        count = 0;
        while (fgets(line, sizeof line, f))
            if (sscanf(line, "%lf %lf %lf", &xyz[0], &xyz[1], &xyz[2]) == 3 && count++ == wanted)
                break;
    }
    fclose(f);
    return count > 0;
}
