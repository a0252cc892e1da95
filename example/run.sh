#!/bin/bash
# Builds the example with the stand-ins from stubs/ beside it and starts it under Mono and Xvfb.
cd "$(dirname "$0")/.."
OUT=example/bin/Debug/net48
dotnet build example/Example.csproj -nologo -v q || exit 1
for p in stubs/*/*.csproj; do dotnet build "$p" -nologo -v q -o "$OUT" || exit 1; done
xvfb-run -a mono "$OUT/Example.exe"
