#!/bin/bash
# Starts GARVIVEX with the stand-ins of stubs/, in the folder of GARVIVEX.exe and phone.ico:
# the AD101 stand-in reads the phone line's events from the FIFO "events" there, and the serial
# port PORT (the COMPort setting, COM1 if not given) is one end of a socat pseudo-terminal pair
# whose other end is "serial" there.
set -e
cd "$(dirname "$0")/../src/GARVIVEX/bin/Debug/net48"
PORT=${1:-COM1}
[ -p events ] || mkfifo events
socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link=serial &
trap "kill $!" EXIT
while [ ! -e "$PORT" ] || [ ! -e serial ]; do sleep 0.1; done
AD101_EVENTS=events LD_PRELOAD=$PWD/libptyioctl.so mono GARVIVEX.exe
