# Writes the paint brushes' stamp pictures (Content/Brushes/<Function>/<Name>.png), placeholders for the brush art:
# plain shapes, white where the brush paints in the chosen colour, coloured where the stamp keeps its own colours.
import math, os, struct, zlib

def png(path, size, rgba_at):
    rows = []
    for y in range(size):
        row = b"\0"
        for x in range(size):
            u, v = (x + 0.5) / size * 2 - 1, (y + 0.5) / size * 2 - 1
            row += bytes(rgba_at(u, v))
        rows.append(row)
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 6, 0, 0, 0))
                + chunk(b"IDAT", zlib.compress(b"".join(rows), 9)) + chunk(b"IEND", b""))

def shape(inside, rgb):
    return lambda u, v: rgb + (255,) if inside(u, v) else (0, 0, 0, 0)

disc = lambda u, v: u * u + v * v <= 0.9
heart = lambda u, v: (u * u + (-v * 1.2 + 0.35 - math.sqrt(abs(u)) * 0.6) ** 2) <= 0.55
def star(u, v):
    a, r = math.atan2(v, u), math.hypot(u, v)
    return r <= 0.45 + 0.5 * abs(math.cos(2.5 * a + math.pi / 4)) ** 3

out = os.path.join(os.path.dirname(__file__), "..", "..", "Content", "Brushes")
png(os.path.join(out, "Paint", "Round.png"), 64, shape(disc, (255, 255, 255)))
png(os.path.join(out, "FunnyBrushes", "Heart1.png"), 64, shape(heart, (230, 40, 70)))
png(os.path.join(out, "FunnyBrushes", "Heart2.png"), 64, shape(heart, (250, 130, 170)))
png(os.path.join(out, "FunnyBrushes", "Star1.png"), 64, shape(star, (250, 210, 40)))
png(os.path.join(out, "FunnyBrushes", "Star2.png"), 64, shape(star, (250, 140, 30)))
# The glow: white, fading out from the middle.
png(os.path.join(out, "GlowLine", "Glow.png"), 64, lambda u, v: (255, 255, 255, int(255 * max(0.0, 1 - math.hypot(u, v)) ** 1.5)))
