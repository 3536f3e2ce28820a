#!/bin/sh
# Starts the back office with the CMS stand-in and, where python3-pyftpdlib is installed, the FTP server;
# then reads commands from the terminal (README lists them).
set -e
mkdir -p "$HOME/Documents" "$HOME/Desktop" # where the program saves screenshots, recordings and downloads
cd "$(dirname "$0")/.."
dotnet build -v q -nologo stubs/CmsServer/CmsServer.csproj >/dev/null
dotnet build -v q -nologo example/Example.csproj >/dev/null
port="${CMS_PORT:-8080}"
export FTP_ROOT="${FTP_ROOT:-/tmp/backoffice-ftp}"
export UNITY_WEB_REDIRECT="http://127.0.0.1:$port"
dotnet stubs/CmsServer/bin/Debug/net10.0/CmsServer.dll "$port" >/dev/null &
pids=$!
if /usr/bin/python3 -c "import pyftpdlib" 2>/dev/null; then
  if [ "$(id -u)" = 0 ] && ! grep -q " ftp.example" /etc/hosts; then echo "127.0.0.1 ftp.example" >> /etc/hosts; fi
  sh stubs/ftp-server.sh 21 2>/dev/null &
  pids="$pids $!"
fi
trap 'kill $pids 2>/dev/null || true' EXIT # a server that already stopped is no failure
sleep 1
dotnet example/bin/Debug/net10.0/Example.dll "${1:-0}" example/licensed.txt
