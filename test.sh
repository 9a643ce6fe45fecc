#!/usr/bin/env bash
# Builds everything, then runs the tests under Mono inside a virtual display (the code shows
# message boxes), with the registry in the build folder.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build all.slnx
export MONO_REGISTRY_PATH="$PWD/tests/bin/registry"
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/Tests.dll -noshadow
