#!/usr/bin/env bash
# Builds the library, the engine stand-ins and the tests, and runs the tests under Mono and Xvfb.
# "./build.sh example" builds and runs the example instead.
set -euo pipefail
cd "$(dirname "$0")"
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"

if [ "${1:-}" = "example" ]; then
	dotnet build example -c Release -nologo -v q
	exec mono example/bin/Release/net48/Example.exe
fi

dotnet build tests -c Release -nologo -v q
out=tests/bin/Release/net48
rm -f "$out/results.xml"
# The results file decides: Mono now and then hangs on its way out after the run has finished.
timeout -k 10 300 xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
	"$out/ListLabel12.Tests.dll" -noshadow -xml "$out/results.xml" || true
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print("%s passed, %s failed, %s skipped" % (a.get("passed"), a.get("failed"), a.get("skipped")))
sys.exit(0 if int(a.get("failed")) == 0 and int(a.get("errors", "0")) == 0 and int(a.get("total")) > 0 else 1)
PY
