/*
 * Stand-in for msvcrt.dll, the Windows C runtime, which does not exist on Linux. DoPENet's
 * Helper.SequenceEqual calls its memcmp; this library, built with gcc into msvcrt.dll.so,
 * exports a memcmp that hands the comparison on to the C library's own memcmp.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stddef.h>

typedef int (*memcmp_fn)(const void *, const void *, size_t);

__attribute__((visibility("default"))) int memcmp(const void *b1, const void *b2, size_t count)
{
    static memcmp_fn libc_memcmp;
    if (libc_memcmp == NULL)
        libc_memcmp = (memcmp_fn)dlsym(RTLD_NEXT, "memcmp");
    return libc_memcmp(b1, b2, count);
}
