#!/bin/sh
# Builds libmbupd_standin.so (kernel32 / gcapi_dll stand-in for MB_Update_Lib under Mono).
cd "$(dirname "$0")" && gcc -shared -fPIC -O2 -o libmbupd_standin.so mbupd_standin.c
