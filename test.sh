#!/bin/bash
# Builds everything and runs all tests under Xvfb. The tests run from their own output folder,
# where the build puts a copy of the program with its files, and keep their data in a temp HOME.
set -e
cd "$(dirname "$0")"
dotnet build QuasaRix.sln -nologo -v q
out=tests/QuasaRix.Tests/bin/Debug/net48
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
HOME=$(mktemp -d) xvfb-run -a bash -c "openbox & mono $out/xunit.console.exe $out/QuasaRix.Tests.dll -parallel none"
