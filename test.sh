#!/usr/bin/env bash
# Builds the whole solution (program, stand-ins, tests) and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build PortfolioManager.sln -nologo -v:q -clp:ErrorsOnly
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
status=0
MONO_IOMAP=all mono "$runner" tests/PortfolioManager.Tests/bin/Debug/net48/PortfolioManager.Tests.dll -noappdomain -parallel none 2>&1 | tee "$out" || status=$?
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" | tail -1 |
  while read -r total errors failed skipped; do
    echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
  done
rm -f "$out"
exit $status
