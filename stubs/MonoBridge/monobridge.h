/*
 * Shared by the C stand-ins in stubs/ (libCompareLib.so for CompareLib.dll, libPickFolder4Team64.so for
 * PickFolder4Team64.dll, libWin32.so for the program's user32.dll/uxtheme.dll/kernel32.dll calls): the way from
 * their C exports to their managed code. It stands in for no library itself.
 * Each library defines monobridge_config (its managed assembly, a file beside the library, and the class whose
 * static Register(IntPtr setExport) hands back one function pointer per export name) and compiles monobridge.c
 * in. On first use the managed side is reached through the Mono embedding API of the running process.
 * Everything here is hidden, so that each library keeps its own copy.
 */
#ifndef MONOBRIDGE_H
#define MONOBRIDGE_H

#include <stddef.h>

#define MONOBRIDGE_HIDDEN __attribute__((visibility("hidden")))

struct monobridge {
	const char *lib;        /* the library's name, for messages */
	const char *assembly;   /* file name of the managed assembly, beside the library */
	const char *name_space; /* namespace and class of the static Register(IntPtr setExport) */
	const char *klass;
};

/* Defined by each library. */
MONOBRIDGE_HIDDEN extern const struct monobridge monobridge_config;

/* The managed function that serves the export `name`; aborts when there is none. */
MONOBRIDGE_HIDDEN void *monobridge_get(const char *name);

/* An export (return type, name, parameters, arguments) that forwards its arguments, as they are, to the managed
 * function of the same name. */
#define FWD(ret, name, params, args) \
	ret name params { static void *fn; if (fn == NULL) fn = monobridge_get(#name); return ((ret(*) params)fn) args; }
#define FWDV(name, params, args) \
	void name params { static void *fn; if (fn == NULL) fn = monobridge_get(#name); ((void(*) params)fn) args; }

#endif
