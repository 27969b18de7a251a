/*
 * Stand-in for DecodeLib.dll, which tells what kind of document a file is: CheckFileType reads
 * the file through the handle that CreateFile gave and returns the type codes that
 * PatternFile.FileRead tests (Define.cs lists them). The OLE and ZIP containers are opened with
 * libgsf. A container of another kind gives OTHER_CONTAINER, which FileRead does not support;
 * anything else is plain text.
 */
#include <gsf/gsf.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define TEXTFILE 0x0000
#define PDFFILE 0x0003
#define DOCFILE 0x0101
#define DOCXFILE 0x0102
#define PPTFILE 0x0201
#define PPTXFILE 0x0202
#define XLSFILE 0x0301
#define XLSXFILE 0x0302
#define HWPFILE 0x0401
#define OTHER_CONTAINER 0xFFFF

static int has_child(GsfInfile *infile, const char *name)
{
    GsfInput *child = gsf_infile_child_by_name(infile, name);

    if (child == NULL)
        return 0;
    g_object_unref(child);
    return 1;
}

static int is_hwp(GsfInfile *container)
{
    static const char signature[] = "HWP Document File";
    guint8 head[sizeof signature - 1];
    GsfInput *header = gsf_infile_child_by_name(container, "FileHeader");
    int found;

    if (header == NULL)
        return 0;
    found = gsf_input_read(header, sizeof head, head) != NULL
            && memcmp(head, signature, sizeof head) == 0;
    g_object_unref(header);
    return found;
}

struct kind {
    const char *child;
    uint32_t type;
};

static const struct kind ole_kinds[] = {
    { "WordDocument", DOCFILE }, { "PowerPoint Document", PPTFILE }, { "Workbook", XLSFILE },
    { "Book", XLSFILE }, { NULL, 0 }
};

static const struct kind zip_kinds[] = {
    { "word", DOCXFILE }, { "ppt", PPTXFILE }, { "xl", XLSXFILE }, { NULL, 0 }
};

/* The type of the first kind whose child the container holds, else HWP or another container. */
static uint32_t container_type(GsfInfile *container, const struct kind *kinds)
{
    uint32_t type = OTHER_CONTAINER;

    if (container == NULL)
        return type;
    for (; kinds->child != NULL && type == OTHER_CONTAINER; kinds++) {
        if (has_child(container, kinds->child))
            type = kinds->type;
    }
    if (type == OTHER_CONTAINER && is_hwp(container))
        type = HWPFILE;
    g_object_unref(container);
    return type;
}

uint32_t CheckFileType(intptr_t handle)
{
    static const unsigned char ole_magic[8] = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
    unsigned char magic[8] = { 0 };
    uint32_t type;
    GsfInput *input;
    FILE *file;
    int fd = (int)handle;

    if (pread(fd, magic, sizeof magic, 0) < 4)
        return TEXTFILE;
    if (memcmp(magic, "%PDF", 4) == 0)
        return PDFFILE;
    if (memcmp(magic, ole_magic, sizeof magic) != 0 && memcmp(magic, "PK\3\4", 4) != 0)
        return TEXTFILE;

    /* The handle stays the caller's to close, so libgsf reads through a copy of it. */
    file = fdopen(dup(fd), "rb");
    if (file == NULL)
        return OTHER_CONTAINER;
    input = gsf_input_stdio_new_FILE("document", file, FALSE);
    if (input == NULL) {
        fclose(file);
        return OTHER_CONTAINER;
    }
    type = magic[0] == 'P' ? container_type(gsf_infile_zip_new(input, NULL), zip_kinds)
                           : container_type(gsf_infile_msole_new(input, NULL), ole_kinds);
    g_object_unref(input);
    return type;
}
