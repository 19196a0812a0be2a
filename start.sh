#!/usr/bin/env bash
# Starts the game: the game server stand-in on a free loopback port, then the host with it.
# Device actions are read from standard input (see README.md). Extra arguments go to the host.
# The player's settings (PlayerPrefs) and the server's players are kept in saved/ between starts.
set -eu
cd "$(dirname "$0")"
dotnet build stubs/game_server -v q -nologo > /dev/null
dotnet build host -v q -nologo > /dev/null
port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mkdir -p saved
dotnet stubs/game_server/bin/Debug/net10.0/game_server.dll --port "$port" --players saved/players.json > /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
dotnet host/bin/Debug/net10.0/host.dll --server "http://127.0.0.1:$port/" --prefs saved/prefs.txt "$@"
