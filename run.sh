#!/usr/bin/env bash
# ./run.sh start  builds the site, starts PostgreSQL (loading db/ into a fresh database when it is
#                 missing), the SQL Server stand-in, fastcgi-mono-server4 and nginx on 127.0.0.1
# ./run.sh test   builds, starts the same services on a fresh test database, runs the tests, stops
# ./run.sh stop   stops what start started
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
RUN=/tmp/backoffice
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | tail -n 1)
PGPORT=55432
SITE_URL=http://127.0.0.1:8080/
DB=${DB:-backoffice}
export PG_CONNECTION="Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=$DB"

build() {
  dotnet build -c Release -v q -nologo "$ROOT/stubs/SqlServer/SqlServer.csproj"
  dotnet build -v q -nologo "$ROOT/src/Site.csproj"
}

stop() {
  for p in nginx fastcgi sqlserver; do
    [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true
    rm -f "$RUN/$p.pid"
  done
  [ -d "$RUN/pg" ] && runuser -u postgres -- "$PGBIN/pg_ctl" -D "$RUN/pg" -m fast stop >/dev/null 2>&1 || true
}

start() {
  mkdir -p "$RUN/import" "$RUN/nginx" "$ROOT/src/Upload" "$ROOT/src/management/Documents/NSDLOfflineClientXML" "$ROOT/src/ExportFiles"
  chmod 777 "$RUN" "$RUN/import"
  if [ ! -d "$RUN/pg" ]; then
    install -d -o postgres "$RUN/pg"
    runuser -u postgres -- "$PGBIN/initdb" -D "$RUN/pg" --auth=trust -U postgres >/dev/null
  fi
  runuser -u postgres -- "$PGBIN/pg_ctl" -D "$RUN/pg" -w -l "$RUN/pg.log" \
    -o "-p $PGPORT -k $RUN -c listen_addresses=127.0.0.1" start >/dev/null
  local psql="psql -h 127.0.0.1 -p $PGPORT -U postgres"
  if [ "${FRESH:-0}" = 1 ]; then $psql -q -c "drop database if exists $DB" postgres; fi
  if [ -z "$($psql -tAc "select 1 from pg_database where datname='$DB'" postgres)" ]; then
    $psql -q -c "create database $DB" postgres
    "$ROOT/db/load.sh" -h 127.0.0.1 -p $PGPORT -U postgres -d "$DB"
  fi
  dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" "$ROOT/src/web.config" >"$RUN/sqlserver.log" 2>&1 &
  echo $! >"$RUN/sqlserver.pid"
  LANG=C.UTF-8 fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 >"$RUN/fastcgi.log" 2>&1 &
  echo $! >"$RUN/fastcgi.pid"
  cat >"$RUN/nginx/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx/error.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  client_body_temp_path $RUN/nginx;
  fastcgi_temp_path $RUN/nginx;
  server {
    listen 127.0.0.1:8080;
    root $ROOT/src;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
  nginx -c "$RUN/nginx/nginx.conf"
  for i in $(seq 1 120); do
    curl -sf -o /dev/null "${SITE_URL}Login.aspx" && break
    sleep 1
  done
  curl -sf -o /dev/null "${SITE_URL}Login.aspx" || { echo "the site did not start; see $RUN/*.log"; exit 1; }
  echo "Sign in at ${SITE_URL}Login.aspx (demo / demo123)"
}

case "${1:-}" in
  start) stop; build; start ;;
  stop) stop ;;
  test)
    stop; build
    DB=backoffice_test; export PG_CONNECTION="Host=127.0.0.1;Port=$PGPORT;Username=postgres;Database=$DB"
    FRESH=1 start
    trap stop EXIT
    SITE_URL=$SITE_URL PG_PORT=$PGPORT PG_DB=$DB dotnet test "$ROOT/tests/Site.Tests" -nologo
    ;;
  *) echo "usage: $0 start|test|stop"; exit 2 ;;
esac
