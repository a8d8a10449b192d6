#!/usr/bin/env bash
# Starts MariaDB for QUARENOR on this machine: its own data folder (.db), loopback only on port 3307,
# sql_mode=MSSQL and lower_case_table_names=1; loads QUARENOR/src/schema.sql when the database is new.
#   scripts/db.sh          start (if not running) and load the schema once
#   scripts/db.sh --reset  start, then drop the database and load the schema again (the tests use it)
#   scripts/db.sh stop     stop the server this script started
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
data=$root/.db
sock=$data/mysqld.sock
sql() { mariadb --no-defaults --socket="$sock" -uroot "$@"; }
if [ "$1" = stop ]; then
  [ -f "$data/mysqld.pid" ] && kill "$(cat "$data/mysqld.pid")" && rm -f "$data/mysqld.pid"
  exit 0
fi
if ! mariadb-admin --no-defaults --socket="$sock" -uroot ping >/dev/null 2>&1; then
  if [ ! -d "$data/data/mysql" ]; then
    mkdir -p "$data/data"
    mariadb-install-db --no-defaults --user="$(id -un)" --datadir="$data/data" --lower-case-table-names=1 >"$data/install.log" 2>&1
  fi
  nohup mariadbd --no-defaults --user="$(id -un)" --datadir="$data/data" --socket="$sock" --pid-file="$data/mysqld.pid" \
    --port=3307 --bind-address=127.0.0.1 --sql-mode=MSSQL --lower-case-table-names=1 --log-error="$data/error.log" >/dev/null 2>&1 &
  for i in $(seq 60); do
    mariadb-admin --no-defaults --socket="$sock" -uroot ping >/dev/null 2>&1 && break
    sleep 0.5
  done
fi
[ "$1" = --reset ] && sql -e "DROP DATABASE IF EXISTS quarenor"
if [ -z "$(sql -N -e "SHOW DATABASES LIKE 'quarenor'")" ]; then
  sql -e "CREATE DATABASE quarenor; CREATE USER IF NOT EXISTS 'quarenor'@'127.0.0.1' IDENTIFIED BY 'quarenor'; GRANT ALL ON quarenor.* TO 'quarenor'@'127.0.0.1';"
  sql quarenor < "$root/QUARENOR/src/schema.sql"
fi
