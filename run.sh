#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1, then the game (host/), reading commands from standard input.
set -e
cd "$(dirname "$0")"
export GAME_SERVER_PORT=${GAME_SERVER_PORT:-5080}
export GAME_SERVER=${GAME_SERVER:-http://127.0.0.1:$GAME_SERVER_PORT}
dotnet build host/Host.csproj -v q -nologo >/dev/null
dotnet build stubs/Server/Server.csproj -v q -nologo >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$GAME_SERVER_PORT" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet host/bin/Debug/net10.0/Host.dll
