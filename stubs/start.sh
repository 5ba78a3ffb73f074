#!/bin/sh
# The start command: does the Windows host's part, then starts the program with Mono on $DISPLAY.
# Windows always has the HKCU Run key that the auto-start check opens; Mono's registry lacks it.
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
PATH="$here/bin:$PATH" MONO_IOMAP=all exec mono "$here/../src/bin/Debug/net48/Zalvania.exe" "$@"
