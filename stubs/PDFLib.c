/*
 * Stand-in for PDFLib.dll, the PDF text converter: PDFLIB_Func02 writes the text of a PDF to a
 * UTF-8 file through poppler's pdftotext. The xpdf configuration file that the third argument
 * names has no use here.
 */
#include "run.h"

int PDFLIB_Func02(char *sourcePath, char *destinationPath, const char *configFilePath)
{
    (void)configFilePath;
    return pdf_to_text(sourcePath, destinationPath);
}
