/*
 * Stand-in for the C++ runtime's operator new/delete and Kernel32's EncodePointer/DecodePointer,
 * for Linux. Not the real runtime: Module1 was built for a 32-bit process and keeps pointers in
 * 32-bit ints, so every block is mapped below 2^31 (MAP_32BIT) to keep that true in a 64-bit one.
 * Each block is its own mapping, with its length stored in front of it.
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <sys/mman.h>

#define HEADER 16

void *operator_new(uint32_t size)
{
    size_t total = (size_t)size + HEADER;
    char *base = mmap(NULL, total, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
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
