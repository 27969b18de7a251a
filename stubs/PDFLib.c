/*
 * Stand-in for PDFLib.dll, the PDF text converter: PDFLIB_Func02 writes the text of a PDF to a
 * UTF-8 file through poppler's pdftotext. The xpdf configuration file that the third argument
 * names has no use here.
 */
#include "run.h"

#include <stddef.h>

int PDFLIB_Func02(char *sourcePath, char *destinationPath, const char *configFilePath)
{
    char *argv[] = { "pdftotext", "-enc", "UTF-8", sourcePath, destinationPath, NULL };

    (void)configFilePath;
    return run_program(argv) == 0;
}
