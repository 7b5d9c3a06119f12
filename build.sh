#!/usr/bin/env bash
# LantaBex build, test and start script. Usage: ./build.sh test
set -euo pipefail
cd "$(dirname "$0")"

DEB_PACKAGES="mono-complete"
CONFIGURATION="${CONFIGURATION:-Release}"

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

install_missing() {
    local missing=""
    for p in $DEB_PACKAGES; do
        dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
    done
    if [ -n "$missing" ]; then
        as_root apt-get update
        as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
    fi
}

run_tests() {
    install_missing
    rm -rf TestResults
    dotnet test LantaBex.sln -c "$CONFIGURATION" --logger "trx;LogFileName=results.trx" --results-directory TestResults
}

case "${1:-}" in
    test) run_tests ;;
    *) echo "usage: $0 test" >&2; exit 2 ;;
esac
