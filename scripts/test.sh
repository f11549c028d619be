#!/usr/bin/env bash
# Builds and starts the site with MariaDB and the stand-ins, loads the tests' rows, runs
# tests/PlataformaOnline.Tests under mono, stops what it started; exits non-zero on any failure.
source "$(dirname "$0")/comun.sh"
# Built before the site starts: the build writes src/bin, which would restart a running site.
instalar
dotnet build "$RAIZ/tests/PlataformaOnline.Tests" -nologo -v q
iniciar
trap detener EXIT
mysql < "$RAIZ/tests/PlataformaOnline.Tests/Datos.sql"
paquetes=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
# Sign-in is refused from 23:41 to 23:59, and most tests sign in first.
while [ "$(date +%H%M)" -ge 2340 ]; do sleep 20; done
set +e
mono "$paquetes/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    "$RAIZ/tests/PlataformaOnline.Tests/bin/PlataformaOnline.Tests.dll" | tee "$RUN/pruebas.log"
rc=${PIPESTATUS[0]}
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/\1 \2 \3/p' "$RUN/pruebas.log" |
    { read total errores fallidas; echo "$((total - fallidas)) passed, $((fallidas + errores)) failed"; }
exit $rc
