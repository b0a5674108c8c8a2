#!/usr/bin/env bash
# Starts the site (build, database from the schema when missing, fastcgi-mono-server4 and nginx on
# 127.0.0.1) or stops it:  ./site.sh start [PORT]   ./site.sh stop
# PORT defaults to $PORT or 8080; the FastCGI server listens on PORT + 1.
set -e
top=$(cd "$(dirname "$0")" && pwd)
run="$top/run"
site="$top/OpenAPI.Web.Mvc"

stop() {
  for p in nginx fastcgi; do
    if [ -f "$run/$p.pid" ]; then
      kill "$(cat "$run/$p.pid")" 2>/dev/null || true
      rm -f "$run/$p.pid"
    fi
  done
}

case "${1:-start}" in
  stop)
    stop
    echo "stopped"
    ;;
  start)
    port=${2:-${PORT:-8080}}
    fcgi=$((port + 1))
    stop
    mkdir -p "$run" "$site/App_Data"
    dotnet build "$top/OpenAPI.Web.Mvc/OpenAPI.Web.Mvc.csproj" -nologo -v q
    [ -f "$site/App_Data/OpenAPI.sdf" ] || sqlite3 "$site/App_Data/OpenAPI.sdf" < "$top/OpenAPI.Model/db/OpenAPI.sql"
    cd "$site"
    nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi > "$run/fastcgi.log" 2>&1 &
    echo $! > "$run/fastcgi.pid"
    sed -e "s|@RUN@|$run|g" -e "s|@SITE@|$site|g" -e "s|@PORT@|$port|g" -e "s|@FCGI_PORT@|$fcgi|g" \
      "$top/nginx.conf" > "$run/nginx.conf"
    nginx -e "$run/nginx-error.log" -c "$run/nginx.conf"
    echo "OpenAPI: http://127.0.0.1:$port/"
    ;;
  *)
    echo "usage: $0 start [PORT] | stop" >&2
    exit 2
    ;;
esac
