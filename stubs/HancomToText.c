/*
 * Stand-in for HancomToText.dll, the HWP text converter: HwpConv writes the text of an HWP 5.0
 * document to a UTF-8 file. libgsf opens the OLE container and zlib inflates the compressed
 * sections. The text is taken from the HWPTAG_PARA_TEXT records of BodyText/Section0, 1, ...
 * A password-protected or distribution document is beyond it.
 */
#include <gsf/gsf.h>
#include <stdio.h>
#include <string.h>
#include <zlib.h>

#define HWPTAG_PARA_TEXT 67
#define HWP_COMPRESSED 0x1
#define HWP_PASSWORD 0x2

static guint32 le32(const guint8 *p)
{
    return p[0] | p[1] << 8 | p[2] << 16 | (guint32)p[3] << 24;
}

/* Reads a whole stream, raw-inflating it when the document says its sections are compressed. */
static GByteArray *read_stream(GsfInput *stream, int compressed)
{
    gsf_off_t size = gsf_input_size(stream);
    const guint8 *data = gsf_input_read(stream, size, NULL);
    GByteArray *out = g_byte_array_new();
    guint8 chunk[65536];
    z_stream z;
    int status = Z_OK;

    if (data == NULL && size > 0) {
        g_byte_array_unref(out);
        return NULL;
    }
    if (!compressed)
        return g_byte_array_append(out, data, size);

    memset(&z, 0, sizeof z);
    if (inflateInit2(&z, -MAX_WBITS) != Z_OK) {
        g_byte_array_unref(out);
        return NULL;
    }
    z.next_in = (Bytef *)data;
    z.avail_in = size;
    while (status == Z_OK) {
        z.next_out = chunk;
        z.avail_out = sizeof chunk;
        status = inflate(&z, Z_NO_FLUSH);
        g_byte_array_append(out, chunk, sizeof chunk - z.avail_out);
        if (status == Z_BUF_ERROR && z.avail_in == 0)
            status = Z_STREAM_END;
    }
    inflateEnd(&z);
    if (status != Z_STREAM_END) {
        g_byte_array_unref(out);
        return NULL;
    }
    return out;
}

/* Adds the text of one PARA_TEXT record: extended and inline controls take eight units and are
 * skipped, 10 and 13 end a line, and the other control characters are dropped. */
static void add_para_text(GArray *text, const guint8 *data, guint32 size)
{
    static const gunichar2 newline = '\n';
    guint32 i = 0;

    while (i + 1 < size) {
        gunichar2 c = data[i] | data[i + 1] << 8;

        if ((c >= 1 && c <= 9) || c == 11 || c == 12 || (c >= 14 && c <= 23)) {
            i += 16;
            continue;
        }
        if (c == 10 || c == 13)
            g_array_append_val(text, newline);
        else if (c >= 32)
            g_array_append_val(text, c);
        i += 2;
    }
}

/* Walks the records of a section: a uint32 header with the tag in bits 0-9 and the size in bits
 * 20-31, where 0xFFF means that a uint32 size follows. */
static int add_section(GArray *text, const GByteArray *section)
{
    guint32 pos = 0;

    while (pos + 4 <= section->len) {
        guint32 header = le32(section->data + pos);
        guint32 size = header >> 20;

        pos += 4;
        if (size == 0xFFF) {
            if (pos + 4 > section->len)
                return 0;
            size = le32(section->data + pos);
            pos += 4;
        }
        if (size > section->len - pos)
            return 0;
        if ((header & 0x3FF) == HWPTAG_PARA_TEXT)
            add_para_text(text, section->data + pos, size);
        pos += size;
    }
    return 1;
}

static int convert(GsfInfile *ole, FILE *output)
{
    GsfInput *header = gsf_infile_child_by_name(ole, "FileHeader");
    const guint8 *head = header ? gsf_input_read(header, 40, NULL) : NULL;
    guint32 properties = head ? le32(head + 36) : 0;
    int ok = head != NULL && memcmp(head, "HWP Document File", 17) == 0
             && !(properties & HWP_PASSWORD);
    GArray *text = g_array_new(FALSE, FALSE, sizeof(gunichar2));
    int n;

    if (header)
        g_object_unref(header);
    for (n = 0; ok; n++) {
        char name[32];
        GsfInput *stream;
        GByteArray *section;

        snprintf(name, sizeof name, "Section%d", n);
        stream = gsf_infile_child_by_vname(ole, "BodyText", name, NULL);
        if (stream == NULL) {
            ok = n > 0;
            break;
        }
        section = read_stream(stream, properties & HWP_COMPRESSED);
        g_object_unref(stream);
        ok = section != NULL && add_section(text, section);
        if (section)
            g_byte_array_unref(section);
    }
    if (ok) {
        glong length = 0;
        gchar *utf8 = g_utf16_to_utf8((gunichar2 *)text->data, text->len, NULL, &length, NULL);

        ok = utf8 != NULL && fwrite(utf8, 1, length, output) == (size_t)length;
        g_free(utf8);
    }
    g_array_unref(text);
    return ok;
}

int HwpConv(const char *inputPath, const char *outputPath, const char *password)
{
    GsfInput *input = gsf_input_stdio_new(inputPath, NULL);
    GsfInfile *ole = input ? gsf_infile_msole_new(input, NULL) : NULL;
    FILE *output = ole ? fopen(outputPath, "wb") : NULL;
    int ok = output != NULL && convert(ole, output);

    (void)password;
    if (output && fclose(output) != 0)
        ok = 0;
    if (output && !ok)
        remove(outputPath);
    if (ole)
        g_object_unref(ole);
    if (input)
        g_object_unref(input);
    return ok ? 0 : 1;
}
