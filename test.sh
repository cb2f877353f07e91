#!/bin/bash
# Builds the program, the stand-ins and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$(mktemp -d)"
# HOME too: Mono keeps the per-user keys (the program's settings) under $HOME/.mono/registry
HOME="$MONO_REGISTRY_PATH" xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/Tests.dll -parallel none -noshadow "$@"
