#!/usr/bin/env bash
# Builds the library and its tests, starts MariaDB (a fresh rms_test database) and the SQL Server
# stand-in, and runs the tests under mono on a virtual display. Ends with "N passed, N failed".
cd "$(dirname "$0")/.."
export RMS_DATABASE=rms_test RMS_USER=rms_test RMS_PASSWORD=rms_test RMS_FRESH=1
export MONO_EVENTLOG_TYPE=local:/tmp/rms-test-eventlog MONO_IOMAP=all PATH="$PWD/stubs/tlbimp:$PATH"
stubs/SqlServer/start.sh || exit 1
dotnet build -nologo -v q tests/MELDADEX.RMS.AddOn.Tests.csproj || exit 1
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
timeout 1200 xvfb-run -a mono "$runner" tests/bin/Debug/net48/MELDADEX.RMS.AddOn.Tests.dll -parallel none | tee /tmp/xunit.log
rc=${PIPESTATUS[0]}
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/xunit.log | tail -1 | tr -dc '0-9 ')
if [ -z "$summary" ]; then echo "0 passed, 1 failed"; exit 1; fi
read -r total errors failed skipped <<< "$summary"
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed"
[ "$rc" -eq 0 ] && [ $((errors + failed)) -eq 0 ]
