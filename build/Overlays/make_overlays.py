# Writes the overlay tools' placeholder pictures (plain opaque shapes on transparent, so each tool's effect shows):
# the blend overlays and their thumbnail grids (Content/Textures/<Group>/<Item><n>.png, Thumbs.png), the frames,
# the comic stickers, the mask shapes, and the tools' menu icons (Content/ComponentIcons/<Name>Menu.png).
import math, os, struct, zlib

root = os.path.join(os.path.dirname(__file__), "..", "..", "Content")

def png(path, w, h, px):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    raw = b"".join(b"\0" + bytes(v for x in range(w) for v in px(x, y)) for y in range(h))
    chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    with open(path, "wb") as f:
        f.write(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 6, 0, 0, 0))
                + chunk(b"IDAT", zlib.compress(raw, 9)) + chunk(b"IEND", b""))

# Shapes on -1..1 coordinates: True inside.
def star(x, y):
    a, r = math.atan2(y, x), math.hypot(x, y)
    return r < 0.45 + 0.45 * abs(math.cos(2.5 * a + math.pi / 2)) ** 3
SHAPES = [
    lambda x, y: x * x + y * y < 0.81,                                        # disc
    lambda x, y: abs(x) < 0.8 and abs(y) < 0.8,                              # square
    lambda x, y: abs(x) + abs(y) < 0.9,                                      # diamond
    star,
    lambda x, y: (x * x + (-y - 0.55 * math.sqrt(abs(x))) ** 2) < 0.6,       # heart
    lambda x, y: 0.45 < x * x + y * y < 0.81,                                # ring
]
PALETTE = [(255, 200, 60), (255, 90, 40), (80, 200, 255), (200, 90, 255), (90, 230, 120), (255, 255, 255), (40, 40, 40)]

def shape_px(shape, color, size, scale=1.0, dx=0.0, dy=0.0):
    def px(x, y):
        u, v = ((x + 0.5) / size * 2 - 1 - dx) / scale, ((y + 0.5) / size * 2 - 1 - dy) / scale
        return color + (255,) if shape(u, v) else (0, 0, 0, 0)
    return px

groups = {"LensFlare": ("LF", 25, 5, 5), "Gradient": ("GR", 56, 8, 7), "Grunge": ("GG", 28, 4, 7), "LightLeaks": ("LL", 32, 4, 8)}
for g, (item, count, cols, rows) in groups.items():
    look = lambda i: (SHAPES[i % len(SHAPES)], PALETTE[i % len(PALETTE)], 0.5 + 0.1 * (i % 4), 0.4 * math.cos(i), 0.4 * math.sin(i))
    for i in range(count):
        s, c, k, dx, dy = look(i)
        png(os.path.join(root, "Textures", g, "%s%d.png" % (item, i + 1)), 128, 128, shape_px(s, c, 128, k, dx, dy))
    cell = 48
    def thumbs(x, y):
        i = (y // cell) * cols + x // cell
        if i >= count:
            return (0, 0, 0, 0)
        s, c, k, dx, dy = look(i)
        p = shape_px(s, c, cell, k, dx, dy)(x % cell, y % cell)
        return p if p[3] else (60, 60, 60, 255)
    png(os.path.join(root, "Textures", g, "Thumbs.png"), cols * cell, rows * cell, thumbs)
    png(os.path.join(root, "ComponentIcons", g + "Menu.png"), 96, 96, shape_px(SHAPES[3], (255, 255, 255), 96, 0.7))

for i in range(6):  # frames: a band of i-th colour, wider each time, around a transparent middle
    band = 0.08 + 0.03 * i
    c = PALETTE[i]
    png(os.path.join(root, "Textures", "Frames", "Frame%d.png" % (i + 1)), 128, 128,
        lambda x, y: c + (255,) if min(x, y, 127 - x, 127 - y) < band * 128 else (0, 0, 0, 0))
for i in range(6):
    png(os.path.join(root, "Textures", "Doddle", "Doddle%d.png" % (i + 1)), 128, 128, shape_px(SHAPES[i], PALETTE[i], 128))
    png(os.path.join(root, "Textures", "Masks", "Mask%d.png" % (i + 1)), 128, 128, shape_px(SHAPES[i], (255, 255, 255), 128))
for name, s in (("Frames", 5), ("Doddle", 3), ("Mask", 4)):
    png(os.path.join(root, "ComponentIcons", name + "Menu.png"), 96, 96, shape_px(SHAPES[s], (255, 255, 255), 96, 0.7))
