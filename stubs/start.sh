#!/bin/bash
# Starts one of the programs in out/ as on the device, with the stand-ins: the device's root folders
# (\Temp, \SD Card), its serial ports COM2 (HART modem), COM3 (pressure module) and COM4 (Bluetooth
# module) as idle pseudo-terminals in the working folder (socat), the Windows path rule and the
# native libraries (stubs/native). Data lands under the working folder as FilePath puts it.
# Usage: bash stubs/start.sh [Program.exe [arguments]]   (run it under xvfb-run for a screen)
OUT="$(cd "$(dirname "$0")/../out" && pwd)"
PROGRAM="${1:-VALDENOR.exe}"; shift
mkdir -p "/Temp" "/SD Card"
PIDS=""
for PORT in COM2 COM3 COM4; do
    if [ ! -e "$PORT" ]; then
        socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="$PORT.device" >/dev/null 2>&1 &
        PIDS="$PIDS $!"
    fi
done
sleep 0.5
MONO_IOMAP=all LD_PRELOAD="$OUT/libwinpath.so $OUT/libptymodem.so" LD_LIBRARY_PATH="$OUT" mono "$OUT/$PROGRAM" "$@"
RC=$?
[ -n "$PIDS" ] && kill $PIDS 2>/dev/null
exit $RC
