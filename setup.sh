#!/usr/bin/env bash
# Installs with apt what the build, the tests and the site need, skipping what is there.
set -e
pkgs="mono-complete libmono-system-web-mvc3.0-cil libmono-system-web-razor2.0-cil
libmono-system-web-webpages2.0-cil libmono-system-web-webpages-razor2.0-cil libmono-sqlite4.0-cil
sqlite3 libgdiplus mono-fastcgi-server4 nginx-light"
missing=""
for p in $pkgs; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
