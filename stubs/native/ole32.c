/* Stand-in for ole32.dll's CoTaskMemFree (Windows COM task allocator): on Linux .NET allocates task
   memory (Marshal.AllocCoTaskMem, strings handed back by the stand-ins) with malloc, so it is freed with free(). */
#include <stdlib.h>

void CoTaskMemFree(void *p) { free(p); }
