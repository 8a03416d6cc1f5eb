#!/bin/bash
# Stands in for Windows sign-in: a throwaway local Kerberos realm whose ticket for the current
# user lets Mono's SqlClient make Integrated Security logins to the SQL Server stand-in.
# Usage: realm.sh [DIR] [SQLPORT] (or KRB_DIR, SQL_PORT); starts krb5kdc (pid in DIR/kdc.pid),
# writes DIR/env and prints the exports the program must run with.
set -e
dir=$(realpath -m "${1:-${KRB_DIR:-/tmp/krb}}")
port=${2:-${SQL_PORT:-1433}}
realm=STANDIN.LOCAL
user=$(id -un)
mkdir -p "$dir"
rm -f "$dir"/principal* "$dir"/stash "$dir"/*.keytab "$dir"/ccache "$dir"/kdc.log
while :; do
    kport=$((20000 + RANDOM % 20000))
    grep -q ":$(printf %04X $kport) " /proc/net/tcp /proc/net/udp || break
done
cat > "$dir/krb5.conf" <<END
[libdefaults]
    default_realm = $realm
    dns_lookup_kdc = false
    dns_lookup_realm = false
    rdns = false
    forwardable = true
[realms]
    $realm = {
        kdc = 127.0.0.1:$kport
    }
[domain_realm]
    localhost = $realm
END
cat > "$dir/kdc.conf" <<END
[kdcdefaults]
    kdc_listen = 127.0.0.1:$kport
    kdc_tcp_listen = 127.0.0.1:$kport
[realms]
    $realm = {
        database_name = $dir/principal
        key_stash_file = $dir/stash
    }
[logging]
    kdc = FILE:$dir/kdc.log
END
export KRB5_CONFIG=$dir/krb5.conf KRB5_KDC_PROFILE=$dir/kdc.conf KRB5CCNAME=FILE:$dir/ccache
kdb5_util create -s -r $realm -P "throwaway-$RANDOM$RANDOM" > /dev/null
kadmin.local > /dev/null 2>&1 <<END
addprinc -randkey $user
addprinc -randkey MSSQLSvc/localhost:$port
addprinc -randkey MSSQLSvc/localhost
ktadd -k $dir/user.keytab $user
END
krb5kdc -n > /dev/null 2>&1 &
echo $! > "$dir/kdc.pid"
for i in $(seq 50); do
    kinit -k -t "$dir/user.keytab" "$user" 2> /dev/null && break
    sleep 0.1
done
klist -s
echo "export KRB5_CONFIG=$KRB5_CONFIG KRB5CCNAME=$KRB5CCNAME" | tee "$dir/env"
