#!/bin/sh
# Installs what BrileNex needs and is missing (Debian's mono-devel). Does nothing twice.
set -e
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends mono-devel
fi
