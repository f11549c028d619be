#!/usr/bin/env bash
# Builds and starts the site at http://127.0.0.1:8080/ with MariaDB and the stand-ins; Ctrl+C stops it.
source "$(dirname "$0")/comun.sh"
iniciar
trap detener EXIT
echo "Sitio en http://127.0.0.1:8080/ (Ctrl+C para detener)"
while true; do sleep 3600; done
