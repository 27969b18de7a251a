/* Starts a program with an argument list, not through a shell, for the OfficeTool and PDFLib
 * stand-ins. */
#ifndef RUN_H
#define RUN_H

/* Runs argv[0], found on PATH, with its output thrown away; returns its exit status, or -1 when
 * it could not be started or did not exit by itself. */
int run_program(char *const argv[]);

/* Writes the text of a PDF to a UTF-8 file through poppler's pdftotext; returns 1 on success. */
int pdf_to_text(char *pdfPath, char *textPath);

#endif
