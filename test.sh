#!/usr/bin/env bash
# Builds the stand-ins and the solution, then runs the xunit tests under Mono.
set -u
cd "$(dirname "$0")"
for s in stubs/*/build.sh; do [ -f "$s" ] && { bash "$s" || exit 1; }; done
dotnet build RgbSuite.slnx -nologo -v q || exit 1
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Tests.dll -noshadow -xml tests/bin/results.xml
rc=$?
python3 - <<'PY' 2>/dev/null || grep -o 'passed="[0-9]*" failed="[0-9]*"' tests/bin/results.xml
import xml.etree.ElementTree as E
a = E.parse("tests/bin/results.xml").getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $rc
