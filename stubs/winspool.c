/*
 * Stand-in for the Windows spooler (winspool.drv) and Kernel32's GetLastError, for Linux.
 * Not the real spooler: a printer is the path of its device file, as a USB receipt printer is
 * on Linux (/dev/usb/lp0). Opening fails when that file does not exist, a document's RAW bytes
 * are appended to it unchanged, and a failed write fails the call and leaves its errno for
 * GetLastError. Handles are small slot numbers, taken as int, so they fit the 32-bit ints
 * Impresor2 passes.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <unistd.h>

#define SLOTS 64

static int fds[SLOTS + 1];      /* open file of each handle, 0 when the slot is free */
static int docs[SLOTS + 1];     /* 1 while a document is started on the handle */
static __thread int last_error;

static int fail(int error) { last_error = errno = error; return 0; }

static int valid(int h) { return h > 0 && h <= SLOTS && fds[h] > 0; }

static int open_path(const char *path, intptr_t *handle)
{
    int h, fd;
    for (h = 1; h <= SLOTS && fds[h] > 0; h++) ;
    if (h > SLOTS) return fail(EMFILE);
    fd = open(path, O_WRONLY | O_APPEND);
    if (fd < 0) return fail(errno);
    fds[h] = fd;
    docs[h] = 0;
    *handle = h;
    return 1;
}

/* Impresor2 passes the handle as a 32-bit int. */
int OpenPrinterA(const char *name, int32_t *handle, void *defaults)
{
    intptr_t h;
    if (!name || !open_path(name, &h)) return name ? 0 : fail(EINVAL);
    *handle = (int32_t)h;
    return 1;
}

/* ImpresorDeStrings passes a UTF-16 name and a pointer-sized handle. */
int OpenPrinterW(const uint16_t *name, intptr_t *handle, void *defaults)
{
    char path[4096];
    size_t n = 0;
    if (!name) return fail(EINVAL);
    for (; *name && n + 4 < sizeof path; name++) {
        unsigned c = *name;
        if (c >= 0xD800 && c < 0xDC00 && name[1] >= 0xDC00 && name[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++name - 0xDC00);
        if (c < 0x80) path[n++] = (char)c;
        else if (c < 0x800) { path[n++] = (char)(0xC0 | c >> 6); path[n++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { path[n++] = (char)(0xE0 | c >> 12); path[n++] = (char)(0x80 | (c >> 6 & 0x3F)); path[n++] = (char)(0x80 | (c & 0x3F)); }
        else { path[n++] = (char)(0xF0 | c >> 18); path[n++] = (char)(0x80 | (c >> 12 & 0x3F)); path[n++] = (char)(0x80 | (c >> 6 & 0x3F)); path[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    path[n] = 0;
    return open_path(path, handle);
}

static int start_doc(int h)
{
    if (!valid(h) || docs[h]) return fail(EBADF);
    docs[h] = 1;
    return h;  /* the job id */
}

int StartDocPrinterA(int h, int level, void *docinfo) { return start_doc(h); }
int StartDocPrinterW(int h, int level, void *docinfo) { return start_doc(h); }

int StartPagePrinter(int h) { return valid(h) && docs[h] ? 1 : fail(EBADF); }
int EndPagePrinter(int h) { return valid(h) && docs[h] ? 1 : fail(EBADF); }

int EndDocPrinter(int h)
{
    if (!valid(h) || !docs[h]) return fail(EBADF);
    docs[h] = 0;
    return 1;
}

int WritePrinter(int h, const void *buf, int count, int32_t *written)
{
    ssize_t n = 0;
    *written = 0;
    if (!valid(h) || !docs[h]) return fail(EBADF);
    while (n < count) {
        ssize_t w = write(fds[h], (const char *)buf + n, (size_t)(count - n));
        if (w < 0) { if (errno == EINTR) continue; return fail(errno); }
        n += w;
    }
    *written = (int32_t)n;
    return 1;
}

int ClosePrinter(int h)
{
    if (!valid(h)) return fail(EBADF);
    close(fds[h]);
    fds[h] = docs[h] = 0;
    return 1;
}

int GetLastError(void) { return last_error; }
