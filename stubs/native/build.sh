#!/bin/sh
# Builds the native stand-ins of this folder into the folder given, under the names that the
# plug-ins import, so that Mono finds them beside SELSALIO.Driver.SensorManager.dll and
# SELSALIO.Driver.CameraManager.dll.
set -e
src=$(dirname "$0")
build() { name=$1; shift; gcc -shared -fPIC -O2 -Wall -o "$out/$name" "$@"; }
out=$1
build 'ExternalLibrary\Spyder3.dll' -DS3 "$src/spyder.c" "$src/readings.c"
build 'ExternalLibrary\Spyder4.dll' -DDC "$src/spyder.c" "$src/readings.c"
build 'ExternalLibrary\dccmtr.dll' -DDC "$src/spyder.c" "$src/readings.c"
build 'ExternalLibrary\dcxmtr.dll' -DDCX "$src/spyder.c" "$src/readings.c"
build 'ExternalLibrary\LG_ACB8300.dll' "$src/acb8300.c" "$src/readings.c"
build 'ExternalLibrary\i1d3SDK.dll' "$src/i1d3.c" "$src/readings.c"
build lgwbservice.dll "$src/lgwbservice.c"
build user32.dll "$src/user32.c"
