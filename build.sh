#!/usr/bin/env bash
# LantaBex build, test and start script. Usage: ./build.sh test
set -euo pipefail
cd "$(dirname "$0")"

DEB_PACKAGES="mono-complete mariadb-server unixodbc odbc-mariadb"
# the offer letter is converted to PDF by LibreOffice; the tests read the PDFs back with pdftotext
TEST_PACKAGES="libreoffice-writer-nogui poppler-utils"
CONFIGURATION="${CONFIGURATION:-Release}"

as_root() { if [ "$(id -u)" = 0 ]; then "$@"; else sudo "$@"; fi; }

install_missing() {
    local missing=""
    for p in "$@"; do
        dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
    done
    if [ -n "$missing" ]; then
        as_root apt-get update
        as_root env DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $missing
    fi
}

# The code was written for a MySQL server with case-insensitive table names and no strict mode.
DB_SERVER_OPTIONS="--lower-case-table-names=1 --sql-mode=NO_ENGINE_SUBSTITUTION"

# The tests run on a MariaDB server of their own (port 3307, data under /tmp), made anew for each run.
TEST_DB_DIR=/tmp/lantabex-testdb
TEST_DB_PORT=3307

start_test_db() {
    if [ -f "$TEST_DB_DIR/mysqld.pid" ]; then
        kill "$(cat "$TEST_DB_DIR/mysqld.pid")" 2>/dev/null || true
        while [ -S "$TEST_DB_DIR/mysqld.sock" ] && mysqladmin --socket="$TEST_DB_DIR/mysqld.sock" ping >/dev/null 2>&1; do sleep 0.5; done
    fi
    rm -rf "$TEST_DB_DIR" && mkdir -p "$TEST_DB_DIR"
    local user_opt=""
    [ "$(id -u)" = 0 ] && user_opt="--user=root"
    mariadb-install-db --no-defaults --datadir="$TEST_DB_DIR/data" $user_opt --auth-root-authentication-method=socket $DB_SERVER_OPTIONS >"$TEST_DB_DIR/install.log" 2>&1
    mariadbd --no-defaults --datadir="$TEST_DB_DIR/data" $DB_SERVER_OPTIONS --port=$TEST_DB_PORT --bind-address=127.0.0.1 \
        --socket="$TEST_DB_DIR/mysqld.sock" --pid-file="$TEST_DB_DIR/mysqld.pid" --log-error="$TEST_DB_DIR/error.log" $user_opt </dev/null >/dev/null 2>&1 &
    for _ in $(seq 1 60); do
        mysqladmin --socket="$TEST_DB_DIR/mysqld.sock" ping >/dev/null 2>&1 && break
        sleep 0.5
    done
    mysql --socket="$TEST_DB_DIR/mysqld.sock" -e "CREATE USER 'lantabex'@'127.0.0.1' IDENTIFIED BY 'LantaBexTest1'; GRANT ALL PRIVILEGES ON *.* TO 'lantabex'@'127.0.0.1' WITH GRANT OPTION;"
}

run_tests() {
    install_missing $DEB_PACKAGES $TEST_PACKAGES
    start_test_db
    rm -rf TestResults
    dotnet test LantaBex.sln -c "$CONFIGURATION" --logger "trx;LogFileName=results.trx" --results-directory TestResults
}

case "${1:-}" in
    test) run_tests ;;
    *) echo "usage: $0 test" >&2; exit 2 ;;
esac
