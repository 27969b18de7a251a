/*
 * Stand-in for kernel32.dll, the Windows system library: the five calls PatternFile makes.
 * LoadLibrary, GetProcAddress and FreeLibrary go to dlopen, dlsym and dlclose; a bare library
 * name is looked for in this library's own folder, as Windows looks in the program's folder.
 * CreateFile and CloseHandle go to open and close of an existing file, the file descriptor
 * being the handle and -1 standing for INVALID_HANDLE_VALUE.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define GENERIC_WRITE 0x40000000u

void *LoadLibrary(const char *name)
{
    char path[4096];
    Dl_info self;
    const char *slash;

    if (strchr(name, '/') == NULL && dladdr((void *)LoadLibrary, &self) && self.dli_fname
        && (slash = strrchr(self.dli_fname, '/')) != NULL) {
        snprintf(path, sizeof path, "%.*s/%s", (int)(slash - self.dli_fname), self.dli_fname, name);
        name = path;
    }
    return dlopen(name, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}

intptr_t CreateFile(const char *fileName, uint32_t desiredAccess, uint32_t shareMode,
                    void *securityAttributes, uint32_t creationDisposition,
                    uint32_t flagsAndAttributes, void *templateFile)
{
    (void)shareMode; (void)securityAttributes; (void)creationDisposition;
    (void)flagsAndAttributes; (void)templateFile;
    return open(fileName, (desiredAccess & GENERIC_WRITE) ? O_RDWR : O_RDONLY);
}

int CloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}
