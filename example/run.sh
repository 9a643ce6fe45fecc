#!/usr/bin/env bash
# Starts the example as the ERP host: builds, installs the stand-in invoicing software
# (stubs/KpSetup) into example/bin, and runs the example with the stand-in lock file
# stubs/lock.txt. Optional arguments, a file and a code, go to FileCryptEx.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build all.slnx -nologo -v q
export MONO_REGISTRY_PATH="$PWD/example/bin/registry"
mono stubs/KpSetup/bin/Debug/net48/KpSetup.exe example/bin/fwkp
xvfb-run -a mono example/bin/Debug/net48/Example.exe stubs/lock.txt "$@"
