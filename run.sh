#!/usr/bin/env bash
# ./run.sh start : install what is missing, build, start PostgreSQL, the site (fastcgi-mono-server4) and nginx.
# ./run.sh stop  : stop what start started.
# ./run.sh test  : the same on a freshly recreated database, run the tests, stop, exit with their status.
set -euo pipefail
ROOT="$(cd "$(dirname "$0")" && pwd)"
RUN="$ROOT/.run"
PORT="${ZEN_PORT:-8080}"
FCGI_PORT="${ZEN_FCGI_PORT:-9000}"
DB="$(grep -o 'Database=[A-Za-z0-9_]*' "$ROOT/src/Web.config" | head -1 | cut -d= -f2)"
URL="http://127.0.0.1:$PORT"

install() {
    local missing=0
    for cmd in mono fastcgi-mono-server4 nginx wkhtmltopdf pg_ctlcluster node; do
        command -v "$cmd" >/dev/null 2>&1 || missing=1
    done
    [ -d /usr/lib/postgresql ] || missing=1
    if [ "$missing" = 1 ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light postgresql wkhtmltopdf nodejs >/dev/null
    fi
}

build() {
    dotnet build "$ROOT/src/ZENTEVEL.csproj" -nologo -v q
}

psql_admin() { su postgres -c "psql -v ON_ERROR_STOP=1 -qAt $*"; }

database() {
    local version
    version="$(ls /usr/lib/postgresql | sort -n | tail -1)"
    pg_lsclusters -h | grep -q "^$version main" || pg_createcluster "$version" main >/dev/null
    pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
    for _ in $(seq 30); do psql_admin "-c 'SELECT 1'" >/dev/null 2>&1 && break; sleep 1; done
    if [ "$(psql_admin "-c \"SELECT 1 FROM pg_roles WHERE rolname='zentevel'\"")" != 1 ]; then
        psql_admin "-c \"CREATE ROLE zentevel LOGIN PASSWORD 'zentevel'\""
    fi
    if [ "${1:-}" = fresh ]; then
        psql_admin "-c 'DROP DATABASE IF EXISTS $DB'"
    fi
    if [ "$(psql_admin "-c \"SELECT 1 FROM pg_database WHERE datname='$DB'\"")" != 1 ]; then
        psql_admin "-c 'CREATE DATABASE $DB OWNER zentevel'"
        PGPASSWORD=zentevel psql -h 127.0.0.1 -U zentevel -d "$DB" -v ON_ERROR_STOP=1 -q -f "$ROOT/db/schema.sql" >/dev/null
    fi
}

stop() {
    for name in nginx fastcgi; do
        if [ -f "$RUN/$name.pid" ]; then
            kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
            rm -f "$RUN/$name.pid"
        fi
    done
}

start() {
    install
    build
    stop
    database "${1:-}"
    mkdir -p "$RUN/tmp" "$ROOT/src/App_Data/Mail" "$ROOT/src/App_Data/Logs"
    sed -e "s#__PORT__#$PORT#; s#__FCGI_PORT__#$FCGI_PORT#; s#__ROOT__#$ROOT#" "$ROOT/nginx.conf" > "$RUN/nginx.conf"
    (cd "$ROOT/src" && exec fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
        > "$RUN/fastcgi.log" 2>&1) &
    echo $! > "$RUN/fastcgi.pid"
    nginx -p "$RUN/" -c "$RUN/nginx.conf" -g "daemon off;" > "$RUN/nginx.log" 2>&1 &
    echo $! > "$RUN/nginx.pid"
    for _ in $(seq 180); do
        curl -s -o /dev/null "$URL/Admin/DashBoard/Index" && \
            [ "$(curl -s -o /dev/null -w '%{http_code}' "$URL/Admin/DashBoard/Index")" = 200 ] && break
        sleep 1
    done
    echo "The site runs at $URL/ (admin: $URL/Admin/DashBoard/Index)"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    test)
        start fresh
        status=0
        (cd "$ROOT" && ZEN_URL="$URL" ZEN_DB="$DB" python3 -m pytest -q tests) || status=$?
        stop
        exit "$status"
        ;;
    *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
