#!/usr/bin/env bash
# Builds the stand-ins in stubs/ and runs a command with them: the archive server (a folder laid out like its
# paths, served on a free loopback port), cmd.exe on PATH, the Visual C++ 2015 installer and the native cipher
# libraries in that folder, and Mono's registry in a folder of the build output.
# Usage: stubs/with-stubs.sh COMMAND [ARGUMENT...]
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
build=$here/build
archive=$build/archive
mkdir -p "$build/bin" "$build/libs" "$build/registry" "$archive/Microsoft_Visual_Cpp/2015_Update_3_RC" "$archive/CipherLibsV3"

mcs -nologo -out:"$build/bin/cmd.exe" "$here/cmd.cs"
mcs -nologo -out:"$archive/Microsoft_Visual_Cpp/2015_Update_3_RC/vc_redist.x64.exe" "$here/vc_redist.cs"
g++ -shared -fPIC -O2 -fvisibility=hidden -fvisibility-inlines-hidden -o "$build/libs/CipherWrapperCppLib_x64.dll" "$here/CipherWrapperCppLib.cpp" -lcryptopp
cp "$(readlink -f "$(g++ -print-file-name=libcryptopp.so)")" "$build/libs/CCPPLib.dll"
rm -f "$archive/CipherLibsV3/x64.7z"
(cd "$build/libs" && 7z a -bd "$archive/CipherLibsV3/x64.7z" CCPPLib.dll CipherWrapperCppLib_x64.dll > /dev/null)

port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
python3 -m http.server "$port" --bind 127.0.0.1 --directory "$archive" > "$build/server.log" 2>&1 &
server=$!
trap 'kill $server' EXIT
until python3 -c "import urllib.request; urllib.request.urlopen('http://127.0.0.1:$port/')" 2> /dev/null; do sleep 0.2; done

export ARCHIVE_SERVER_URL=http://127.0.0.1:$port/
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$build/registry
export PATH=$build/bin:$PATH
"$@"
