/* Stand-in for Compressonator (the native texture compressor DdsEncoder P/Invokes). GenerateDDS reads the
   page bitmap (uncompressed 24- or 32-bit BMP) and writes it as an uncompressed 32-bit BGRA DDS with one mip
   level, whatever block format is asked for: no block compression. Returns 0, or 1 when a file can't be
   read or written or the bitmap is of another kind. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

void InitializeCompressonatorFramework(void) { }

static uint32_t u32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

static void put(FILE *f, uint32_t v) { fwrite(&v, 4, 1, f); }

int GenerateDDS(const char *input, const char *output, const char *format, float quality, int mips)
{
    FILE *in = fopen(input, "rb");
    if (!in) return 1;
    fseek(in, 0, SEEK_END);
    long size = ftell(in);
    fseek(in, 0, SEEK_SET);
    unsigned char *bmp = malloc(size);
    int ok = size > 54 && fread(bmp, 1, size, in) == (size_t)size && bmp[0] == 'B' && bmp[1] == 'M';
    fclose(in);
    int width = ok ? (int32_t)u32(bmp + 18) : 0, height = ok ? (int32_t)u32(bmp + 22) : 0;
    int bpp = ok ? bmp[28] : 0, top_down = height < 0;
    if (top_down) height = -height;
    int bytes = bpp / 8, stride = (width * bytes + 3) & ~3;
    uint32_t offset = ok ? u32(bmp + 10) : 0;
    if (!ok || (bpp != 24 && bpp != 32) || width <= 0 || offset + (long)stride * height > size) { free(bmp); return 1; }
    FILE *out = fopen(output, "wb");
    if (!out) { free(bmp); return 1; }
    put(out, 0x20534444); put(out, 124); put(out, 0x100F); put(out, height); put(out, width);
    put(out, width * 4); put(out, 0); put(out, 1);
    for (int i = 0; i < 11; i++) put(out, 0);
    put(out, 32); put(out, 0x41); put(out, 0); put(out, 32);
    put(out, 0x00FF0000); put(out, 0x0000FF00); put(out, 0x000000FF); put(out, 0xFF000000);
    put(out, 0x1000); put(out, 0); put(out, 0); put(out, 0); put(out, 0);
    for (int y = 0; y < height; y++) {
        const unsigned char *row = bmp + offset + (long)stride * (top_down ? y : height - 1 - y);
        for (int x = 0; x < width; x++) {
            unsigned char px[4] = { row[x * bytes], row[x * bytes + 1], row[x * bytes + 2], bytes == 4 ? row[x * bytes + 3] : 255 };
            fwrite(px, 4, 1, out);
        }
    }
    free(bmp);
    return fclose(out) == 0 ? 0 : 1;
}
