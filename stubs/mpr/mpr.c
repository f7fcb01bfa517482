/* Stand-in for mpr.dll (Windows networking), which this machine lacks: the two calls ScanFile makes.
 * A connection is a symbolic link named after the local name, in the folder named by the environment
 * variable MPR_CONNECTIONS (default: mpr-connections under the temp folder, made when missing),
 * pointing at the remote name. It signs in to nothing. The calls return Win32 error codes. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_BAD_NET_NAME 67
#define ERROR_ALREADY_ASSIGNED 85
#define ERROR_BAD_DEVICE 1200
#define ERROR_NOT_CONNECTED 2250

/* NETRESOURCEA, ANSI strings. */
typedef struct {
    uint32_t dwScope, dwType, dwDisplayType, dwUsage;
    char *lpLocalName, *lpRemoteName, *lpComment, *lpProvider;
} NETRESOURCEA;

static void connection_path(const char *name, char *path, size_t size)
{
    char fallback[4096];
    const char *dir = getenv("MPR_CONNECTIONS");
    if (!dir || !*dir) {
        const char *tmp = getenv("TMPDIR");
        snprintf(fallback, sizeof fallback, "%s/mpr-connections", tmp && *tmp ? tmp : "/tmp");
        dir = fallback;
    }
    mkdir(dir, 0700);
    snprintf(path, size, "%s/%s", dir, name ? name : "");
}

int WNetAddConnection3(void *owner, const NETRESOURCEA *resource, const char *password, const char *user, uint32_t flags)
{
    char path[4096];
    const char *remote = resource->lpRemoteName;
    if (!remote || strncmp(remote, "\\\\", 2) != 0)
        return ERROR_BAD_NET_NAME;
    connection_path(resource->lpLocalName, path, sizeof path);
    if (symlink(remote, path) == 0)
        return 0;
    return errno == EEXIST ? ERROR_ALREADY_ASSIGNED : ERROR_BAD_DEVICE;
}

/* No files are held open through a link, so force changes nothing. */
int WNetCancelConnection2(const char *name, uint32_t flags, int force)
{
    char path[4096];
    connection_path(name, path, sizeof path);
    return unlink(path) == 0 ? 0 : ERROR_NOT_CONNECTED;
}
