/*
 * Stands in for the native PickFolder4Team64.dll (the folder-picker dialog that
 * src/PickFolder4Team/PickFolder4Team.cs calls by P/Invoke). Built by PickFolder4Team.csproj into
 * libPickFolder4Team64.so, which DuplicateRemover.exe.config maps PickFolder4Team64.dll to.
 * Each export only forwards its arguments, as they are, to the managed code of
 * PickFolder4TeamStub.dll (the same stubs project), which shows the dialog. On first use the managed
 * side is reached through the Mono embedding API of the running process:
 * PickFolder4TeamStub.Exports.Register is called once and hands back one function pointer per export.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void *(*get_root_domain_t)(void);
typedef void *(*thread_attach_t)(void *);
typedef void *(*assembly_open_t)(void *, const char *);
typedef void *(*assembly_get_image_t)(void *);
typedef void *(*class_from_name_t)(void *, const char *, const char *);
typedef void *(*method_from_name_t)(void *, const char *, int);
typedef void *(*runtime_invoke_t)(void *, void *, void **, void **);

#define MAX_EXPORTS 32
static struct { char *name; void *fn; } g_exports[MAX_EXPORTS];
static int g_count;
static pthread_once_t g_once = PTHREAD_ONCE_INIT;

/* Called back by the managed Register for each export it serves. */
static void set_export(const char *name, void *fn)
{
	if (g_count < MAX_EXPORTS) {
		g_exports[g_count].name = strdup(name);
		g_exports[g_count++].fn = fn;
	}
}

static void *sym(const char *name)
{
	void *p = dlsym(RTLD_DEFAULT, name);
	if (p == NULL)
		fprintf(stderr, "PickFolder4Team: %s not found in the process\n", name);
	return p;
}

static void init_bridge(void)
{
	Dl_info info;
	char path[4096];
	get_root_domain_t get_root_domain = (get_root_domain_t)sym("mono_get_root_domain");
	thread_attach_t thread_attach = (thread_attach_t)sym("mono_thread_attach");
	assembly_open_t assembly_open = (assembly_open_t)sym("mono_domain_assembly_open");
	assembly_get_image_t get_image = (assembly_get_image_t)sym("mono_assembly_get_image");
	class_from_name_t class_from_name = (class_from_name_t)sym("mono_class_from_name");
	method_from_name_t method_from_name = (method_from_name_t)sym("mono_class_get_method_from_name");
	runtime_invoke_t runtime_invoke = (runtime_invoke_t)sym("mono_runtime_invoke");
	if (!get_root_domain || !thread_attach || !assembly_open || !get_image || !class_from_name ||
		!method_from_name || !runtime_invoke)
		return;

	/* PickFolder4TeamStub.dll lies next to this library. */
	if (dladdr((void *)&set_export, &info) == 0 || info.dli_fname == NULL)
		return;
	snprintf(path, sizeof(path), "%s", info.dli_fname);
	char *slash = strrchr(path, '/');
	char *name = slash ? slash + 1 : path;
	snprintf(name, sizeof(path) - (size_t)(name - path), "PickFolder4TeamStub.dll");

	void *domain = get_root_domain();
	thread_attach(domain);
	void *assembly = assembly_open(domain, path);
	void *klass = assembly ? class_from_name(get_image(assembly), "PickFolder4TeamStub", "Exports") : NULL;
	void *method = klass ? method_from_name(klass, "Register", 1) : NULL;
	if (method == NULL) {
		fprintf(stderr, "PickFolder4Team: PickFolder4TeamStub.Exports.Register not found (%s)\n", path);
		return;
	}
	void *setter = (void *)&set_export;
	void *args[1] = { &setter };
	void *exc = NULL;
	runtime_invoke(method, NULL, args, &exc);
	if (exc != NULL)
		fprintf(stderr, "PickFolder4Team: PickFolder4TeamStub.Exports.Register failed\n");
}

static void *bridge(const char *name)
{
	pthread_once(&g_once, init_bridge);
	for (int i = 0; i < g_count; i++)
		if (strcmp(g_exports[i].name, name) == 0)
			return g_exports[i].fn;
	fprintf(stderr, "PickFolder4Team: no managed code for %s\n", name);
	abort();
}

/* The exports: return type, name, parameters; each forwards its arguments as they are.
 * P: a pointer or handle; W: a UTF-16 string (wchar_t on Windows). */
typedef void *P;
typedef uint16_t *W;
#define FWD(ret, name, params, args) \
	ret name params { static void *fn; if (fn == NULL) fn = bridge(#name); return ((ret(*) params)fn) args; }

FWD(int, PickFolderLib_Init, (P *lib, W product, W lang, W mask, int log), (lib, product, lang, mask, log))
FWD(int, PickFolderLib_Init2, (P *lib, W product, W lang, W mask, int log, W logext), (lib, product, lang, mask, log, logext))
FWD(int, PickFolderLib_Done, (P lib), (lib))
FWD(int, PickFolder_Create, (P lib, P *dlg, P session, int flags, W entry, W store), (lib, dlg, session, flags, entry, store))
FWD(int, PickFolder_SetSelFolder, (P dlg, W entry, W store), (dlg, entry, store))
FWD(intptr_t, PickFolder_DoModal, (P dlg, P parent), (dlg, parent))
FWD(intptr_t, PickFolder_DoModal3, (P dlg, P parent, P ondlginit), (dlg, parent, ondlginit))
FWD(int, PickFolder_GetSelCount, (P dlg, int *count), (dlg, count))
FWD(int, PickFolder_GetSelFolder2, (P dlg, int i, W entry, int cchentry, W store, int cchstore, W path, int cchpath),
	(dlg, i, entry, cchentry, store, cchstore, path, cchpath))
FWD(int, PickFolder_Done, (P dlg), (dlg))
FWD(int, PickFolderNew_DoModal, (P lib, P parent, P session, W entry, int cchentry, W store, int cchstore, W name, int cchname, int *type),
	(lib, parent, session, entry, cchentry, store, cchstore, name, cchname, type))
FWD(int, ReleaseRDOSession, (P session), (session))
