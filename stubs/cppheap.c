/*
 * Stand-in for the C++ runtime's operator new/delete and Kernel32's EncodePointer/DecodePointer,
 * for Linux. Not the real runtime: Module1 was built for a 32-bit process and keeps pointers in
 * 32-bit ints, so every block is mapped below 2^31 to keep that true in a 64-bit one.
 * On x86-64, where mmap has MAP_32BIT, the kernel picks the place. Elsewhere (Arm) each block is
 * mapped with MAP_FIXED_NOREPLACE at a hinted low address, taken from a shared cursor that moves
 * past addresses already taken and starts again from the bottom when it reaches 2^31.
 * Each block is its own mapping, with its length stored in front of it.
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <sys/mman.h>
#ifndef MAP_32BIT
#include <errno.h>
#include <stdatomic.h>
#include <unistd.h>
#endif

#define HEADER 16

#ifdef MAP_32BIT
static char *map_low(size_t total)
{
    return mmap(NULL, total, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
}
#else
#define LOW_START ((uintptr_t)0x10000000)
#define LOW_END ((uintptr_t)1 << 31)

static _Atomic uintptr_t cursor = LOW_START;

static char *map_low(size_t total)
{
    uintptr_t page = (uintptr_t)sysconf(_SC_PAGESIZE);
    uintptr_t length = (total + page - 1) & ~(page - 1);
    int wraps = 0;
    for (;;) {
        uintptr_t at = atomic_fetch_add(&cursor, length); /* each thread claims its own range */
        if (at + length > LOW_END) {
            uintptr_t seen = at + length;
            atomic_compare_exchange_strong(&cursor, &seen, LOW_START);
            if (++wraps > 2) return MAP_FAILED;
            continue;
        }
        char *base = mmap((void *)at, total, PROT_READ | PROT_WRITE,
                          MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE, -1, 0);
        if (base == (char *)at) return base;
        if (base != MAP_FAILED) munmap(base, total); /* a kernel before 4.17 took it as a hint */
        else if (errno != EEXIST) return MAP_FAILED;
    }
}
#endif

void *operator_new(uint32_t size)
{
    size_t total = (size_t)size + HEADER;
    char *base = map_low(total);
    if (base == MAP_FAILED) return NULL;
    *(size_t *)base = total;
    return base + HEADER;
}

void operator_delete(void *block)
{
    if (block) {
        char *base = (char *)block - HEADER;
        munmap(base, *(size_t *)base);
    }
}

/* Sized and array forms free the same way; the size is known from the block. */
void operator_delete_sized(void *block, uint32_t size) { operator_delete(block); }

static uintptr_t cookie;

static uintptr_t process_cookie(void)
{
    if (!cookie) cookie = ((uintptr_t)&cookie >> 4) | 1;
    return cookie;
}

void *EncodePointer(void *ptr) { return (void *)((uintptr_t)ptr ^ process_cookie()); }
void *DecodePointer(void *ptr) { return (void *)((uintptr_t)ptr ^ process_cookie()); }
