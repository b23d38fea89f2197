#!/usr/bin/env bash
# Builds a program of this repository and runs it under Mono with the stand-in engine it needs:
# the Mono registry value HKLM\SOFTWARE\TORMENEX Technologies\easyPDF 8\ProgramPath64 naming the
# engine folder, 009's fixed engine folder as a link of that exact name in the working directory,
# the loader service stand-in when no loader answers, and the native stand-ins (stubs/native) on
# the library path. WinForms programs run under xvfb-run when there is no display.
#
#   bash stubs/run.sh 007_EasyPDFPrinterTest/EasyPDFPrinterTest.csproj [program arguments]
#
# The program runs in the current directory. Named pipes are Unix sockets under $TMPDIR, so the
# program and the loader share the caller's TMPDIR.
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
root="$(dirname "$here")"
project="${1:?usage: bash stubs/run.sh <project.csproj> [arguments]}"
shift
[ -f "$project" ] || project="$root/$project"
engine_project="$here/Engine/Engine.csproj"

dotnet build "$engine_project" -nologo -v q >&2
dotnet build "$project" -nologo -v q >&2
engine_dir="$(dotnet msbuild "$engine_project" -nologo -getProperty:TargetDir)"
engine_dir="${engine_dir%/}"
program="$(dotnet msbuild "$project" -nologo -getProperty:TargetPath)"

# Mono keeps HKEY_LOCAL_MACHINE under MONO_REGISTRY_PATH (key folders in lower case).
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$engine_dir/registry}"
key="$MONO_REGISTRY_PATH/LocalMachine/software/tormenex technologies/easypdf 8"
mkdir -p "$key"
printf '<values>\n<value name="ProgramPath64"\ntype="string">%s</value>\n</values>\n' "$engine_dir/" > "$key/values.xml"

# 009 starts "c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\" + "/bepconv.exe":
# on Linux one relative folder name, trailing backslash included.
ln -sfn "$engine_dir" "$PWD/c:\\Program Files\\Common Files\\TORMENEX Technologies\\easyPDF 8\\"
# Mono's process start turns that name's '\' into '/', and checks the helper's execute bit.
mkdir -p "$PWD/c:/Program Files/Common Files/TORMENEX Technologies"
ln -sfn "$engine_dir" "$PWD/c:/Program Files/Common Files/TORMENEX Technologies/easyPDF 8"
chmod +x "$engine_dir"/bep*.exe

export LD_LIBRARY_PATH="$engine_dir${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

# The program runs inside the engine's process (bepengine.exe --run), which hosts the loader
# service beside it unless another loader already answers: named events are process-local under
# Mono, so only there do the clients see the loader's ready event instead of waiting out their
# launch timeout. Helpers the clients start themselves (bepconv.exe, bepdoc.exe) run on their own.
run=(mono "$engine_dir/bepengine.exe" --run "$program" "$@")
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a "${run[@]}"
else
    exec "${run[@]}"
fi
