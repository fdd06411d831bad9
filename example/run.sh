#!/usr/bin/env bash
# Starts MariaDB and the SQL Server stand-in, builds the example and runs it with one word:
# setup, admin or check. Without a display it runs on a virtual one.
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
stubs/SqlServer/start.sh || exit 1
dotnet build -nologo -v q example/Example.csproj || exit 1
if [ -n "$DISPLAY" ]; then
  mono example/bin/Debug/net48/Example.exe "$@"
else
  xvfb-run -a mono example/bin/Debug/net48/Example.exe "$@"
fi
