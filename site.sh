#!/usr/bin/env bash
# Builds the site and serves it on 127.0.0.1:$PORT (default 8080): bash site.sh start | stop | test
set -eu
cd "$(dirname "$0")"
W=$PWD/.site ROOT=$PWD/src/WebApplication_AircraftBlink PORT=${PORT:-8080}
case ${1:-start} in
start)
    dotnet build "$ROOT" -nologo -v q
    # With MONO_IOMAP, the pages' C:\Data\MapData is read from this work folder, linked to App_Data.
    mkdir -p "$W/C:/Data" && ln -sfn "$ROOT/App_Data" "$W/C:/Data/MapData"
    sed "s|PORT|$PORT|; s|ROOT|$ROOT|; s|FASTCGI|$((PORT + 1))|" site.nginx.conf >"$W/nginx.conf"
    cd "$W"
    MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:$((PORT + 1)) </dev/null >fastcgi.log 2>&1 &
    echo $! >fastcgi.pid
    nginx -p "$W" -c nginx.conf </dev/null >>nginx.log 2>&1
    timeout 120 bash -c "until curl -sf http://127.0.0.1:$PORT/WebForm1.aspx >/dev/null; do sleep 1; done"
    echo "serving http://127.0.0.1:$PORT/" ;;
stop)
    nginx -p "$W" -c nginx.conf -s stop || true
    kill "$(cat "$W/fastcgi.pid")" || true ;;
test)
    trap 'bash site.sh stop' EXIT
    bash site.sh start
    SITE_URL=http://127.0.0.1:$PORT dotnet test tests/SiteTests ;;
esac
