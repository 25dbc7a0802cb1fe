#!/usr/bin/env bash
# Builds the native stand-ins (Ycc SMBus/IO driver, SONiX DRAM SDK) as libulesmb.so, and the Patriot and
# Patriot UH drivers on its emulated bus; the 007 project copies them next to its output.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o libulesmb.so ycc_smbus.c sonix_sdk.c
for d in patriot uh; do gcc -shared -fPIC -O2 -o libmsio_$d.so msio_$d.c -L. -lulesmb -Wl,-rpath,'$ORIGIN'; done
