#!/usr/bin/env bash
# Runs every test assembly under Mono (inside xvfb-run, for the WinForms tests) with the xunit console runner; prints one
# "N passed, N failed" line and fails when any test or assembly fails.
set -u
cd "$(dirname "$0")/.."
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
export MONO_IOMAP=all
passed=0; failed=0; rc=0
for dll in tests/*.Tests/bin/Release/net48/*.Tests.dll; do
  out=$(xvfb-run -a mono "$runner" "$dll" -noappdomain -parallel none 2>&1) || rc=1
  echo "$out"
  line=$(echo "$out" | grep -E 'Total: ' | tail -1)
  t=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/'); f=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
  [ -n "$line" ] || { echo "no result from $dll"; rc=1; continue; }
  passed=$((passed + t - f)); failed=$((failed + f))
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ] && exit $rc || exit 1
