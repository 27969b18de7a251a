/* Starts programs for the OfficeTool and PDFLib stand-ins: see run.h. */
#include "run.h"

#include <fcntl.h>
#include <stddef.h>
#include <sys/wait.h>
#include <unistd.h>

int run_program(char *const argv[])
{
    int status;
    pid_t pid = fork();

    if (pid == 0) {
        int null = open("/dev/null", O_RDWR);

        dup2(null, STDIN_FILENO);
        dup2(null, STDOUT_FILENO);
        dup2(null, STDERR_FILENO);
        execvp(argv[0], argv);
        _exit(127);
    }
    if (pid < 0 || waitpid(pid, &status, 0) != pid || !WIFEXITED(status))
        return -1;
    return WEXITSTATUS(status);
}

int pdf_to_text(char *pdfPath, char *textPath)
{
    char *argv[] = { "pdftotext", "-enc", "UTF-8", pdfPath, textPath, NULL };

    return run_program(argv) == 0;
}
