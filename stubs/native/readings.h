/* Readings of the stand-in colorimeters: see readings.c. */
int readings_connected(void);
int readings_next(double xyz[3]);
