#!/usr/bin/env bash
# Builds every project and runs every test project; the last line sums them: "N passed, N failed".
# The net48 tests run under Mono and need a display, so they run under xvfb-run.
set -u
cd "$(dirname "$0")"
dotnet build DataScience.sln || { echo "0 passed, 1 failed"; exit 1; }
passed=0; failed=0; skipped=0; status=0
for project in $(grep -rl --include='*.csproj' Microsoft.NET.Test.Sdk . | sort); do
  log=$(mktemp)
  runner=""; grep -q '<TargetFramework>net48' "$project" && runner="xvfb-run -a"
  # Mono's libgdiplus now and then aborts the test host natively ("double free or corruption")
  # with no test failed; such a project runs once more. A failed test is never run again.
  for attempt in 1 2; do
    $runner dotnet test "$project" --no-build --blame-hang-timeout 10m 2>&1 | tee "$log"
    result=${PIPESTATUS[0]}
    grep -q 'Test host process crashed' "$log" && ! grep -qE 'Failed!|^ +Failed ' "$log" || break
  done
  [ "$result" -eq 0 ] || status=1
  line=$(grep -E '(Passed|Failed)! +- ' "$log" | tail -n 1)
  [ -n "$line" ] || { status=1; failed=$((failed + 1)); }
  count() { echo "$line" | grep -oE "$1: +[0-9]+" | grep -oE '[0-9]+' || echo 0; }
  passed=$((passed + $(count Passed))); failed=$((failed + $(count Failed))); skipped=$((skipped + $(count Skipped)))
  rm -f "$log"
done
echo "$passed passed, $failed failed, $skipped skipped"
exit $status
