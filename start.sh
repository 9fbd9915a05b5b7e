#!/usr/bin/env bash
# Serves the site on http://127.0.0.1:8080/, making the database at the first start.
cd "$(dirname "$0")"
[ -f src/App_Data/site.db ] || sqlite3 src/App_Data/site.db < src/App_Data/schema.sql
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 & fcgi=$!
nginx -p "$PWD/nginx/" -c nginx.conf -g 'daemon off;' & web=$!
trap 'kill $fcgi $web 2>/dev/null; wait' EXIT INT TERM
wait
