/*
 * Stand-in for Windows Installer (msi.dll) on Linux: the three calls Cyleno.Backup.Notifier makes,
 * MsiEnumRelatedProductsW, MsiGetProductInfoW and MsiGetComponentPathW. It is not Windows Installer:
 * it answers installed products and component paths from a small data file, installed-products.ini
 * beside this library, or the file named by the environment variable MSI_STANDIN_DATA.
 * Mono maps msi.dll to this library (libmsistandin.so) through <dllmap> in Cyleno.Backup.Notifier.exe.config.
 *
 * Data file: one [{ProductCode}] section per installed product; "UpgradeCode=" relates it to an upgrade
 * code, "{ComponentId}=path" gives a component's key file (a relative path is taken beside the data file),
 * every other "Name=value" line is a product property (ProductName, VersionString, ...). Lines starting
 * with ';' or '#' are comments. Strings cross the call as UTF-16 (LPWStr); the file is UTF-8.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

typedef uint16_t WCHAR;

#define ERROR_SUCCESS 0u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_MORE_DATA 234u
#define ERROR_NO_MORE_ITEMS 259u
#define ERROR_UNKNOWN_PRODUCT 1605u
#define ERROR_UNKNOWN_PROPERTY 1608u

#define INSTALLSTATE_MOREDATA (-3)
#define INSTALLSTATE_INVALIDARG (-2)
#define INSTALLSTATE_UNKNOWN (-1)
#define INSTALLSTATE_ABSENT 2
#define INSTALLSTATE_LOCAL 3

#define MAX_TEXT 4096

/* One "key=value" line of the data file with the section it stands in. */
typedef struct {
    char section[MAX_TEXT];
    char key[MAX_TEXT];
    char value[MAX_TEXT];
} entry;

static void data_path(char *path, size_t size)
{
    const char *env = getenv("MSI_STANDIN_DATA");
    Dl_info info;

    if (env != NULL && env[0] != '\0') {
        snprintf(path, size, "%s", env);
        return;
    }

    path[0] = '\0';
    if (dladdr((void *) data_path, &info) != 0 && info.dli_fname != NULL) {
        const char *slash = strrchr(info.dli_fname, '/');
        if (slash != NULL) {
            snprintf(path, size, "%.*s/", (int) (slash - info.dli_fname), info.dli_fname);
        }
    }
    strncat(path, "installed-products.ini", size - strlen(path) - 1);
}

static char *trim(char *text)
{
    char *end;

    while (*text == ' ' || *text == '\t') {
        text++;
    }
    end = text + strlen(text);
    while (end > text && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n')) {
        *--end = '\0';
    }
    return text;
}

/* Reads the next entry of the data file; returns 0 at the end. */
static int next_entry(FILE *file, entry *e)
{
    char line[MAX_TEXT * 2];

    while (fgets(line, sizeof line, file) != NULL) {
        char *text = trim(line);
        char *equals;

        if (text[0] == '\0' || text[0] == ';' || text[0] == '#') {
            continue;
        }
        if (text[0] == '[') {
            char *close = strchr(text, ']');
            if (close != NULL) {
                *close = '\0';
            }
            snprintf(e->section, sizeof e->section, "%s", trim(text + 1));
            continue;
        }
        equals = strchr(text, '=');
        if (equals == NULL || e->section[0] == '\0') {
            continue;
        }
        *equals = '\0';
        snprintf(e->key, sizeof e->key, "%s", trim(text));
        snprintf(e->value, sizeof e->value, "%s", trim(equals + 1));
        return 1;
    }
    return 0;
}

static FILE *open_data(void)
{
    char path[MAX_TEXT];

    data_path(path, sizeof path);
    return fopen(path, "r");
}

/* Finds the value of key in section (both without case); returns 1 when found. */
static int find_value(const char *section, const char *key, char *value, size_t size, int *product_found)
{
    FILE *file = open_data();
    entry e;
    int found = 0;

    if (product_found != NULL) {
        *product_found = 0;
    }
    if (file == NULL) {
        return 0;
    }
    e.section[0] = '\0';
    while (next_entry(file, &e)) {
        if (strcasecmp(e.section, section) != 0) {
            continue;
        }
        if (product_found != NULL) {
            *product_found = 1;
        }
        if (strcasecmp(e.key, key) == 0) {
            snprintf(value, size, "%s", e.value);
            found = 1;
            break;
        }
    }
    fclose(file);
    return found;
}

static void to_utf8(const WCHAR *text, char *out, size_t size)
{
    size_t n = 0;

    while (text != NULL && *text != 0 && n + 4 < size) {
        uint32_t c = *text++;
        if (c >= 0xD800 && c < 0xDC00 && *text >= 0xDC00 && *text < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*text++ - 0xDC00);
        }
        if (c < 0x80) {
            out[n++] = (char) c;
        } else if (c < 0x800) {
            out[n++] = (char) (0xC0 | (c >> 6));
            out[n++] = (char) (0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[n++] = (char) (0xE0 | (c >> 12));
            out[n++] = (char) (0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char) (0x80 | (c & 0x3F));
        } else {
            out[n++] = (char) (0xF0 | (c >> 18));
            out[n++] = (char) (0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char) (0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char) (0x80 | (c & 0x3F));
        }
    }
    out[n] = '\0';
}

/* Decodes UTF-8 into UTF-16; returns the number of UTF-16 units (out may be NULL to count only). */
static size_t to_utf16(const char *text, WCHAR *out)
{
    const unsigned char *s = (const unsigned char *) text;
    size_t n = 0;

    while (*s != 0) {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more > 0) {
            c &= 0x3F >> more;
        }
        while (more-- > 0 && (*s & 0xC0) == 0x80) {
            c = (c << 6) | (*s++ & 0x3F);
        }
        if (c >= 0x10000) {
            if (out != NULL) {
                out[n] = (WCHAR) (0xD800 + ((c - 0x10000) >> 10));
                out[n + 1] = (WCHAR) (0xDC00 + ((c - 0x10000) & 0x3FF));
            }
            n += 2;
        } else {
            if (out != NULL) {
                out[n] = (WCHAR) c;
            }
            n++;
        }
    }
    return n;
}

/* Copies value to a buffer of *size UTF-16 units the Windows Installer way; returns 1 when it fitted. */
static int copy_out(const char *value, WCHAR *buffer, uint32_t *size)
{
    size_t length = to_utf16(value, NULL);

    if (buffer == NULL || length >= *size) {
        *size = (uint32_t) length;
        return buffer == NULL;
    }
    to_utf16(value, buffer);
    buffer[length] = 0;
    *size = (uint32_t) length;
    return 1;
}

uint32_t MsiEnumRelatedProductsW(const WCHAR *upgradeCode, uint32_t reserved, uint32_t index, WCHAR *productBuffer)
{
    char upgrade[MAX_TEXT];
    FILE *file;
    entry e;
    uint32_t seen = 0;
    uint32_t result = ERROR_NO_MORE_ITEMS;

    if (upgradeCode == NULL || productBuffer == NULL || reserved != 0) {
        return ERROR_INVALID_PARAMETER;
    }
    to_utf8(upgradeCode, upgrade, sizeof upgrade);

    file = open_data();
    if (file == NULL) {
        return ERROR_NO_MORE_ITEMS;
    }
    e.section[0] = '\0';
    while (next_entry(file, &e)) {
        if (strcasecmp(e.key, "UpgradeCode") == 0 && strcasecmp(e.value, upgrade) == 0 && seen++ == index) {
            uint32_t size = 39; /* a product code buffer holds 38 characters and the terminator */
            result = copy_out(e.section, productBuffer, &size) ? ERROR_SUCCESS : ERROR_INVALID_PARAMETER;
            break;
        }
    }
    fclose(file);
    return result;
}

uint32_t MsiGetProductInfoW(const WCHAR *product, const WCHAR *property, WCHAR *valueBuffer, int32_t *valueSize)
{
    char code[MAX_TEXT], name[MAX_TEXT], value[MAX_TEXT];
    int product_found;
    uint32_t size;

    if (product == NULL || property == NULL || (valueBuffer != NULL && valueSize == NULL)) {
        return ERROR_INVALID_PARAMETER;
    }
    to_utf8(product, code, sizeof code);
    to_utf8(property, name, sizeof name);

    if (!find_value(code, name, value, sizeof value, &product_found)) {
        return product_found ? ERROR_UNKNOWN_PROPERTY : ERROR_UNKNOWN_PRODUCT;
    }
    if (valueSize == NULL) {
        return ERROR_SUCCESS;
    }
    size = (uint32_t) *valueSize;
    if (valueBuffer == NULL) {
        copy_out(value, NULL, &size);
        *valueSize = (int32_t) size;
        return ERROR_SUCCESS;
    }
    if (!copy_out(value, valueBuffer, &size)) {
        *valueSize = (int32_t) size;
        return ERROR_MORE_DATA;
    }
    *valueSize = (int32_t) size;
    return ERROR_SUCCESS;
}

int32_t MsiGetComponentPathW(const WCHAR *product, const WCHAR *component, WCHAR *pathBuffer, uint32_t *pathSize)
{
    char code[MAX_TEXT], id[MAX_TEXT], value[MAX_TEXT], path[MAX_TEXT * 2];
    int state;

    if (product == NULL || component == NULL || (pathBuffer != NULL && pathSize == NULL)) {
        return INSTALLSTATE_INVALIDARG;
    }
    to_utf8(product, code, sizeof code);
    to_utf8(component, id, sizeof id);

    if (id[0] != '{' || !find_value(code, id, value, sizeof value, NULL)) {
        return INSTALLSTATE_UNKNOWN;
    }
    if (value[0] == '/') {
        snprintf(path, sizeof path, "%s", value);
    } else {
        char data[MAX_TEXT];
        char *slash;
        data_path(data, sizeof data);
        slash = strrchr(data, '/');
        if (slash != NULL) {
            slash[1] = '\0';
            snprintf(path, sizeof path, "%s%s", data, value);
        } else {
            snprintf(path, sizeof path, "%s", value);
        }
    }
    state = access(path, F_OK) == 0 ? INSTALLSTATE_LOCAL : INSTALLSTATE_ABSENT;

    if (pathSize != NULL && !copy_out(path, pathBuffer, pathSize)) {
        return INSTALLSTATE_MOREDATA;
    }
    return state;
}
