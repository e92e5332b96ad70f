#!/usr/bin/env bash
# Starts the web admin here: MariaDB (standing in for SQL Server), Redis, the outside servers'
# stand-in (stubs/OutsideServers), fastcgi-mono-server4 and nginx; prints the login URL; stops them
# all on Ctrl-C. Builds and installs nothing: build first with `dotnet build Garletix.sln`.
#   ./start.sh             everything, in the foreground
#   ./start.sh --services  only MariaDB and Redis, left running (for tests and CI)
#   ./start.sh --site      everything, left running (for tests and CI)
#   ./start.sh --stop      stops what --services or --site left running
# Ports: DB_PORT (3306), REDIS_PORT (6379), 8080 (site), 9000 (fastcgi), 8090 (outside servers).
# Data: .data/ (delete it to start afresh).
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
DATA=$ROOT/.data RUN=$ROOT/.data/run LOG=$ROOT/.data/log
SITE=$ROOT/003_GarletixWebadmin/src
export DB_PORT=${DB_PORT:-3306} REDIS_PORT=${REDIS_PORT:-6379}
DB_PASSWORD=garletix
CONNECTION="Data Source=127.0.0.1,$DB_PORT;Initial Catalog=garletix;User ID=root;Password=$DB_PASSWORD"
SOCKET=$RUN/mysqld.sock

stop() {
  for f in nginx fastcgi outside redis mariadb; do
    [ -f "$RUN/$f.pid" ] || continue
    pid=$(cat "$RUN/$f.pid"); rm -f "$RUN/$f.pid"
    kill "$pid" 2>/dev/null || continue
    for _ in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.2; done
  done
}

wait_for() { # name, command: waits up to 60 s
  for _ in $(seq 300); do eval "$2" >/dev/null 2>&1 && return 0; sleep 0.2; done
  echo "$1 did not start; see $LOG" >&2; exit 1
}

not_running() {
  for f in "$RUN"/*.pid; do
    if [ -f "$f" ] && kill -0 "$(cat "$f")" 2>/dev/null; then
      echo "already running ($f): ./start.sh --stop first" >&2; exit 1
    fi
  done
}

start_services() {
  mkdir -p "$RUN" "$LOG" "$DATA/redis"
  local fresh=0
  if [ ! -d "$DATA/mysql/mysql" ]; then
    fresh=1
    mariadb-install-db --no-defaults --user=root --datadir="$DATA/mysql" --auth-root-authentication-method=normal \
      --skip-test-db --lower-case-table-names=1 >"$LOG/mariadb-install.log" 2>&1
  fi
  mariadbd --no-defaults --user=root --datadir="$DATA/mysql" --socket="$SOCKET" --pid-file="$RUN/mariadbd.pid.own" \
    --bind-address=127.0.0.1 --port="$DB_PORT" --skip-name-resolve --sql-mode=MSSQL --lower-case-table-names=1 \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci --log-error="$LOG/mariadb.err" >>"$LOG/mariadb.out" 2>&1 &
  echo $! >"$RUN/mariadb.pid"
  redis-server --bind 127.0.0.1 --port "$REDIS_PORT" --save '' --appendonly no --dir "$DATA/redis" \
    --logfile "$LOG/redis.log" >>"$LOG/redis.out" 2>&1 &
  echo $! >"$RUN/redis.pid"
  wait_for MariaDB "mariadb-admin --socket='$SOCKET' -uroot ping"
  wait_for Redis "redis-cli -p $REDIS_PORT ping"
  if [ "$fresh" = 1 ]; then # root, with a password, over TCP too
    mariadb --socket="$SOCKET" -uroot -e "
      CREATE USER IF NOT EXISTS root@'127.0.0.1'; GRANT ALL ON *.* TO root@'127.0.0.1' WITH GRANT OPTION;
      SET PASSWORD FOR root@'127.0.0.1' = PASSWORD('$DB_PASSWORD'); SET PASSWORD FOR root@localhost = PASSWORD('$DB_PASSWORD');"
  fi
  if [ ! -d "$DATA/mysql/garletix" ]; then # the schema and first data go through the SQL Server stand-in
    mariadb --socket="$SOCKET" -uroot -p"$DB_PASSWORD" -e "CREATE DATABASE garletix"
    if ! mono "$ROOT/db/SqlRun/bin/SqlRun.exe" "$CONNECTION" "$ROOT/db/schema.sql" "$ROOT/db/seed.sql"; then
      mariadb --socket="$SOCKET" -uroot -p"$DB_PASSWORD" -e "DROP DATABASE garletix"
      echo "db/schema.sql or db/seed.sql failed to load (built? dotnet build Garletix.sln)" >&2; exit 1
    fi
  fi
}

start_site() {
  [ -f "$SITE/bin/Garletix.Web.admin.dll" ] || { echo "build first: dotnet build Garletix.sln" >&2; exit 1; }
  start_services
  # the outside HTTP servers' stand-in; what would be sent goes to the site's outbox folder
  mono "$ROOT/stubs/OutsideServers/bin/OutsideServers.exe" "$SITE/App_Data/outbox" http://127.0.0.1:8090/ \
    >"$LOG/outside.log" 2>&1 &
  echo $! >"$RUN/outside.pid"
  mkdir -p "$DATA/nginx"
  cat >"$DATA/nginx/nginx.conf" <<EOF
worker_processes 1;
user root;
daemon off;
pid $RUN/nginx.pid.nginx;
error_log $LOG/nginx.err;
events {}
http {
  include /etc/nginx/mime.types;
  access_log $LOG/nginx.access.log;
  client_body_temp_path $DATA/nginx/body;
  fastcgi_temp_path $DATA/nginx/fastcgi;
  proxy_temp_path $DATA/nginx/proxy;
  uwsgi_temp_path $DATA/nginx/uwsgi;
  scgi_temp_path $DATA/nginx/scgi;
  server {
    listen 127.0.0.1:8080;
    root $SITE;
    location /admin/ {
      alias $SITE/;
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$request_filename;
      fastcgi_param PATH_INFO "";
    }
  }
}
EOF
  MONO_IOMAP=all fastcgi-mono-server4 /applications=/admin:"$SITE" /socket=tcp:127.0.0.1:9000 \
    >"$LOG/fastcgi.log" 2>&1 &
  echo $! >"$RUN/fastcgi.pid"
  nginx -c "$DATA/nginx/nginx.conf" >>"$LOG/nginx.out" 2>&1 &
  echo $! >"$RUN/nginx.pid"
  wait_for nginx "(exec 3<>/dev/tcp/127.0.0.1/8080)"
  wait_for "outside servers" "(exec 3<>/dev/tcp/127.0.0.1/8090)"
  echo
  echo "Garletix web admin: http://127.0.0.1:8080/admin/login.aspx"
  echo "Account: admin / admin888 (login code: see README; it goes to the outbox below)"
  echo "Messages that would be sent (login codes): $SITE/App_Data/outbox"
}

case "${1:-}" in
  --stop) stop; exit 0 ;;
  --services) not_running; trap 'stop' EXIT; start_services; trap - EXIT
    echo "MariaDB on 127.0.0.1:$DB_PORT, Redis on 127.0.0.1:$REDIS_PORT"; exit 0 ;;
  --site) not_running; trap 'stop' EXIT; start_site; trap - EXIT; exit 0 ;;
esac

not_running
trap 'stop' EXIT
trap 'exit 0' INT TERM
start_site
echo "Ctrl-C stops everything."
wait
