/*
 * Stand-in for wininet.dll's InternetSetCookie (the Internet Explorer cookie store), for Mono on Linux.
 * Part of libjalrotor-native.so; Common.dll.config maps "wininet.dll" here.
 * Each cookie is kept as a line "url<TAB>name<TAB>value" in the file that JALROTOR_COOKIE_JAR names,
 * or else in ~/.config/Nokia/Nokia Download!/InternetCookies.txt; setting a cookie again replaces its line.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void cookie_jar_path(char *path, size_t size)
{
    const char *jar = getenv("JALROTOR_COOKIE_JAR");
    const char *home = getenv("HOME");
    if (jar != NULL && *jar != '\0')
        snprintf(path, size, "%s", jar);
    else
        snprintf(path, size, "%s/.config/Nokia/Nokia Download!/InternetCookies.txt", home != NULL ? home : ".");
}

/* Makes the folders of a file's path. */
static void make_folders(const char *file)
{
    char folder[4096];
    char *slash;
    snprintf(folder, sizeof folder, "%s", file);
    for (slash = strchr(folder + 1, '/'); slash != NULL; slash = strchr(slash + 1, '/'))
    {
        *slash = '\0';
        mkdir(folder, 0755);
        *slash = '/';
    }
}

int InternetSetCookie(const char *url, const char *name, const char *value)
{
    char path[4096], temp[4200], line[8192], key[4096];
    FILE *in, *out;

    if (url == NULL || name == NULL)
        return 0;
    cookie_jar_path(path, sizeof path);
    snprintf(temp, sizeof temp, "%s.new", path);
    snprintf(key, sizeof key, "%s\t%s\t", url, name);

    make_folders(path);
    out = fopen(temp, "w");
    if (out == NULL)
        return 0;
    in = fopen(path, "r");
    if (in != NULL)
    {
        while (fgets(line, sizeof line, in) != NULL)
            if (strncmp(line, key, strlen(key)) != 0)
                fputs(line, out);
        fclose(in);
    }
    fprintf(out, "%s%s\n", key, value != NULL ? value : "");
    fclose(out);
    return rename(temp, path) == 0;
}
