#!/bin/sh
# Builds the program, the user32 stand-in and the tests, then runs the tests under Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build tests/Zalvania.Tests.csproj
for out in src/bin/Debug/net48 tests/bin/Debug/net48; do
    gcc -shared -fPIC -O2 -o "$out/libuser32.so" stubs/user32/user32.c -lX11 -lXtst -lXfixes -lpthread
done
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
HOME=$(mktemp -d) MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
    mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Debug/net48/Zalvania.Tests.dll -parallel none -noshadow
