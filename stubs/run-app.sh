#!/usr/bin/env bash
# Runs LanlaTix here: starts the server stand-in, waits until it answers, then runs the device program
# in the foreground (commands on standard input, the screen on standard output) and stops the server at the end.
set -euo pipefail
cd "$(dirname "$0")/.."
export LANLATIX_API_URL="${LANLATIX_API_URL:-http://localhost:5080/}"
port=$(sed -E 's#^[a-zA-Z]+://[^/:]+(:([0-9]+))?.*#\2#' <<<"$LANLATIX_API_URL")
for project in stubs/Server/LanlaTix.Server.csproj stubs/Device/LanlaTix.Device.csproj; do
    log=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$log" >&2; exit 1; }
done
setsid dotnet run --no-build --project stubs/Server -- "${port:-80}" >/dev/null 2>&1 </dev/null &
server=$!
trap 'kill -TERM -- "-$server" 2>/dev/null || true' EXIT
trap 'exit 130' INT TERM
for _ in $(seq 150); do
    curl -s -o /dev/null "$LANLATIX_API_URL" && break
    kill -0 "$server" 2>/dev/null || { echo "run-app: the server stand-in did not start" >&2; exit 1; }
    sleep 0.2
done
dotnet run --no-build --project stubs/Device
