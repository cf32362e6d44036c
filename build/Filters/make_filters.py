# Writes the colour filters' lookup tables (Content/Filters/<Name>.png) that LookUpsComp applies with Lookup.glsl.
# A table is a 256x16 strip of 16 tiles of 16x16: tile b (blue level), column r, row g hold f(r, g, b), each level i/15.
import math, os, struct, zlib

def png(path, w, h, rows):
    # Each row Sub-filtered (the difference to the pixel on the left), which packs smooth tables small.
    raw = b"".join(b"\1" + bytes((r[i] - (r[i - 3] if i >= 3 else 0)) & 255 for i in range(len(r))) for r in rows)
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
                + chunk(b"IDAT", zlib.compress(raw, 9)) + chunk(b"IEND", b""))

clamp = lambda v: min(1.0, max(0.0, v))
luma = lambda r, g, b: 0.299 * r + 0.587 * g + 0.114 * b
curve = lambda v, k: v + k * v * (1 - v)  # k > 0 lifts the mid tones, k < 0 lowers them
filters = {
    "Identity": lambda r, g, b: (r, g, b),
    "Warm": lambda r, g, b: (curve(r, 0.25), curve(g, 0.05), curve(b, -0.25)),
    "Cool": lambda r, g, b: (curve(r, -0.25), curve(g, 0.0), curve(b, 0.25)),
    "Mono": lambda r, g, b: (luma(r, g, b),) * 3,
    "Sepia": lambda r, g, b: (0.393 * r + 0.769 * g + 0.189 * b, 0.349 * r + 0.686 * g + 0.168 * b, 0.272 * r + 0.534 * g + 0.131 * b),
    "Fade": lambda r, g, b: tuple(0.1 + 0.8 * c for c in (r, g, b)),
}
out = os.path.join(os.path.dirname(__file__), "..", "..", "Content", "Filters")
for name, f in filters.items():
    rows = []
    for g in range(16):
        row = []
        for b in range(16):
            for r in range(16):
                row += [int(round(clamp(c) * 255)) for c in f(r / 15, g / 15, b / 15)]
        rows.append(row)
    png(os.path.join(out, name + ".png"), 256, 16, rows)
