#!/usr/bin/env bash
# Builds everything and runs the xunit tests under Mono and Xvfb; prints "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build Desktop.sln -nologo -v q || { echo "build failed"; exit 1; }
# The runner is copied beside the tests and runs them without an app domain of their own: Mono's unloading of a
# test domain crashed or hung in the finalizer at the end of the run.
tests=tests/Desktop.Tests/bin/Debug/net48
export MONO_IOMAP=all
log=$(mktemp)
xvfb-run -a mono "$tests/xunit.console.exe" "$tests/Desktop.Tests.dll" -noshadow -appdomains denied "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
total=$(grep -oP 'Total: \K[0-9]+' "$log" | tail -1); failed=$(grep -oP 'Failed: \K[0-9]+' "$log" | tail -1)
errors=$(grep -oP 'Errors: \K[0-9]+' "$log" | tail -1); skipped=$(grep -oP 'Skipped: \K[0-9]+' "$log" | tail -1)
total=${total:-0}; failed=$(( ${failed:-0} + ${errors:-0} )); skipped=${skipped:-0}
echo "$(( total - failed - skipped )) passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$total" -gt 0 ] && [ "$failed" -eq 0 ]
