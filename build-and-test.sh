#!/bin/sh
# Builds all five parts, their examples and the stand-ins, then runs the tests under Mono (forms
# under Xvfb). The NAS tests set up the stand-in NAS on this machine, so they run as root.
set -e
cd "$(dirname "$0")"
dotnet build valtarix.slnx -nologo -v q
export MONO_IOMAP=all
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
    tests/bin/Debug/Tests.dll --noresult --workers=1
