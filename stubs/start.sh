#!/bin/sh
# The start command: does the Windows host's part, then starts the program with Mono on $DISPLAY.
# Windows always has the HKCU Run key that the auto-start check opens; Mono's registry lacks it.
# Windows names a process after its exe, and Program.Main counts running copies by that name;
# under Mono another process is named after Mono's binary, so Mono runs under the program's name.
here=$(cd "$(dirname "$0")" && pwd)
out="$here/../src/bin/Debug/net48"
mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
mono=$(readlink -f "$(command -v mono)")
ln -f "$mono" "$out/Zalvania" 2>/dev/null || cp -f "$mono" "$out/Zalvania"
PATH="$here/bin:$PATH" MONO_IOMAP=all exec "$out/Zalvania" "$out/Zalvania.exe" "$@"
