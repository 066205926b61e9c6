#!/usr/bin/env bash
# Starts the SQL Server stand-in (run/jobs.db, made from src/schema.sql and stubs/sample.sql when
# new) and the web services stand-in (stubs/data), then the service in the foreground.
# Ctrl+C stops the service; the stand-ins end with it.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/StandIns.csproj -nologo -v q
dotnet build src/JobReqWebData.csproj -nologo -v q
mkdir -p run
standins=stubs/bin/Debug/net10.0/StandIns.dll
dotnet "$standins" sql run/jobs.db 1433 src/schema.sql stubs/sample.sql &
sql=$!
dotnet "$standins" web stubs/data demo demo123 8080 &
web=$!
trap 'kill $sql $web 2>/dev/null' EXIT
for port in 1433 8080; do
  for try in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
dotnet src/bin/Debug/net10.0/JobReqWebData.dll
