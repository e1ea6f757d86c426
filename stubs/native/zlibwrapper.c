/*
 * Stand-in for ZlibWrapper.dll (the zip reader behind JalroTor.SkinLoading.ZipLib.ZipLib), for Mono on Linux.
 * Part of libjalrotor-native.so; JalroTor.exe.config maps "ZlibWrapper.dll" here.
 * It reads the zip archives for real with minizip (zlib): theme zips (<name>_theme.zip, ZipSkinReader),
 * device packages (<model>_device.zip, ZipDeviceReader) and MainForm's ExtractAll.
 * The handle is minizip's unzFile. Paths and entry names come as UTF-16 (MarshalAs LPWStr) and go to the
 * file system as UTF-8. Entry names are matched without regard to case, as Windows matches file names.
 * Results: 0 on success, else minizip's error code made positive (1 = UNZ_ERRNO, 100 = UNZ_END_OF_LIST_OF_FILE:
 * no such entry, 102 = UNZ_PARAMERROR, 103 = UNZ_BADZIPFILE, 105 = UNZ_CRCERROR).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <minizip/unzip.h>

/* Converts a UTF-16 string to UTF-8 into text; returns 0 if it does not fit. */
static int utf16_to_utf8(const uint16_t *in, char *text, size_t size)
{
    size_t length = 0;
    uint32_t code;

    if (in == NULL)
        return 0;
    for (; *in != 0; in++)
    {
        code = *in;
        if (code >= 0xD800 && code < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000)
        {
            code = 0x10000 + ((code - 0xD800) << 10) + (in[1] - 0xDC00);
            in++;
        }
        if (length + 5 > size)
            return 0;
        if (code < 0x80)
            text[length++] = (char)code;
        else if (code < 0x800)
        {
            text[length++] = (char)(0xC0 | (code >> 6));
            text[length++] = (char)(0x80 | (code & 0x3F));
        }
        else if (code < 0x10000)
        {
            text[length++] = (char)(0xE0 | (code >> 12));
            text[length++] = (char)(0x80 | ((code >> 6) & 0x3F));
            text[length++] = (char)(0x80 | (code & 0x3F));
        }
        else
        {
            text[length++] = (char)(0xF0 | (code >> 18));
            text[length++] = (char)(0x80 | ((code >> 12) & 0x3F));
            text[length++] = (char)(0x80 | ((code >> 6) & 0x3F));
            text[length++] = (char)(0x80 | (code & 0x3F));
        }
    }
    text[length] = '\0';
    return 1;
}

/* Reads the archive's current entry whole into a new buffer. */
static int read_current_entry(unzFile archive, void **buffer, int64_t *size)
{
    unz_file_info64 info;
    char *data;
    int result;

    result = unzGetCurrentFileInfo64(archive, &info, NULL, 0, NULL, 0, NULL, 0);
    if (result != UNZ_OK)
        return result;
    result = unzOpenCurrentFile(archive);
    if (result != UNZ_OK)
        return result;
    data = malloc(info.uncompressed_size > 0 ? info.uncompressed_size : 1);
    if (data == NULL)
    {
        unzCloseCurrentFile(archive);
        return UNZ_INTERNALERROR;
    }
    result = info.uncompressed_size > 0 ? unzReadCurrentFile(archive, data, (unsigned)info.uncompressed_size) : 0;
    if (result >= 0 && (uint64_t)result != info.uncompressed_size)
        result = UNZ_BADZIPFILE;
    if (result >= 0)
        result = unzCloseCurrentFile(archive); /* UNZ_CRCERROR if the contents do not match */
    else
        unzCloseCurrentFile(archive);
    if (result != UNZ_OK)
    {
        free(data);
        return result;
    }
    *buffer = data;
    *size = (int64_t)info.uncompressed_size;
    return UNZ_OK;
}

/* Makes the folders of a file's path. */
static void make_folders(const char *file)
{
    char folder[8192];
    char *slash;
    snprintf(folder, sizeof folder, "%s", file);
    for (slash = strchr(folder + 1, '/'); slash != NULL; slash = strchr(slash + 1, '/'))
    {
        *slash = '\0';
        mkdir(folder, 0755);
        *slash = '/';
    }
}

uint32_t OpenArchive(void **archiveHandle, const uint16_t *archivePath)
{
    char path[4096];

    if (!utf16_to_utf8(archivePath, path, sizeof path))
        return -UNZ_PARAMERROR;
    *archiveHandle = unzOpen64(path);
    return *archiveHandle != NULL ? 0 : -UNZ_ERRNO;
}

uint32_t CloseArchive(void **archiveHandle)
{
    int result;

    if (*archiveHandle == NULL)
        return -UNZ_PARAMERROR;
    result = unzClose(*archiveHandle);
    *archiveHandle = NULL;
    return -result;
}

uint32_t ReadFileFromArchive(void *archiveHandle, const uint16_t *fileName, void **buffer, int64_t *bufferSize)
{
    char name[4096];
    int result;

    if (archiveHandle == NULL || !utf16_to_utf8(fileName, name, sizeof name))
        return -UNZ_PARAMERROR;
    result = unzLocateFile(archiveHandle, name, 2 /* not case-sensitive */);
    if (result == UNZ_OK)
        result = read_current_entry(archiveHandle, buffer, bufferSize);
    return -result;
}

uint32_t ReleaseBuffer(void **buffer)
{
    free(*buffer);
    *buffer = NULL;
    return 0;
}

uint32_t ExtractAll(void *archiveHandle, const uint16_t *extractPath)
{
    char folder[4096], name[4096], path[8192], *c;
    void *data;
    int64_t size;
    FILE *out;
    int result;

    if (archiveHandle == NULL || !utf16_to_utf8(extractPath, folder, sizeof folder))
        return -UNZ_PARAMERROR;
    for (result = unzGoToFirstFile(archiveHandle); result == UNZ_OK; result = unzGoToNextFile(archiveHandle))
    {
        result = unzGetCurrentFileInfo64(archiveHandle, NULL, name, sizeof name, NULL, 0, NULL, 0);
        if (result != UNZ_OK)
            return -result;
        for (c = name; *c != '\0'; c++)
            if (*c == '\\')
                *c = '/'; /* names written on Windows may use its separator */
        snprintf(path, sizeof path, "%s/%s", folder, name);
        make_folders(path);
        if (name[0] == '\0' || name[strlen(name) - 1] == '/')
            continue; /* a folder entry */
        result = read_current_entry(archiveHandle, &data, &size);
        if (result != UNZ_OK)
            return -result;
        out = fopen(path, "wb");
        if (out == NULL || fwrite(data, 1, (size_t)size, out) != (size_t)size)
            result = UNZ_ERRNO;
        if (out != NULL && fclose(out) != 0)
            result = UNZ_ERRNO;
        free(data);
        if (result != UNZ_OK)
            return -result;
    }
    return result == UNZ_END_OF_LIST_OF_FILE ? 0 : -result;
}
