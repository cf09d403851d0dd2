#!/bin/sh
# Lays the RegAsm stand-in where Mono finds the fixed Windows path that the installer starts
# (../../../shared/NOTES.md has how), creates Pageflex's SOFTWARE\Pageflex\Plugins key in Mono's
# registry as Pageflex's own setup would, then runs the command given with the stand-in on PATH.
dir=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$dir/bin/C:/Windows/Microsoft.NET/Framework/v2.0.50727" /etc/mono/registry/LocalMachine/software/pageflex/plugins
ln -sf "$dir/RegAsm.exe" "$dir/bin/C:/Windows/Microsoft.NET/Framework/v2.0.50727/RegAsm.exe"
ln -sf "$dir/RegAsm.exe" "$dir/bin/C:\\Windows\\Microsoft.NET\\Framework\\v2.0.50727\\RegAsm.exe"
PATH="$dir/bin:$PATH" exec "$@"
