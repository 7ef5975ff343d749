/* Stands in for the Windows calls that StopnGo makes, which Linux lacks: OpenProcess and
   CloseHandle (kernel32.dll), NtSuspendProcess and NtResumeProcess (ntdll.dll) and
   ShellExecuteEx (shell32.dll). The build compiles it into libwin32.so beside StopnGo.exe, and
   StopnGo.exe.config maps the three DLL names to it. A handle is the process ID itself. */
#include <errno.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>

#define STATUS_SUCCESS 0
#define STATUS_INVALID_HANDLE ((int32_t)0xC0000008)
#define STATUS_UNSUCCESSFUL ((int32_t)0xC0000001)

void *OpenProcess(uint32_t access, int32_t inherit, uint32_t pid)
{
    if (pid == 0 || (kill((pid_t)pid, 0) != 0 && errno != EPERM))
        return NULL;
    return (void *)(intptr_t)pid;
}

int32_t CloseHandle(void *handle)
{
    return 1;
}

/* A NULL handle signals nothing: kill(0, ...) would reach the caller's own process group. */
static int32_t Signal(void *handle, int sig)
{
    if (handle == NULL)
        return STATUS_INVALID_HANDLE;
    return kill((pid_t)(intptr_t)handle, sig) == 0 ? STATUS_SUCCESS : STATUS_UNSUCCESSFUL;
}

int32_t NtSuspendProcess(void *handle)
{
    return Signal(handle, SIGSTOP);
}

int32_t NtResumeProcess(void *handle)
{
    return Signal(handle, SIGCONT);
}

/* SHELLEXECUTEINFO as Mono marshals it here: CharSet.Auto gives UTF-8 strings. */
typedef struct
{
    uint32_t cbSize;
    uint32_t fMask;
    void *hwnd;
    const char *lpVerb;
    const char *lpFile;
    const char *lpParameters;
    const char *lpDirectory;
    int32_t nShow;
    void *hInstApp;
    void *lpIDList;
    const char *lpClass;
    void *hkeyClass;
    uint32_t dwHotKey;
    void *hIcon;
    void *hProcess;
} SHELLEXECUTEINFO;

/* Instead of Explorer's property sheet, the verb "properties" prints the file's path, size and
   modification time on standard output. */
int32_t ShellExecuteEx(SHELLEXECUTEINFO *info)
{
    struct stat st;
    char modified[64];

    if (info->lpVerb == NULL || strcmp(info->lpVerb, "properties") != 0)
    {
        errno = EINVAL;
        return 0;
    }
    if (info->lpFile == NULL || stat(info->lpFile, &st) != 0)
        return 0;

    strftime(modified, sizeof modified, "%Y-%m-%d %H:%M:%S", localtime(&st.st_mtime));
    printf("File: %s\nSize: %lld bytes\nModified: %s\n", info->lpFile, (long long)st.st_size, modified);
    fflush(stdout);
    return 1;
}
