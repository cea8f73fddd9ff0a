#!/usr/bin/env bash
# The start: builds, starts the game's server stand-in (stubs/GameServer) on 127.0.0.1, waits for it, runs Host
# with LANRIVEX_SERVER pointing at it (Host's commands come from standard input), and stops the server when
# Host ends (a server already running on the port is used and left running). The port is the first argument,
# else 8088.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${1:-8088}"
dotnet build stubs/GameServer/GameServer.csproj -nologo -v q -clp:ErrorsOnly
dotnet build Host/Host.csproj -nologo -v q -clp:ErrorsOnly
if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then
    # A server stand-in already runs on the port (its player kept from an earlier start): use it, leave it running.
    LANRIVEX_SERVER="http://127.0.0.1:$PORT" exec dotnet run --project Host --no-build
fi
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$PORT" >&2 &
SERVER=$!
trap 'kill "$SERVER" 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
    if (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; then
        break
    fi
    kill -0 "$SERVER" 2>/dev/null || { echo "the server stand-in did not start" >&2; exit 1; }
    sleep 0.1
done
LANRIVEX_SERVER="http://127.0.0.1:$PORT" dotnet run --project Host --no-build
