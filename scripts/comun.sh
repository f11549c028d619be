# Shared by start.sh and test.sh: installs what the site needs, builds it, and starts MariaDB,
# the stand-ins and the site (nginx + fastcgi-mono-server4) on this machine.
set -euo pipefail
RAIZ=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=$RAIZ/.run
CERT=/usr/local/share/ca-certificates/plataforma-pasarela.crt
LLAVE=/etc/ssl/private/plataforma-pasarela.key
export MONO_IOMAP=all
PAQUETES="mono-runtime mono-fastcgi-server4 nginx-light mariadb-server mariadb-client
    libmono-system-web-mvc3.0-cil libmono-system-web-razor2.0-cil libmono-system-web-webpages2.0-cil
    libmono-microsoft-web-infrastructure1.0-cil ca-certificates ca-certificates-mono openssl curl"

instalar()
{
    local faltan=""
    for p in $PAQUETES; do
        dpkg -s "$p" >/dev/null 2>&1 || faltan="$faltan $p"
    done
    if [ -n "$faltan" ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $faltan >/dev/null
    fi
}

compilar()
{
    dotnet build "$RAIZ/src/PlataformaOnline.csproj" -nologo -v q
    dotnet build "$RAIZ/stubs/SqlServer" -nologo -v q -o "$RUN/SqlServer"
    dotnet build "$RAIZ/stubs/Pasarela" -nologo -v q -o "$RUN/Pasarela"
}

esperar()
{
    for i in $(seq 1 120); do
        if curl -fs -o /dev/null "$1"; then return 0; fi
        sleep 1
    done
    echo "no responde: $1" >&2
    return 1
}

base_de_datos()
{
    service mariadb start >/dev/null
    mysql <<'SQL'
CREATE USER IF NOT EXISTS 'plataforma'@'localhost' IDENTIFIED BY 'Plataforma2026';
CREATE USER IF NOT EXISTS 'plataforma'@'127.0.0.1' IDENTIFIED BY 'Plataforma2026';
CREATE DATABASE IF NOT EXISTS GESMUN;
CREATE DATABASE IF NOT EXISTS GESWEB;
CREATE DATABASE IF NOT EXISTS GESADM;
GRANT ALL ON GESMUN.* TO 'plataforma'@'localhost', 'plataforma'@'127.0.0.1';
GRANT ALL ON GESWEB.* TO 'plataforma'@'localhost', 'plataforma'@'127.0.0.1';
GRANT ALL ON GESADM.* TO 'plataforma'@'localhost', 'plataforma'@'127.0.0.1';
SQL
    for f in "$RAIZ"/db/*.sql; do
        mysql < "$f"
    done
}

certificado()
{
    # One certificate per machine, made once and trusted system-wide: Mono's store holds one
    # certificate per subject, and a new one made for each checkout was not trusted.
    if [ ! -f "$CERT" ] || [ ! -f "$LLAVE" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
            -addext subjectAltName=DNS:localhost -keyout "$LLAVE" -out "$CERT" 2>/dev/null
        update-ca-certificates >/dev/null 2>&1
        # cert-sync drops the file of an older certificate of the same subject after adding the
        # new one; a second pass puts the new one back into Mono's store.
        cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1
    fi
}

iniciar()
{
    mkdir -p "$RUN"
    instalar
    compilar
    base_de_datos
    certificado
    detener
    dotnet "$RUN/SqlServer/SqlServer.dll" --port 1433 > "$RUN/sqlserver.log" 2>&1 &
    echo $! > "$RUN/sqlserver.pid"
    dotnet "$RUN/Pasarela/Pasarela.dll" --port 8443 --cert "$CERT" --key "$LLAVE" > "$RUN/pasarela.log" 2>&1 &
    echo $! > "$RUN/pasarela.pid"
    fastcgi-mono-server4 /applications=/:"$RAIZ/src" /socket=tcp:127.0.0.1:9000 /printlog=false > "$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    sed "s#RAIZ#$RAIZ#g" "$RAIZ/scripts/nginx.conf" > "$RUN/nginx.conf"
    nginx -c "$RUN/nginx.conf"
    esperar https://localhost:8443/checkout.js
    esperar http://127.0.0.1:8080/
}

detener()
{
    [ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    for s in fastcgi pasarela sqlserver; do
        if [ -f "$RUN/$s.pid" ]; then
            kill "$(cat "$RUN/$s.pid")" 2>/dev/null || true
            rm -f "$RUN/$s.pid"
        fi
    done
    sleep 1
}
