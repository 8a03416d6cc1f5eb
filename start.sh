#!/usr/bin/env bash
# Starts the Kerberos and SQL Server stand-ins, then the program; they stop when the program ends.
# The stand-in's settings: connect to server "localhost" with this login and password.
PORT=1433
DATA="$HOME/.store-admin/data"
LOGIN=sa
PASSWORD=Store.Admin1

set -e
cd "$(dirname "$0")"
dotnet build src -nologo -v q
dotnet build stubs/SqlServer -nologo -v q
# A second start finds the stand-ins running and only starts the program, which hands over to the first.
if ! (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; then
    eval "$(stubs/Kerberos/realm.sh "$DATA/krb" $PORT)"
    dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll --port $PORT --data "$DATA" --login $LOGIN --password $PASSWORD &
    trap "kill $! \$(cat '$DATA/krb/kdc.pid')" EXIT
    until (exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null; do sleep 0.2; done
fi
mono src/bin/Debug/net48/MELDADEX.APP.Admin.exe "$@"
