#!/usr/bin/env bash
# Builds the native stand-ins (Ycc SMBus/IO driver, SONiX DRAM SDK) as libulesmb.so; the 007 project copies it next to its output.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o libulesmb.so ycc_smbus.c sonix_sdk.c
