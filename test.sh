#!/bin/bash
# Builds the library, the stand-ins in stubs/ and the tests, starts the servers the tests use
# (a two-screen X server, an SMTP server, the directory server), runs every test under Mono and
# stops the servers again. Ends with "N passed, N failed".
set -u
shopt -s nullglob
cd "$(dirname "$0")"
ROOT=$PWD
WORK=$(mktemp -d)
OUT=$ROOT/tests/bin/Debug/net48
PIDS=()
cleanup() { for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null; done; wait 2>/dev/null; rm -rf "$WORK"; }
trap cleanup EXIT

dotnet build tests/Tests.csproj -nologo -v q || exit 1
for p in stubs/*/*.csproj; do dotnet build "$p" -nologo -v q -o "$OUT" || exit 1; done

# Two 1024x768 screens side by side (Xorg's dummy driver with Xinerama), as root.
N=$(for n in $(seq 20 99); do [ -e /tmp/.X11-unix/X$n ] || [ -e /tmp/.X$n-lock ] || { echo $n; break; }; done)
Xorg :$N -noreset -config "$ROOT/../shared/two-screens.xorg.conf" -logfile "$WORK/xorg.log" -nolisten tcp vt7 >/dev/null 2>&1 &
PIDS+=($!)
for i in $(seq 100); do [ -e /tmp/.X11-unix/X$N ] && break; sleep 0.1; done
export DISPLAY=:$N

# SMTP server on loopback (tests/smtp_server.py): STARTTLS with its own certificate, which the
# tests trust, and a login as user/secret; it writes each mail it takes into a Maildir.
export SMTP_PORT=$(( 20000 + RANDOM % 10000 )) SMTP_MAILDIR=$WORK/mail SMTP_CERT=$WORK/smtp.crt
openssl req -x509 -newkey rsa:2048 -nodes -subj /CN=localhost -days 2 -keyout "$WORK/smtp.key" -out "$SMTP_CERT" 2>/dev/null || exit 1
/usr/bin/python3 -W ignore tests/smtp_server.py $SMTP_PORT "$SMTP_CERT" "$WORK/smtp.key" "$SMTP_MAILDIR" user secret &
PIDS+=($!)

# Directory server (slapd) filled from the LDIF in stubs/directory; exports its address and
# adds its process to PIDS.
source stubs/directory/start.sh "$WORK/ldap"

cd "$OUT"
mono "$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net472/xunit.console.exe | tail -1)" Tests.dll -noshadow 2>&1 | tee "$WORK/result.txt"
cd "$ROOT"
read -r total errors failed skipped < <(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$WORK/result.txt")
[ -n "${total:-}" ] || { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed"
[ $((errors + failed)) -eq 0 ]
