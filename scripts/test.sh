#!/usr/bin/env bash
# Builds the solution, starts MariaDB with a fresh QUARENOR schema, runs every test under Mono in Xvfb
# and ends with the line "N passed, N failed".
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
cd "$root"
bash scripts/db.sh --reset
dotnet build LotusToCloud.slnx -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# the runner beside the tests, so that the program's Application.StartupPath is the tests' folder
cp "$packages"/xunit.runner.console/2.9.3/tools/net48/* tests/bin/Debug/net48/
mkdir -p TestResults
rm -f TestResults/results.xml
set +e
LANG=en_US.UTF-8 xvfb-run -a mono tests/bin/Debug/net48/xunit.console.exe tests/bin/Debug/net48/Tests.dll -noshadow -xml TestResults/results.xml "$@"
set -e
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    runs = ET.parse('TestResults/results.xml').getroot().findall('assembly')
    total = sum(int(a.get('total')) for a in runs)
    failed = sum(int(a.get('failed')) + int(a.get('errors', 0)) for a in runs)
    skipped = sum(int(a.get('skipped')) for a in runs)
except Exception:
    total, failed, skipped = 1, 1, 0
print(f"{total - failed - skipped} passed, {failed} failed")
sys.exit(1 if failed or total == 0 else 0)
PY
