#!/bin/sh
# Builds libghidapi_standin.so (GHidApi.dll stand-in for RgbCommon under Mono).
cd "$(dirname "$0")" && gcc -shared -fPIC -O2 -o libghidapi_standin.so ghidapi_standin.c
