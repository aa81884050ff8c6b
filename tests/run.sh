#!/usr/bin/env bash
# Builds the library, its tests and the SQL Server stand-in, starts the stand-in on a free
# loopback port with an empty data file and the schema, starts the example site as the README
# does on free ports, runs the tests under Mono, then stops both.
set -eu
cd "$(dirname "$0")/.."
dotnet build tests/BackEnd.Tests.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
work=tests/bin/run
rm -rf "$work" && mkdir -p "$work"
free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])'; }

sql_port=$(free_port)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$sql_port" "$work/data.db" src/schema.sql > "$work/sqlserver.log" 2>&1 &
sql_pid=$!
SITE_PORT=$(free_port) FASTCGI_PORT=$(free_port) SQL_PORT=$(free_port) bash example/start.sh > "$work/site.log" 2>&1 &
site_pid=$!
trap 'kill $sql_pid $site_pid 2>/dev/null || true' EXIT
for i in $(seq 50); do grep -q listening "$work/sqlserver.log" && break; sleep 0.2; done
for i in $(seq 180); do grep -q "Example site" "$work/site.log" && break; sleep 1; done
site=$(sed -n 's|^Example site: \(http://[^/]*/\).*|\1|p' "$work/site.log")
sed -i -e "s/127\.0\.0\.1,[0-9]*/127.0.0.1,$sql_port/g" -e "s|http://127\.0\.0\.1:[0-9]*/|$site|" tests/bin/Debug/net48/BackEnd.Tests.dll.config

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
set +e
mono "$runner" tests/bin/Debug/net48/BackEnd.Tests.dll | tee "$work/tests.txt"
status=${PIPESTATUS[0]}
set -e
summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*" "$work/tests.txt" | tail -1)
total=$(echo "$summary" | sed 's/Total: \([0-9]*\).*/\1/')
failed=$(echo "$summary" | sed 's/.*Failed: \([0-9]*\)/\1/')
echo "tests: $((total - failed)) passed, $failed failed"
exit $status
