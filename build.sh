#!/usr/bin/env bash
# Builds everything: the C stand-ins under stubs/ (when present) and the solution.
set -euo pipefail
cd "$(dirname "$0")"
if [ -f stubs/Makefile ]; then make -C stubs; fi
dotnet build TvTuner.slnx
