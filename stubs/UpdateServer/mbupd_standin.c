/* Stand-in for the Windows kernel32.dll calls MB_Update_Lib makes (ini profile API,
 * GetSystemFirmwareTable, GetFirmwareEnvironmentVariable) and for Google's gcapi_dll.dll.
 * Loaded by Mono through MB_Update_Lib.dll.config. Ini files are read and written for real;
 * ACPI tables come from MBUPD_ACPI_DIR (default /sys/firmware/acpi/tables, one file per table
 * signature) and UEFI variables from MBUPD_EFIVARS_DIR (default /sys/firmware/efi/efivars).
 * Chrome "compatibility" means a google-chrome executable is found on PATH. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <dirent.h>
#include <unistd.h>

static char *trim(char *s) { while (isspace((unsigned char)*s)) s++; char *e = s + strlen(s); while (e > s && isspace((unsigned char)e[-1])) *--e = 0; return s; }

/* Finds key in section; copies the value into out. Returns 1 when found. */
static int ini_get(const char *sec, const char *key, char *out, int size, const char *path)
{
    FILE *f = fopen(path, "r"); char line[4096]; int in = 0, found = 0;
    if (!f) return 0;
    while (fgets(line, sizeof line, f)) {
        char *s = trim(line);
        if (*s == '[') { char *e = strchr(s, ']'); if (e) *e = 0; in = strcasecmp(s + 1, sec) == 0; continue; }
        char *eq = strchr(s, '=');
        if (in && eq) { *eq = 0; if (strcasecmp(trim(s), key) == 0) { snprintf(out, size, "%s", trim(eq + 1)); found = 1; break; } }
    }
    fclose(f); return found;
}

int GetPrivateProfileString(const char *sec, const char *key, const char *def, char *ret, int size, const char *path)
{
    if (size <= 0) return 0;
    if (!ini_get(sec, key, ret, size, path)) snprintf(ret, size, "%s", def ? def : "");
    return (int)strlen(ret);
}

int GetPrivateProfileInt(const char *sec, const char *key, int def, const char *path)
{
    char v[64]; return ini_get(sec, key, v, sizeof v, path) ? atoi(v) : def;
}

/* Rewrites the file with key=val set in section (section / key added when missing). */
int WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *path)
{
    FILE *f = fopen(path, "r"); char line[4096], *buf = calloc(1, 1); size_t len = 0; int in = 0, done = 0, seen = 0;
#define ADD(str) do { size_t n = strlen(str); buf = realloc(buf, len + n + 1); memcpy(buf + len, str, n + 1); len += n; } while (0)
    char kv[4096]; snprintf(kv, sizeof kv, "%s=%s\n", key, val ? val : "");
    while (f && fgets(line, sizeof line, f)) {
        char copy[4096]; snprintf(copy, sizeof copy, "%s", line); char *s = trim(copy);
        if (*s == '[') { if (in && !done && val) { ADD(kv); done = 1; } char *e = strchr(s, ']'); if (e) *e = 0; in = strcasecmp(s + 1, sec) == 0; seen |= in; ADD(line); continue; }
        char *eq = strchr(s, '=');
        if (in && eq) { *eq = 0; if (strcasecmp(trim(s), key) == 0) { if (!done && val) ADD(kv); done = 1; continue; } }
        ADD(line);
    }
    if (f) fclose(f);
    if (!done && val) { if (!seen) { char h[1024]; snprintf(h, sizeof h, "[%s]\n", sec); ADD(h); } ADD(kv); }
    f = fopen(path, "w"); if (!f) { free(buf); return 0; }
    fputs(buf, f); fclose(f); free(buf); return 1;
}

static const char *dir_of(const char *env, const char *def) { const char *d = getenv(env); return d && *d ? d : def; }

static unsigned read_file(const char *path, long skip, void *buf, unsigned size)
{
    FILE *f = fopen(path, "rb"); if (!f) return 0;
    fseek(f, 0, SEEK_END); long n = ftell(f) - skip; if (n < 0) n = 0;
    if (buf && size >= (unsigned)n) { fseek(f, skip, SEEK_SET); n = (long)fread(buf, 1, n, f); }
    fclose(f); return (unsigned)n;
}

/* 'ACPI' provider only: id 0 lists the 4-byte signatures, otherwise the table named by id. */
unsigned GetSystemFirmwareTable(unsigned provider, unsigned id, void *buf, unsigned size)
{
    const char *dir = dir_of("MBUPD_ACPI_DIR", "/sys/firmware/acpi/tables");
    if (provider != 0x41435049) return 0;
    if (id == 0) {
        DIR *d = opendir(dir); struct dirent *e; unsigned n = 0; char *out = buf;
        if (!d) return 0;
        while ((e = readdir(d))) if (strlen(e->d_name) == 4 && e->d_type != DT_DIR) { if (out && size >= n + 4) memcpy(out + n, e->d_name, 4); n += 4; }
        closedir(d); return n;
    }
    char path[1024]; snprintf(path, sizeof path, "%s/%.4s", dir, (char *)&id);
    return read_file(path, 0, buf, size);
}

/* efivarfs files start with 4 attribute bytes; GUID given as "{...}" or bare. */
unsigned GetFirmwareEnvironmentVariable(const char *name, const char *guid, void *buf, unsigned size)
{
    char g[64], path[1024]; snprintf(g, sizeof g, "%s", guid + (*guid == '{'));
    char *e = strchr(g, '}'); if (e) *e = 0;
    for (char *p = g; *p; p++) *p = tolower((unsigned char)*p);
    snprintf(path, sizeof path, "%s/%s-%s", dir_of("MBUPD_EFIVARS_DIR", "/sys/firmware/efi/efivars"), name, g);
    unsigned n = read_file(path, 4, buf, size);
    return n <= size ? n : 0;
}

static int chrome_on_path(void)
{
    const char *p = getenv("PATH"); char dir[4096], full[4200];
    while (p && *p) {
        size_t n = strcspn(p, ":"); snprintf(dir, sizeof dir, "%.*s", (int)n, p);
        snprintf(full, sizeof full, "%s/google-chrome", dir);
        if (access(full, X_OK) == 0) return 1;
        p += n + (p[n] == ':');
    }
    return 0;
}

int GoogleChromeCompatibilityCheck(int param1, int param2, void *param3) { return !chrome_on_path(); }
int LaunchGoogleChrome(void) { return chrome_on_path() && system("google-chrome >/dev/null 2>&1 &") == 0; }
