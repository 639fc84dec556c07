#!/usr/bin/env bash
# Installs what is missing, builds the solution and runs the tests under Mono (windows under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
need=()
for p in mono-devel xvfb xauth mono-4.0-service gcc openssh-server vsftpd; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
fi
# the Azure storage stand-in that the client tests start on 127.0.0.1
command -v azurite-blob >/dev/null || npm install -g --no-fund --no-audit azurite@3.37.0
dotnet build TorbeRo.slnx -nologo -v:q -clp:ErrorsOnly
out=.build/tests
# one runner process per test assembly: Mono aborts when WinForms assemblies share one runner
status=0
rm -f "$out"/*.results.xml
for dll in "$out"/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  # no app domain: Mono can hang unloading one whose threads sit in native calls; a runner that hangs is stopped
  timeout -k 10 300 xvfb-run -a mono "$out/runner/xunit.console.exe" "$dll" -parallel none -noshadow -noappdomain \
    -xml "$out/$name.results.xml" || status=1
done
python3 - "$out"/*.results.xml <<'PY'
import sys, xml.etree.ElementTree as ET
total = failed = skipped = 0
for a in (a for f in sys.argv[1:] for a in ET.parse(f).getroot().iter("assembly")):
    total += int(a.get("total")); failed += int(a.get("failed")) + int(a.get("errors")); skipped += int(a.get("skipped"))
print(f"{total - failed - skipped} passed, {failed} failed, {skipped} skipped")
sys.exit(1 if failed or total == 0 else 0)
PY
exit $status
