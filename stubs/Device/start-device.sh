#!/bin/sh
# Starts the MagHyst device stand-in on a pseudo-terminal. socat creates the pty, links it as $1
# (default /dev/ttyUSB-MagHyst: Mono's SerialPort.GetPortNames() lists /dev/ttyS*, /dev/ttyUSB*
# and /dev/ttyACM* names) and runs the stand-in on its other side. Needs root for the link in
# /dev. Stop with Ctrl+C. A client under Mono needs LD_PRELOAD=<output>/ptyshim.so to open the pty.
dir=$(cd "$(dirname "$0")" && pwd)
exe=${DEVICE_EXE:-$dir/bin/Debug/MagHystDevice.exe}
exec socat pty,raw,echo=0,link="${1:-/dev/ttyUSB-MagHyst}" EXEC:"mono $exe"
