#!/bin/bash
# Starts QuasaRix HD under Mono (building it first when needed), with the update server stand-in
# on 127.0.0.1:8765. On a machine without a display: xvfb-run -a ./run.sh
cd "$(dirname "$0")"
dotnet build src/QuasaRix.csproj -nologo -v q || exit 1
python3 -m http.server 8765 --bind 127.0.0.1 --directory stubs/upgrade >/dev/null 2>&1 &
server=$!
trap 'kill $server' EXIT
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
cd src/bin/Debug/net48 && mono QuasaRix.exe
