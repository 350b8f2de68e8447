/*
 * Stand-in for CaldBase.dll, the native archiver library for Windows that
 * src/Archiver/Cald/CaldBase.cs calls through [DllImport]; it can't be had here.
 * It exports each function that the wrapper declares, in C form, and does the
 * real work on Linux: Debian's libarchive reads and writes the archives and
 * zlib's crc32 gives the CRCs. Window handles are taken and ignored.
 * Mono loads the built libCaldBase.so for "CaldBase.dll".
 */
#include <archive.h>
#include <archive_entry.h>
#include <fnmatch.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <zlib.h>

#define ERROR_CANNOT_OPEN 0x800D
#define ERROR_NOT_FOUND 0x800F
#define ERROR_ARC_OPEN 0x8018
#define ERROR_NOT_ARC 0x8019
#define ERROR_COMMAND 0x801C
#define ERROR_HARC 0x8021
#define ERROR_NOT_SEARCH 0x8022

typedef struct {
    unsigned int dwOriginalSize, dwCompressedSize, dwCRC, uFlag, uOSType;
    unsigned short wRatio, wDate, wTime;
    char szFileName[513], dummy1[3], szAttribute[8], szMode[8];
} INDIVIDUALINFO;

/* The archivers that the library dispatches to, with their command letters. */
static const struct {
    const char *name;
    int (*format)(struct archive *);
    unsigned short version, subversion;
    char add, extract, list;
} dlls[] = {
    { "CaldZip.dll", archive_write_set_format_zip, 112, 3, 'a', 'e', 'l' },
    { "CaldTar.dll", archive_write_set_format_pax_restricted, 105, 1, 'c', 'x', 't' },
};

static unsigned int selected;
static int background, cursor, priority, running, called;
static short interval = 80;

/* An open archive handle and its current entry. */
typedef struct harc {
    struct harc *next;
    struct archive *a;
    struct stat st;
    char path[4096], wild[513];
    int found, attr;
    long long size, csize, orig, comp;
    INDIVIDUALINFO info;
    int has[3];               /* write, create and access time held by the entry */
    time_t t[3];
    long ns[3];
} harc;
static harc *opened;

static void copy(char *buf, unsigned int size, const char *s)
{
    if (buf && size) snprintf(buf, size, "%s", s);
}

/* Splits a command line into words in place; a word in double quotes may hold spaces. */
static int split(char *s, char **argv, int max)
{
    int n = 0;
    while (n < max) {
        s += strspn(s, " ");
        if (!*s) break;
        if (*s == '"') { argv[n++] = ++s; s += strcspn(s, "\""); }
        else { argv[n++] = s; s += strcspn(s, " "); }
        if (*s) *s++ = 0;
    }
    return n;
}

/* Opens a file with every reader that libarchive has, or gives the error code in *err. */
static struct archive *rd(const char *path, int *err)
{
    struct stat st;
    struct archive *a;
    if (!path || stat(path, &st) || !S_ISREG(st.st_mode)) { *err = ERROR_ARC_OPEN; return NULL; }
    a = archive_read_new();
    archive_read_support_filter_all(a);
    archive_read_support_format_all(a);
    if (st.st_size > 0 && archive_read_open_filename(a, path, 10240) == ARCHIVE_OK) return a;
    archive_read_free(a);
    *err = ERROR_NOT_ARC;
    return NULL;
}

static int next(struct archive *a, struct archive_entry **e)
{
    int r = archive_read_next_header(a, e);
    return r == ARCHIVE_WARN ? ARCHIVE_OK : r;
}

/* A new archive in the selected archiver's format, replacing one of that name. */
static struct archive *wr(const char *path)
{
    struct archive *w = archive_write_new();
    dlls[selected].format(w);
    if (archive_write_open_filename(w, path) == ARCHIVE_OK) return w;
    archive_write_free(w);
    return NULL;
}

static void put(struct archive *w, const char *name, const struct stat *st, const void *data, size_t size)
{
    struct archive_entry *e = archive_entry_new();
    archive_entry_copy_stat(e, st);
    archive_entry_copy_pathname(e, name);
    archive_entry_set_size(e, size);
    archive_write_header(w, e);
    archive_write_data(w, data, size);
    archive_entry_free(e);
}

static int match(const char *name, char **wild, int n)
{
    int i;
    for (i = 0; i < n; i++) if (!fnmatch(wild[i], name, 0)) return 1;
    return n == 0;
}

static int attributes(struct archive_entry *e)
{
    return (archive_entry_filetype(e) == AE_IFDIR ? 0x10 : 0x20) | !(archive_entry_perm(e) & 0222);
}

static unsigned short ratio(long long comp, long long orig)
{
    return orig ? comp * 1000 / orig : 0;
}

/* The MS-DOS date in the high word and time in the low word, in local time. */
static unsigned int dos(time_t t)
{
    struct tm l;
    localtime_r(&t, &l);
    return ((l.tm_year - 80) << 9 | (l.tm_mon + 1) << 5 | l.tm_mday) << 16 |
           l.tm_hour << 11 | l.tm_min << 5 | l.tm_sec / 2;
}

static long long filetime(time_t t, long ns)
{
    return (long long)t * 10000000 + ns / 100 + 116444736000000000LL;
}

static int add(const char *arc, char **files, int n, FILE *o)
{
    struct stat st;
    struct archive *w;
    int i;
    for (i = 0; i < n; i++) if (stat(files[i], &st)) return ERROR_CANNOT_OPEN;
    if (!(w = wr(arc))) return ERROR_ARC_OPEN;
    for (i = 0; i < n; i++) {
        char *data = NULL;
        size_t size = 0;
        FILE *f;
        stat(files[i], &st);
        if (S_ISREG(st.st_mode) && (f = fopen(files[i], "rb"))) {
            data = malloc(st.st_size + 1);
            size = fread(data, 1, st.st_size, f);
            fclose(f);
        }
        put(w, files[i], &st, data, size);
        free(data);
        fprintf(o, "Adding %s\n", files[i]);
    }
    archive_write_free(w);
    return 0;
}

static int extract(struct archive *a, const char *folder, char **wild, int n, FILE *o)
{
    struct archive_entry *e;
    char path[4096];
    int r;
    while ((r = next(a, &e)) == ARCHIVE_OK) {
        if (!match(archive_entry_pathname(e), wild, n)) continue;
        fprintf(o, "Extracting %s\n", archive_entry_pathname(e));
        snprintf(path, sizeof path, "%s%s", folder, archive_entry_pathname(e));
        archive_entry_copy_pathname(e, path);
        if (archive_read_extract(a, e, ARCHIVE_EXTRACT_TIME | ARCHIVE_EXTRACT_PERM) < ARCHIVE_WARN) return ERROR_CANNOT_OPEN;
    }
    return r == ARCHIVE_EOF ? 0 : ERROR_NOT_ARC;
}

static int list(struct archive *a, char **wild, int n, FILE *o)
{
    struct archive_entry *e;
    long long total = 0;
    int r, count = 0;
    char when[32];
    while ((r = next(a, &e)) == ARCHIVE_OK) {
        time_t t = archive_entry_mtime(e);
        if (!match(archive_entry_pathname(e), wild, n)) continue;
        strftime(when, sizeof when, "%Y-%m-%d %H:%M:%S", localtime(&t));
        fprintf(o, "%12lld %s %s\n", (long long)archive_entry_size(e), when, archive_entry_pathname(e));
        total += archive_entry_size(e);
        count++;
    }
    fprintf(o, "%12lld %d file(s)\n", total, count);
    return r == ARCHIVE_EOF ? 0 : ERROR_NOT_ARC;
}

int Cald(void *hwnd, const char *cmdline, char *out, unsigned int size)
{
    char *line = strdup(cmdline ? cmdline : ""), *argv[256], *text = NULL, *folder = "";
    size_t len = 0;
    int argc = split(line, argv, 256), first = 2, r, err;
    char letter = argc > 0 && strlen(argv[0]) == 1 ? argv[0][0] : 0;
    FILE *o = open_memstream(&text, &len);
    struct archive *a = NULL;
    running = called = 1;
    if (argc > 2 && *argv[2] && strchr("/\\", argv[2][strlen(argv[2]) - 1])) folder = argv[first++];
    if (letter != dlls[selected].add && letter != dlls[selected].extract && letter != dlls[selected].list)
        r = ERROR_COMMAND;
    else if (letter == dlls[selected].add)
        r = argc > 1 ? add(argv[1], argv + 2, argc - 2, o) : ERROR_ARC_OPEN;
    else if (!(a = rd(argc > 1 ? argv[1] : NULL, &err)))
        r = err;
    else if (letter == dlls[selected].extract)
        r = extract(a, folder, argv + first, argc - first, o);
    else
        r = list(a, argv + first, argc - first, o);
    if (a) archive_read_free(a);
    fclose(o);
    if (out && size) {
        len = len < size - 1 ? len : size - 1;
        memcpy(out, text, len);
        out[len] = 0;
    }
    free(text);
    free(line);
    running = 0;
    return r;
}

int CaldCheckArchive(const char *name, int mode)
{
    struct archive_entry *e;
    char buf[16384];
    long n = 0;
    int r, err;
    struct archive *a = rd(name, &err);
    called = 1;
    if (!a) return 0;
    while ((r = next(a, &e)) == ARCHIVE_OK && mode > 0 && n >= 0)
        if (mode > 1) while ((n = archive_read_data(a, buf, sizeof buf)) > 0);
    archive_read_free(a);
    return n >= 0 && (r == ARCHIVE_OK || r == ARCHIVE_EOF);
}

int CaldGetFileCount(const char *name)
{
    struct archive_entry *e;
    int n = 0, err;
    struct archive *a = rd(name, &err);
    called = 1;
    if (!a) return -1;
    while (next(a, &e) == ARCHIVE_OK) n++;
    archive_read_free(a);
    return n;
}

void *CaldOpenArchive(void *hwnd, const char *name, unsigned int mode)
{
    int err;
    struct archive *a = rd(name, &err);
    harc *h;
    called = 1;
    if (!a) return NULL;
    h = calloc(1, sizeof *h);
    h->a = a;
    stat(name, &h->st);
    copy(h->path, sizeof h->path, name);
    h->next = opened;
    return opened = h;
}

void *CaldOpenArchive2(void *hwnd, const char *name, unsigned int mode, const char *option)
{
    return CaldOpenArchive(hwnd, name, mode);
}

static harc *find(void *p)
{
    harc *h = opened;
    while (h && h != p) h = h->next;
    return h;
}

/* The handle's current entry, or NULL with the error that the caller meets in *r. */
static harc *current(void *p, int *r)
{
    harc *h = find(p);
    *r = !h ? ERROR_HARC : !h->found ? ERROR_NOT_SEARCH : 0;
    return *r ? NULL : h;
}

int CaldCloseArchive(void *p)
{
    harc **l = &opened, *h;
    while (*l && *l != p) l = &(*l)->next;
    if (!(h = *l)) return ERROR_HARC;
    *l = h->next;
    if (h->a) archive_read_free(h->a);
    free(h);
    return 0;
}

int CaldFindNext(void *p, INDIVIDUALINFO *info)
{
    harc *h = find(p);
    struct archive_entry *e;
    INDIVIDUALINFO *i;
    char buf[16384];
    long long before;
    long n;
    const char *format, *bracket;
    if (!h || !h->a) return -1;
    do if (next(h->a, &e) != ARCHIVE_OK) return -1;
    while (*h->wild && fnmatch(h->wild, archive_entry_pathname(e), 0));
    i = &h->info;
    memset(i, 0, sizeof *i);
    before = archive_filter_bytes(h->a, 0);
    for (h->size = 0; (n = archive_read_data(h->a, buf, sizeof buf)) > 0; h->size += n)
        i->dwCRC = crc32(i->dwCRC, (unsigned char *)buf, n);
    h->csize = archive_filter_bytes(h->a, 0) - before;
    h->orig += h->size;
    h->comp += h->csize;
    h->found = 1;
    h->attr = attributes(e);
    h->has[0] = archive_entry_mtime_is_set(e);
    h->t[0] = archive_entry_mtime(e);
    h->ns[0] = archive_entry_mtime_nsec(e);
    h->has[1] = archive_entry_birthtime_is_set(e);
    h->t[1] = archive_entry_birthtime(e);
    h->ns[1] = archive_entry_birthtime_nsec(e);
    h->has[2] = archive_entry_atime_is_set(e);
    h->t[2] = archive_entry_atime(e);
    h->ns[2] = archive_entry_atime_nsec(e);
    i->dwOriginalSize = h->size;
    i->dwCompressedSize = h->csize;
    i->uOSType = 2;
    i->wRatio = ratio(h->csize, h->size);
    i->wDate = dos(h->t[0]) >> 16;
    i->wTime = dos(h->t[0]);
    copy(i->szFileName, sizeof i->szFileName, archive_entry_pathname(e));
    snprintf(i->szAttribute, sizeof i->szAttribute, "%c%c%c",
             h->attr & 0x01 ? 'R' : '-', h->attr & 0x10 ? 'D' : '-', h->attr & 0x20 ? 'A' : '-');
    format = archive_format_name(h->a);
    if ((bracket = strchr(format, '(')))
        snprintf(i->szMode, sizeof i->szMode, "%.*s", (int)strcspn(bracket + 1, ")"), bracket + 1);
    else
        copy(i->szMode, sizeof i->szMode, archive_filter_name(h->a, 0));
    if (info) *info = *i;
    return 0;
}

int CaldFindFirst(void *p, const char *wild, INDIVIDUALINFO *info)
{
    harc *h = find(p);
    int err;
    if (!h) return -1;
    if (h->a) archive_read_free(h->a);
    h->a = rd(h->path, &err);
    h->found = 0;
    h->orig = h->comp = 0;
    copy(h->wild, sizeof h->wild, wild ? wild : "");
    return CaldFindNext(p, info);
}

int CaldGetFileName(void *p, char *buf, unsigned int size)
{
    int r;
    harc *h = current(p, &r);
    if (h) copy(buf, size, h->info.szFileName);
    return r;
}

int CaldGetMethod(void *p, char *buf, unsigned int size)
{
    int r;
    harc *h = current(p, &r);
    if (h) copy(buf, size, h->info.szMode);
    return r;
}

int CaldGetArcFileName(void *p, char *buf, unsigned int size)
{
    harc *h = find(p);
    if (h) copy(buf, size, h->path);
    return h ? 0 : ERROR_HARC;
}

/* Getters of the current entry, and of the archive, failing as the wrapper expects. */
#define ENTRY(type, name, value, fail) \
    type name(void *p) { int r; harc *h = current(p, &r); return h ? (value) : (fail); }
#define ENTRY_EX(name, ok, value) \
    int name(void *p, long long *v) { int r; harc *h = current(p, &r); if (!h || !(ok)) return 0; *v = (value); return 1; }
#define ARC(type, name, value) \
    type name(void *p) { harc *h = find(p); return h ? (value) : (type)-1; }
#define ARC_EX(name, value) \
    int name(void *p, long long *v) { harc *h = find(p); if (!h) return 0; *v = (value); return 1; }

ENTRY(unsigned int, CaldGetOriginalSize, h->size, -1)
ENTRY(unsigned int, CaldGetCompressedSize, h->csize, -1)
ENTRY(int, CaldGetRatio, h->info.wRatio, -1)
ENTRY(int, CaldGetDate, h->info.wDate, -1)
ENTRY(int, CaldGetTime, h->info.wTime, -1)
ENTRY(int, CaldGetCRC, h->info.dwCRC, -1)
ENTRY(int, CaldGetAttribute, h->attr, -1)
ENTRY(int, CaldGetOSType, 2, -1)
ENTRY(unsigned int, CaldGetWriteTime, h->has[0] ? h->t[0] : -1, -1)
ENTRY(unsigned int, CaldGetCreateTime, h->has[1] ? h->t[1] : -1, -1)
ENTRY(unsigned int, CaldGetAccessTime, h->has[2] ? h->t[2] : -1, -1)
ENTRY_EX(CaldGetOriginalSizeEx, 1, h->size)
ENTRY_EX(CaldGetCompressedSizeEx, 1, h->csize)
ENTRY_EX(CaldGetWriteTimeEx, h->has[0], filetime(h->t[0], h->ns[0]))
ENTRY_EX(CaldGetCreateTimeEx, h->has[1], filetime(h->t[1], h->ns[1]))
ENTRY_EX(CaldGetAccessTimeEx, h->has[2], filetime(h->t[2], h->ns[2]))

ARC(unsigned int, CaldGetArcFileSize, h->st.st_size)
ARC(unsigned int, CaldGetArcOriginalSize, h->orig)
ARC(unsigned int, CaldGetArcCompressedSize, h->comp)
ARC(unsigned int, CaldGetArcReadSize, h->a ? archive_filter_bytes(h->a, -1) : 0)
ARC(int, CaldGetArcRatio, ratio(h->comp, h->orig))
ARC(int, CaldGetArcOSType, 2)
ARC(int, CaldGetArcDate, dos(h->st.st_mtime) >> 16)
ARC(int, CaldGetArcTime, dos(h->st.st_mtime) & 0xFFFF)
ARC_EX(CaldGetArcFileSizeEx, h->st.st_size)
ARC_EX(CaldGetArcOriginalSizeEx, h->orig)
ARC_EX(CaldGetArcCompressedSizeEx, h->comp)
ARC_EX(CaldGetArcReadSizeEx, h->a ? archive_filter_bytes(h->a, -1) : 0)
ARC_EX(CaldGetArcWriteTimeEx, filetime(h->st.st_mtim.tv_sec, h->st.st_mtim.tv_nsec))
ARC_EX(CaldGetArcCreateTimeEx, filetime(h->st.st_ctim.tv_sec, h->st.st_ctim.tv_nsec))
ARC_EX(CaldGetArcAccessTimeEx, filetime(h->st.st_atim.tv_sec, h->st.st_atim.tv_nsec))

int CaldIsSFXFile(void *p)
{
    harc *h = find(p);
    char head[4] = { 0 };
    FILE *f = h ? fopen(h->path, "rb") : NULL;
    if (!f) return 0;
    fread(head, 1, sizeof head, f);
    fclose(f);
    return !memcmp(head, "MZ", 2) || !memcmp(head, "\177ELF", 4);
}

int CaldExtractMem(void *hwnd, const char *cmdline, char *buf, unsigned int size,
                   unsigned int *time, unsigned short *attr, unsigned int *written)
{
    char *line = strdup(cmdline ? cmdline : ""), *argv[2];
    int argc = split(line, argv, 2), r = ERROR_NOT_FOUND;
    struct archive *a = rd(argc > 0 ? argv[0] : NULL, &r);
    struct archive_entry *e;
    long n;
    called = 1;
    while (a && next(a, &e) == ARCHIVE_OK) {
        if (argc < 2 || strcmp(argv[1], archive_entry_pathname(e))) continue;
        for (*written = 0; *written < size && (n = archive_read_data(a, buf + *written, size - *written)) > 0;)
            *written += n;
        if (*written < size) buf[*written] = 0;
        *time = archive_entry_mtime(e);
        *attr = attributes(e);
        r = 0;
        break;
    }
    if (a) archive_read_free(a);
    free(line);
    return r;
}

int CaldCompressMem(void *hwnd, const char *cmdline, const char *data, unsigned int size,
                    unsigned int time, unsigned short attr, unsigned int *written)
{
    char *line = strdup(cmdline ? cmdline : ""), *argv[2];
    int argc = split(line, argv, 2);
    struct archive *w = argc == 2 ? wr(argv[0]) : NULL;
    struct stat st = { 0 };
    called = 1;
    if (w) {
        st.st_mode = S_IFREG | (attr & 0x01 ? 0444 : 0644);
        st.st_mtime = time;
        put(w, argv[1], &st, data, size);
        archive_write_free(w);
        stat(argv[0], &st);
        *written = st.st_size;
    }
    free(line);
    return w ? 0 : ERROR_ARC_OPEN;
}

int CaldQueryFunctionList(int n)
{
    return (n >= 0 && n <= 8) || (n >= 16 && n <= 19) || (n >= 23 && n <= 26) ||
           (n >= 40 && n <= 51) || (n >= 57 && n <= 72);
}

int CaldConfigDialog(void *hwnd, char *buf, unsigned int mode)
{
    if (buf)
        snprintf(buf, 513, "DllName=%s\nMode=%u\nBackGroundMode=%d\nCursorMode=%d\nCursorInterval=%d\nPriority=%d\n",
                 dlls[selected].name, mode, background, cursor, interval, priority);
    return 1;
}

void CaldGetDllName(char *buf, unsigned short size) { copy(buf, size, dlls[selected].name); }

void CaldGetExtractCommand(char *buf, unsigned int size)
{
    char command[2] = { dlls[selected].extract, 0 };
    copy(buf, size, command);
}

int CaldSetDllIndex(unsigned short index)
{
    if (index >= sizeof dlls / sizeof dlls[0]) return 0;
    selected = index;
    called = 0;
    return 1;
}

int CaldSetDllName(const char *name)
{
    unsigned short i;
    for (i = 0; i < sizeof dlls / sizeof dlls[0]; i++)
        if (name && !strcasecmp(name, dlls[i].name)) return CaldSetDllIndex(i);
    return 0;
}

unsigned short CaldGetVersion(void) { return dlls[selected].version; }
unsigned short CaldGetSubVersion(void) { return dlls[selected].subversion; }
unsigned short CaldGetCursorInterval(void) { return interval; }
int CaldGetRunning(void) { return running; }
int CaldGetBackGroundMode(void) { return background; }
int CaldGetCursorMode(void) { return cursor; }
int CaldIsApiCalled(void) { return called; }
int CaldSetPriority(int value) { priority = value; return 1; }
int CaldSetCursorMode(int value) { cursor = value != 0; return 1; }
int CaldSetBackGroundMode(int value) { background = value != 0; return 1; }
int CaldSetCursorInterval(short value) { interval = value; return 1; }
