#!/usr/bin/env bash
# Builds the example and the service stand-in, starts the stand-in on a free 127.0.0.1 port, runs
# the example against it with BELRITRO_URL set, and stops the stand-in it started.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build -v q -nologo stubs/Servicio >/dev/null
dotnet build -v q -nologo examples/Ejemplo >/dev/null

puerto=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
mono stubs/Servicio/bin/Debug/net48/Servicio.exe "$puerto" >/dev/null &
servicio=$!
trap 'kill $servicio 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>"/dev/tcp/127.0.0.1/$puerto") 2>/dev/null && break
  sleep 0.2
done

cd examples/Ejemplo/bin/Debug/net48
BELRITRO_URL="http://127.0.0.1:$puerto" MONO_IOMAP=all mono Ejemplo.exe "http://127.0.0.1:$puerto"
