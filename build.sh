#!/usr/bin/env bash
# LantaBex build, test and start script. Usage: ./build.sh test|start|stop
set -euo pipefail
cd "$(dirname "$0")"

DEB_PACKAGES="mono-complete mariadb-server unixodbc odbc-mariadb"
# the offer letter is converted to PDF by LibreOffice; the tests read the PDFs back with pdftotext; EMail.CheckServerIsOnline
# pings, which Mono hands to ping when not run as root
TEST_PACKAGES="libreoffice-writer-nogui poppler-utils iputils-ping"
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

stop_db() {
    [ -f "$1/mysqld.pid" ] || return 0
    local pid; pid="$(cat "$1/mysqld.pid")"
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.5; done
    rm -f "$1/mysqld.pid"
}

# A private MariaDB server: start_db <folder> <port> [fresh]; its data stays in <folder>/data unless "fresh" is given.
start_db() {
    local dir="$1" port="$2"
    stop_db "$dir"
    [ "${3:-}" = fresh ] && rm -rf "$dir"
    mkdir -p "$dir"
    local user_opt=""
    [ "$(id -u)" = 0 ] && user_opt="--user=root"
    [ -d "$dir/data" ] || mariadb-install-db --no-defaults --datadir="$dir/data" $user_opt --auth-root-authentication-method=socket $DB_SERVER_OPTIONS >"$dir/install.log" 2>&1
    mariadbd --no-defaults --datadir="$dir/data" $DB_SERVER_OPTIONS --port="$port" --bind-address=127.0.0.1 \
        --socket="$dir/mysqld.sock" --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" $user_opt </dev/null >/dev/null 2>&1 &
    for _ in $(seq 1 60); do
        mysqladmin --socket="$dir/mysqld.sock" ping >/dev/null 2>&1 && break
        sleep 0.5
    done
}

# The tests run on a MariaDB server of their own (port 3307, data under /tmp), made anew for each run.
TEST_DB_DIR=/tmp/lantabex-testdb
TEST_DB_PORT=3307

start_test_db() {
    start_db "$TEST_DB_DIR" $TEST_DB_PORT fresh
    mysql --socket="$TEST_DB_DIR/mysqld.sock" -e "CREATE USER 'lantabex'@'127.0.0.1' IDENTIFIED BY 'LantaBexTest1'; GRANT ALL PRIVILEGES ON *.* TO 'lantabex'@'127.0.0.1' WITH GRANT OPTION;"
}

# The site: its MariaDB (port 3308), fastcgi-mono-server4 running 005_LantaBexNET (127.0.0.1:9001) and nginx in front
# (http://127.0.0.1 and https://127.0.0.1, a self-signed certificate). Its database, logs and certificate stay in SITE_DIR.
SITE_PACKAGES="mono-fastcgi-server4 nginx-light openssl curl libreoffice-writer-nogui python3"
SITE_DIR="${SITE_DIR:-/tmp/lantabex-site}"
SITE_DB_PORT=3308
WEB_DIR="$PWD/005_LantaBexNET"

start_site() {
    install_missing $DEB_PACKAGES $SITE_PACKAGES
    stop_site
    dotnet build 005_LantaBexNET/LantaBex.WEB.csproj -c "$CONFIGURATION"
    dotnet build tools/LantaBex.Setup/LantaBex.Setup.csproj -c "$CONFIGURATION" -o "$SITE_DIR/setup"

    start_db "$SITE_DIR/db" $SITE_DB_PORT
    [ -f "$SITE_DIR/db-password" ] || openssl rand -hex 12 >"$SITE_DIR/db-password"
    local pass; pass="$(cat "$SITE_DIR/db-password")"
    mysql --socket="$SITE_DIR/db/mysqld.sock" -e "CREATE USER IF NOT EXISTS 'lantabex'@'127.0.0.1' IDENTIFIED BY '$pass'; GRANT ALL PRIVILEGES ON *.* TO 'lantabex'@'127.0.0.1' WITH GRANT OPTION;"
    mono "$SITE_DIR/setup/LantaBex.Setup.exe" "$WEB_DIR" 127.0.0.1 $SITE_DB_PORT lantabex "$pass"

    # the SACCO's mail goes to a local SMTP server (Python's smtpd, 127.0.0.1:2525) that writes each message to mail.log
    /usr/bin/python3 -u -m smtpd -n -c DebuggingServer 127.0.0.1:2525 </dev/null >>"$SITE_DIR/mail.log" 2>&1 &
    echo $! >"$SITE_DIR/smtpd.pid"
    mysql --socket="$SITE_DIR/db/mysqld.sock" -e "INSERT INTO Main.SMTPSettings(SMTPServer,SMTPPort,SenderEmail,DisplayName) SELECT '127.0.0.1',2525,'sacco@lantabex.test','LantaBex SACCO' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM Main.SMTPSettings)"

    mkdir -p "$SITE_DIR/nginx/tmp" && chmod 1777 "$SITE_DIR/nginx/tmp"
    [ -f "$SITE_DIR/site.crt" ] || openssl req -x509 -newkey rsa:2048 -nodes -days 825 -subj "/CN=127.0.0.1" \
        -keyout "$SITE_DIR/site.key" -out "$SITE_DIR/site.crt" 2>/dev/null
    cat >"$SITE_DIR/nginx/nginx.conf" <<NGINX
pid $SITE_DIR/nginx/nginx.pid;
error_log $SITE_DIR/nginx/error.log;
events {}
http {
    access_log $SITE_DIR/nginx/access.log;
    client_body_temp_path $SITE_DIR/nginx/tmp;
    fastcgi_temp_path $SITE_DIR/nginx/tmp;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:80;
        listen 127.0.0.1:443 ssl;
        ssl_certificate $SITE_DIR/site.crt;
        ssl_certificate_key $SITE_DIR/site.key;
        root $WEB_DIR;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9001;
        }
    }
}
NGINX
    fastcgi-mono-server4 /applications=/:"$WEB_DIR" /socket=tcp:127.0.0.1:9001 </dev/null >"$SITE_DIR/fastcgi.log" 2>&1 &
    echo $! >"$SITE_DIR/fastcgi.pid"
    as_root nginx -c "$SITE_DIR/nginx/nginx.conf" -p "$SITE_DIR/nginx"
    for _ in $(seq 1 120); do
        curl -ksf -o /dev/null https://127.0.0.1/Login/Login && break
        sleep 1
    done
    echo "LantaBex is up: https://127.0.0.1/ (staff user root, password LantaBexRoot1); ./build.sh stop ends it"
}

stop_site() {
    [ -f "$SITE_DIR/nginx/nginx.pid" ] && as_root kill "$(cat "$SITE_DIR/nginx/nginx.pid")" 2>/dev/null || true
    if [ -f "$SITE_DIR/fastcgi.pid" ]; then
        local pid; pid="$(cat "$SITE_DIR/fastcgi.pid")"
        kill "$pid" 2>/dev/null || true
        while kill -0 "$pid" 2>/dev/null; do sleep 0.5; done
    fi
    [ -f "$SITE_DIR/smtpd.pid" ] && kill "$(cat "$SITE_DIR/smtpd.pid")" 2>/dev/null || true
    stop_db "$SITE_DIR/db"
    rm -f "$SITE_DIR/nginx/nginx.pid" "$SITE_DIR/fastcgi.pid" "$SITE_DIR/smtpd.pid"
}

# The web tests use the started site: the solution is built before the site starts, so that the tests' build does not
# replace the site's assemblies under it.
run_tests() {
    rm -rf TestResults
    install_missing $DEB_PACKAGES $TEST_PACKAGES $SITE_PACKAGES
    dotnet build LantaBex.sln -c "$CONFIGURATION"
    start_test_db
    start_site
    dotnet test LantaBex.sln -c "$CONFIGURATION" --no-build --logger "trx;LogFileName=results.trx" --results-directory TestResults
}

case "${1:-}" in
    test) run_tests ;;
    start) start_site ;;
    stop) stop_site ;;
    *) echo "usage: $0 test|start|stop" >&2; exit 2 ;;
esac
