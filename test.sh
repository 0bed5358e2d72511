#!/bin/bash
# Builds everything and runs all tests under Xvfb, with openbox as its window manager. The tests
# run from their own output folder, where the build puts a copy of the program with its files,
# and keep their data in a temp HOME.
set -e
cd "$(dirname "$0")"
dotnet build QuasaRix.sln -nologo -v q
out=tests/QuasaRix.Tests/bin/Debug/net48
results=$(mktemp)
export MONO_IOMAP=all PATH="$PWD/stubs/bin:$PATH"
status=0
HOME=$(mktemp -d) xvfb-run -a bash -c "openbox & mono $out/xunit.console.exe $out/QuasaRix.Tests.dll -parallel none -xml $results" || status=$?
python3 -c "import sys, xml.etree.ElementTree as T; a = T.parse(sys.argv[1]).getroot().find('assembly'); print(a.get('passed') + ' passed, ' + str(int(a.get('failed')) + int(a.get('errors'))) + ' failed')" "$results"
exit $status
