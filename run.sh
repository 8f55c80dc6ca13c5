#!/bin/sh
# Builds if needed, starts the billing stand-in on 127.0.0.1:4900 in the background, then the
# program under Mono on the current display. The stand-in stops when the program ends.
set -e
cd "$(dirname "$0")"
dotnet build EasyBill.slnx -v quiet -nologo
mono stubs/BillingServer/bin/Debug/net48/BillingServer.exe 4900 > billing.log 2>&1 &
SERVER=$!
trap 'kill $SERVER' EXIT
cd src/bin/Debug/net48
MONO_IOMAP=all mono EasyBill.exe
