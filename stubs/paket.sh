#!/usr/bin/env bash
# Stand-in for the program package that the installer carries: builds KurulanProgram.cs into
# PDF-Türk.exe and packs it the way Kurucu.Kur expects the real package (the exe beside _internal/,
# LISANS.txt and yasal/) into stubs/paket/PDF-Turk.zip, then writes stubs/paket/paket.txt for the
# web installer. The argument is the URL that paket.txt names; by default the local file server.
set -euo pipefail
cd "$(dirname "$0")"
url=${1:-http://127.0.0.1:8765/PDF-Turk.zip}
rm -rf paket
mkdir -p paket/icerik/_internal paket/icerik/yasal
mcs -nologo -out:paket/icerik/PDF-Türk.exe KurulanProgram.cs
echo "Yer tutucu: programın kitaplıkları" > paket/icerik/_internal/yer-tutucu.dat
echo "Yer tutucu: programın lisans sözleşmesi" > paket/icerik/LISANS.txt
echo "Yer tutucu: bileşen lisansları" > paket/icerik/yasal/BILESENLER.txt
python3 - "$url" <<'PY'
import hashlib, os, sys, zipfile
with zipfile.ZipFile("paket/PDF-Turk.zip", "w", zipfile.ZIP_DEFLATED) as z:
    for kok, _, dosyalar in sorted(os.walk("paket/icerik")):
        for ad in sorted(dosyalar):
            yol = os.path.join(kok, ad)
            z.write(yol, os.path.relpath(yol, "paket/icerik"))
veri = open("paket/PDF-Turk.zip", "rb").read()
with open("paket/paket.txt", "w") as f:
    f.write("%s\nPDF-Turk.zip\n%d\n%s\n" % (sys.argv[1], len(veri), hashlib.sha256(veri).hexdigest()))
PY
rm -rf paket/icerik
