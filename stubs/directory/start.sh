# Starts the project's own directory server: slapd on a free loopback port, from slapd.conf and
# filled from directory.ldif, both kept here. Sourced by test.sh with a fresh folder as $1:
# exports LDAP_URL (ldap://127.0.0.1:PORT/base DN, read by the AccountManagement stand-in) and
# adds slapd's pid to PIDS.
directory_start() {
    local dir=$1 here port i
    here=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
    mkdir -p "$dir/data" || return 1
    sed "s|@DIR@|$dir|g" "$here/slapd.conf" > "$dir/slapd.conf"
    slapadd -q -f "$dir/slapd.conf" -l "$here/directory.ldif" || return 1
    port=$(/usr/bin/python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
    # -d 0 keeps slapd in the foreground, so $! is its pid.
    slapd -d 0 -f "$dir/slapd.conf" -h "ldap://127.0.0.1:$port/" 2>"$dir/slapd.log" &
    PIDS+=($!)
    export LDAP_URL="ldap://127.0.0.1:$port/dc=example,dc=org"
    for i in $(seq 50); do
        ldapsearch -x -H "ldap://127.0.0.1:$port/" -b dc=example,dc=org -s base >/dev/null 2>&1 && return 0
        sleep 0.1
    done
    echo "slapd did not answer on port $port" >&2; return 1
}
directory_start "$1"
unset -f directory_start
