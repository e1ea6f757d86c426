/*
 * Stand-in for InsCount.dll (the count of running instances of the program), for Mono on Linux.
 * Part of libjalrotor-native.so; JalroTor.exe.config maps "InsCount.dll" here.
 * A process counts as an instance from the time it loads the library (as a DLL counts its process when it is
 * attached) until it calls DecInstanceCount (MainForm, when the user confirms the exit). The instances are kept
 * as process ids, one a line, in <temp folder>/JalroTor.InstanceCount.<user id>; ids of processes that no longer
 * run drop out, as the count of a DLL's shared section goes with the processes that held it.
 */
#include <errno.h>
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/types.h>
#include <unistd.h>

static void instances_path(char *path, size_t size)
{
    const char *temp = getenv("TMPDIR");
    snprintf(path, size, "%s/JalroTor.InstanceCount.%u", temp != NULL && *temp != '\0' ? temp : "/tmp",
        (unsigned)getuid());
}

/* Adds one process id to the instances and takes one away (0: none); returns how many instances there are then. */
static int update_instances(pid_t add, pid_t removed)
{
    char path[4096], text[65536], kept[65536 + 32], *line, *next;
    ssize_t length;
    size_t keptLength = 0;
    int fd, count = 0;
    pid_t pid;

    instances_path(path, sizeof path);
    fd = open(path, O_RDWR | O_CREAT, 0644);
    if (fd < 0)
        return -1;
    flock(fd, LOCK_EX);
    length = read(fd, text, sizeof text - 1);
    text[length > 0 ? length : 0] = '\0';
    for (line = text; *line != '\0'; line = next)
    {
        next = strchr(line, '\n');
        next = next != NULL ? next + 1 : line + strlen(line);
        pid = (pid_t)atol(line);
        if (pid <= 0 || pid == removed || pid == add || (kill(pid, 0) != 0 && errno != EPERM))
            continue;
        keptLength += snprintf(kept + keptLength, sizeof kept - keptLength, "%ld\n", (long)pid);
        count++;
    }
    if (add > 0)
    {
        keptLength += snprintf(kept + keptLength, sizeof kept - keptLength, "%ld\n", (long)add);
        count++;
    }
    if (ftruncate(fd, 0) != 0 || pwrite(fd, kept, keptLength, 0) != (ssize_t)keptLength)
        count = -1;
    flock(fd, LOCK_UN);
    close(fd);
    return count;
}

__attribute__((constructor)) static void count_instance(void)
{
    update_instances(getpid(), 0);
}

int DecInstanceCount(void)
{
    return update_instances(0, getpid());
}
