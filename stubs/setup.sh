#!/usr/bin/env bash
# Readies this machine for the MofGateway stand-in (run as root, safe to run again): the Ministry's
# host names point at 127.0.0.1, and the stand-in gets a self-signed certificate in a PFX that Mono reads.
set -euo pipefail
cd "$(dirname "$0")"

hosts="127.0.0.1 test-bramka.e-deklaracje.mf.gov.pl test-bramka.edeklaracje.gov.pl test-ubd.mf.gov.pl"
grep -qxF "$hosts" /etc/hosts || echo "$hosts" >> /etc/hosts

if [ ! -f MofGateway/gateway.pfx ]; then
    work=$(mktemp -d)
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=bramka.e-deklaracje.mf.gov.pl" \
        -keyout "$work/key.pem" -out "$work/cert.pem" 2>/dev/null
    openssl pkcs12 -export -in "$work/cert.pem" -inkey "$work/key.pem" -out MofGateway/gateway.pfx \
        -passout pass:MofGateway -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
    rm -rf "$work"
fi
