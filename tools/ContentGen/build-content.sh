#!/bin/bash
# Regenerates every placeholder under Content/ (the output is committed; run this only to change it).
#   Fonts: MGCB (dotnet-mgcb 3.8.3, local tool in this folder) builds Fonts/**/*.spritefont on DejaVu Sans
#          (Debian fonts-dejavu-core, libfreetype-dev) into Content/Fonts/.
#   Textures (PNG), sounds, models and effects (XNB): the ContentGen program in this folder.
# Usage: bash tools/ContentGen/build-content.sh   (from anywhere)
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
work="${TMPDIR:-/tmp}/hive-contentgen"
cd "$here"
dotnet tool restore
dotnet mgcb /@:Fonts.mgcb /intermediateDir:"$work/mgcb"
dotnet run --project ContentGen.csproj -p:BaseIntermediateOutputPath="$work/obj/" -p:BaseOutputPath="$work/bin/" -- "$here/../../Content"
