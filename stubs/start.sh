#!/bin/bash
# Starts one of the programs in out/ as on the device, with the stand-ins: the device's root folders
# (\Temp, \SD Card), its serial ports COM1: (external RS232 port), COM2 (HART modem), COM3 (pressure
# module) and COM4 (Bluetooth module) as idle pseudo-terminals in the working folder (socat; the other
# end is COMn.device), the phone's line to the Bluetooth module's stand-in (BLE, other end BLE.device),
# the Windows path rule and the
# native libraries (stubs/native). Data lands under the working folder as FilePath puts it.
# The device's registry is the folder Registry in the working folder (Mono's machine store, where
# HKEY_LOCAL_MACHINE lives), seeded from stubs/registry with the keys a CE image holds, and its
# .mono/registry/CurrentUser (HKEY_CURRENT_USER); the boot
# library is FlashDisk\VALDENOR\boot.dll (stubs/native/boot.c), as on the device.
# Usage: bash stubs/start.sh [Program.exe [arguments]]   (run it under xvfb-run for a screen)
OUT="$(cd "$(dirname "$0")/../out" && pwd)"
PROGRAM="${1:-VALDENOR.exe}"; shift
mkdir -p "/Temp" "/SD Card"
[ -d Registry ] || cp -r "$(dirname "$0")/registry" Registry
export MONO_REGISTRY_PATH="$PWD/Registry"
# The device's clock: its offset to the computer's clock is kept in DeviceClock (stubs/native/deviceclock.c).
export VALDENOR_CLOCK="$PWD/DeviceClock"
[ -e FlashDisk/VALDENOR/boot.dll ] || { mkdir -p FlashDisk/VALDENOR && cp "$OUT/libboot.so" FlashDisk/VALDENOR/boot.dll; }
PIDS=""
for PORT in COM1: COM2 COM3 COM4 BLE; do
    if [ ! -e "$PORT" ]; then
        socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="${PORT%:}.device" >/dev/null 2>&1 &
        PIDS="$PIDS $!"
    fi
done
# COM0: (USB serial) likewise; coredll's CreateFile opens each COMn: through VALDENOR_COMn.
[ -e COM0: ] || { socat pty,raw,echo=0,link=COM0: pty,raw,echo=0,link=COM0.device >/dev/null 2>&1 & PIDS="$PIDS $!"; }
for PORT in COM0: COM1: COM2 COM3 COM4; do export "VALDENOR_${PORT%:}=$PWD/$PORT"; done
# The device's window manager, as far as it activates windows (stubs/StandIns/WindowManager.cs).
mono "$OUT/DeviceStandIns.exe" WindowManager >/dev/null 2>&1 &
PIDS="$PIDS $!"
sleep 0.5
# The devices at the device ends of the ports (DeviceStandIns.exe, stubs/StandIns), set by VALDENOR_PRESSURE_KPA,
# VALDENOR_PRESSURE_RATE, VALDENOR_HART_TAG, VALDENOR_HART_PV and VALDENOR_WIFI_NETWORKS (see stubs/StandIns/Program.cs).
MONO_IOMAP=all LD_PRELOAD="$OUT/libwinpath.so $OUT/libptymodem.so" LD_LIBRARY_PATH="$OUT" mono "$OUT/DeviceStandIns.exe" >/dev/null &
PIDS="$PIDS $!"
# CE's shell, which the programs start by name (stubs/shell/explorer.exe).
export PATH="$(cd "$(dirname "$0")" && pwd)/shell:$PATH"
# Mono keeps HKEY_CURRENT_USER (e.g. the backlight's brightness) under $HOME/.mono/registry: the working folder's.
CACHE="${XDG_CACHE_HOME:-$HOME/.cache}"
HOME="$PWD" XDG_CACHE_HOME="$CACHE" \
MONO_IOMAP=all LD_PRELOAD="$OUT/libwinpath.so $OUT/libptymodem.so $OUT/libdeviceclock.so" LD_LIBRARY_PATH="$OUT" mono "$OUT/$PROGRAM" "$@" &
MONO=$!
# A SIGTERM or Ctrl-C to this script ends the program, then the stand-ins.
trap 'STOP=1; kill -TERM $MONO 2>/dev/null' TERM INT
wait $MONO; RC=$?
while kill -0 $MONO 2>/dev/null; do wait $MONO; RC=$?; done
# Otherwise the device stays on while a program that the program started runs (App.Updater ends it to update it).
started() { for P in $(pgrep -x 'mono|mono-sgen'); do case " $PIDS " in *" $P "*) ;; *) grep -qzxF "VALDENOR_CLOCK=$VALDENOR_CLOCK" /proc/$P/environ 2>/dev/null && return 0;; esac; done; return 1; }
while [ -z "$STOP" ] && started; do sleep 1; done
[ -n "$PIDS" ] && kill $PIDS 2>/dev/null
# Until the socats have removed their links, a start right after this one would take them as its own ports.
wait $PIDS 2>/dev/null
exit $RC
