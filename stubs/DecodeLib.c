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

static int is_hwp(GsfInfile *ole)
{
    static const char signature[] = "HWP Document File";
    guint8 head[sizeof signature - 1];
    GsfInput *header = gsf_infile_child_by_name(ole, "FileHeader");
    int found;

    if (header == NULL)
        return 0;
    found = gsf_input_read(header, sizeof head, head) != NULL
            && memcmp(head, signature, sizeof head) == 0;
    g_object_unref(header);
    return found;
}

static uint32_t ole_type(GsfInput *input)
{
    GsfInfile *ole = gsf_infile_msole_new(input, NULL);
    uint32_t type = OTHER_CONTAINER;

    if (ole == NULL)
        return type;
    if (has_child(ole, "WordDocument"))
        type = DOCFILE;
    else if (has_child(ole, "PowerPoint Document"))
        type = PPTFILE;
    else if (has_child(ole, "Workbook") || has_child(ole, "Book"))
        type = XLSFILE;
    else if (is_hwp(ole))
        type = HWPFILE;
    g_object_unref(ole);
    return type;
}

static uint32_t zip_type(GsfInput *input)
{
    GsfInfile *zip = gsf_infile_zip_new(input, NULL);
    uint32_t type = OTHER_CONTAINER;

    if (zip == NULL)
        return type;
    if (has_child(zip, "word"))
        type = DOCXFILE;
    else if (has_child(zip, "ppt"))
        type = PPTXFILE;
    else if (has_child(zip, "xl"))
        type = XLSXFILE;
    g_object_unref(zip);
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
    type = magic[0] == 'P' ? zip_type(input) : ole_type(input);
    g_object_unref(input);
    return type;
}
