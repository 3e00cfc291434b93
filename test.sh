#!/bin/sh
# Builds everything and runs the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
dotnet build DrawTools.slnx
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/DrawTools.Tests.dll "$@"
