#!/usr/bin/env bash
# Start: does the Forex Copier Remote application's part of an update with the stand-ins in stubs/,
# then runs the updater as the application does. Usage: stubs/try-update.sh [Provider]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
name=ForexCopierRemote${1:-Receiver}
dotnet build "$root/UpdateForexCopierRemote.slnx" -nologo -v q >/dev/null

tmp=$(mktemp -d)
mkdir -p "$tmp/install" "$tmp/config/$name"
cp "$root/UpdateForexCopierRemote/bin/Debug/net48/UpdateForexCopierRemote.exe" "$tmp/install/"
cp "$root/stubs/ForexCopierRemoteReceiver/bin/Debug/net48/ForexCopierRemoteReceiver.exe" "$tmp/install/$name.exe"
cp "$root/stubs/ForexCopierRemoteSetup/bin/Debug/net48/ForexCopierRemoteSetup.exe" "$tmp/config/$name/${name}Setup.exe"

# Under Mono a process is named after its executable file, so the application runs on a copy of mono named after it.
cp "$(command -v mono)" "$tmp/$name"
"$tmp/$name" "$tmp/install/$name.exe" &

cd "$tmp/install"
XDG_CONFIG_HOME="$tmp/config" mono UpdateForexCopierRemote.exe $! ${1:+"$1"}
