#!/usr/bin/env bash
# Builds the library and its tests, then runs them under Mono.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/BackEnd.Tests.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
set +e
mono "$runner" tests/bin/Debug/net48/BackEnd.Tests.dll | tee tests/bin/last-run.txt
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*" tests/bin/last-run.txt | tail -1)
total=$(echo "$summary" | sed 's/Total: \([0-9]*\).*/\1/')
failed=$(echo "$summary" | sed 's/.*Failed: \([0-9]*\)/\1/')
echo "tests: $((total - failed)) passed, $failed failed"
exit $status
