#!/usr/bin/env bash
# Starts LotusToCloud: MariaDB first (scripts/db.sh), then the program under Mono in the en-US culture;
# under xvfb-run where there is no display.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
bash "$root/scripts/db.sh"
dotnet build "$root/LotusToCloud/LotusToCloud.csproj" -nologo -v q >/dev/null
cd "$root/LotusToCloud/bin/Debug/net48"
if [ -z "$DISPLAY" ]; then
  exec env LANG=en_US.UTF-8 xvfb-run -a mono LotusToCloud.exe
fi
exec env LANG=en_US.UTF-8 mono LotusToCloud.exe
