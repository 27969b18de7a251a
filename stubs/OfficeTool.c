/*
 * Stand-in for OfficeTool.dll, the Java-based Office document converter. OFFICE_Func01 starts
 * it (it only checks that LibreOffice's soffice can be run here; the Java class path has no use),
 * OFFICE_Func02 releases it, and OFFICE_Func03 writes a document's text to a UTF-8 file:
 * LibreOffice, headless, turns the document into a PDF in a temporary folder of its own and
 * poppler's pdftotext turns that into text.
 */
#define _XOPEN_SOURCE 700
#include "run.h"

#include <dirent.h>
#include <ftw.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

static int started;

static int on_path(const char *program)
{
    const char *path = getenv("PATH");

    while (path && *path) {
        const char *end = strchr(path, ':');
        int length = end ? (int)(end - path) : (int)strlen(path);
        char candidate[4096];

        snprintf(candidate, sizeof candidate, "%.*s/%s", length, path, program);
        if (access(candidate, X_OK) == 0)
            return 1;
        path = end ? end + 1 : NULL;
    }
    return 0;
}

int OFFICE_Func01(const char *classpath)
{
    (void)classpath;
    started = on_path("soffice");
    return started;
}

int OFFICE_Func02(void)
{
    started = 0;
    return 1;
}

static int remove_entry(const char *path, const struct stat *st, int flag, struct FTW *ftw)
{
    (void)st; (void)flag; (void)ftw;
    return remove(path);
}

/* Finds the one PDF that soffice wrote into folder. */
static int find_pdf(const char *folder, char *pdf, size_t size)
{
    DIR *dir = opendir(folder);
    struct dirent *entry;
    int found = 0;

    while (dir && !found && (entry = readdir(dir)) != NULL) {
        size_t length = strlen(entry->d_name);

        if (length > 4 && strcmp(entry->d_name + length - 4, ".pdf") == 0) {
            snprintf(pdf, size, "%s/%s", folder, entry->d_name);
            found = 1;
        }
    }
    if (dir)
        closedir(dir);
    return found;
}

int OFFICE_Func03(char *inputPath, char *outputPath)
{
    const char *tmp = getenv("TMPDIR");
    char work[4096], profile[4200], outdir[4200], pdf[4500];
    int ok;

    if (!started)
        return 1;
    snprintf(work, sizeof work, "%s/officetool.XXXXXX", tmp && *tmp ? tmp : "/tmp");
    if (mkdtemp(work) == NULL)
        return 1;
    snprintf(profile, sizeof profile, "-env:UserInstallation=file://%s/profile", work);
    snprintf(outdir, sizeof outdir, "%s/pdf", work);
    {
        char *soffice[] = { "soffice", profile, "--headless", "--norestore", "--convert-to", "pdf",
                            "--outdir", outdir, inputPath, NULL };

        ok = run_program(soffice) == 0 && find_pdf(outdir, pdf, sizeof pdf)
             && pdf_to_text(pdf, outputPath);
    }
    nftw(work, remove_entry, 16, FTW_DEPTH | FTW_PHYS);
    if (!ok)
        remove(outputPath);
    return ok ? 0 : 1;
}
