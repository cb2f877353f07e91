/*
 * Stands in for the native CompareLib.dll (the comparison engine that src/CCompareLib.cs calls by
 * P/Invoke). Built by CompareLib.csproj into libCompareLib.so, which DuplicateRemover.exe.config maps
 * CompareLib.dll to. Each export only forwards its arguments, as they are, to the managed code of
 * CompareLibStub.dll (the same stubs project), which does the work. On first use the managed side is
 * reached through the Mono embedding API of the running process: CompareLibStub.Bridge.Register is
 * called once and hands back one function pointer per export name.
 * RtlMoveMemory stands in for the kernel32 call that CCompareLib uses to copy its property records.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void *(*get_domain_t)(void);
typedef void *(*thread_attach_t)(void *);
typedef void *(*assembly_open_t)(void *, const char *);
typedef void *(*assembly_get_image_t)(void *);
typedef void *(*class_from_name_t)(void *, const char *, const char *);
typedef void *(*method_from_name_t)(void *, const char *, int);
typedef void *(*runtime_invoke_t)(void *, void *, void **, void **);

#define MAX_EXPORTS 64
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
		fprintf(stderr, "CompareLib: %s not found in the process\n", name);
	return p;
}

static void init_bridge(void)
{
	Dl_info info;
	char path[4096];
	get_domain_t domain_get = (get_domain_t)sym("mono_domain_get");
	get_domain_t get_root_domain = (get_domain_t)sym("mono_get_root_domain");
	thread_attach_t thread_attach = (thread_attach_t)sym("mono_thread_attach");
	assembly_open_t assembly_open = (assembly_open_t)sym("mono_domain_assembly_open");
	assembly_get_image_t get_image = (assembly_get_image_t)sym("mono_assembly_get_image");
	class_from_name_t class_from_name = (class_from_name_t)sym("mono_class_from_name");
	method_from_name_t method_from_name = (method_from_name_t)sym("mono_class_get_method_from_name");
	runtime_invoke_t runtime_invoke = (runtime_invoke_t)sym("mono_runtime_invoke");
	if (!domain_get || !get_root_domain || !thread_attach || !assembly_open || !get_image || !class_from_name ||
		!method_from_name || !runtime_invoke)
		return;

	/* CompareLibStub.dll lies next to this library. */
	if (dladdr((void *)&set_export, &info) == 0 || info.dli_fname == NULL)
		return;
	const char *slash = strrchr(info.dli_fname, '/');
	int dir = slash ? (int)(slash - info.dli_fname + 1) : 0;
	snprintf(path, sizeof(path), "%.*sCompareLibStub.dll", dir, info.dli_fname);

	/* the caller's application domain (the program's, or a test runner's); else the root one */
	void *domain = domain_get();
	if (domain == NULL) {
		domain = get_root_domain();
		thread_attach(domain);
	}
	void *assembly = assembly_open(domain, path);
	void *klass = assembly ? class_from_name(get_image(assembly), "CompareLibStub", "Bridge") : NULL;
	void *method = klass ? method_from_name(klass, "Register", 1) : NULL;
	if (method == NULL) {
		fprintf(stderr, "CompareLib: CompareLibStub.Bridge.Register not found (%s)\n", path);
		return;
	}
	void *setter = (void *)&set_export;
	void *args[1] = { &setter };
	void *exc = NULL;
	runtime_invoke(method, NULL, args, &exc);
	if (exc != NULL)
		fprintf(stderr, "CompareLib: CompareLibStub.Bridge.Register failed\n");
}

static void *bridge(const char *name)
{
	pthread_once(&g_once, init_bridge);
	for (int i = 0; i < g_count; i++)
		if (strcmp(g_exports[i].name, name) == 0)
			return g_exports[i].fn;
	fprintf(stderr, "CompareLib: no managed code for %s\n", name);
	abort();
}

/* The exports: return type, name, parameters; each forwards its arguments as they are. */
typedef void *P;
typedef char *S;
#define FWD(ret, name, params, args) \
	ret name params { static void *fn; if (fn == NULL) fn = bridge(#name); return ((ret(*) params)fn) args; }
#define FWDV(name, params, args) \
	void name params { static void *fn; if (fn == NULL) fn = bridge(#name); ((void(*) params)fn) args; }

FWD(int, CompareLib_GetCompatibleCode, (void), ())
FWDV(CompareLib_ConfigLogEx, (S err, S log, int dbg, int level, int extra), (err, log, dbg, level, extra))
FWD(S, CompareLib_GetFilenameLog, (void), ())
FWD(S, CompareLib_GetFilenameErr, (void), ())
FWD(int, CompareLib_GetIMessageNet, (P unk, P *item, int qi), (unk, item, qi))
FWD(int, CompareLib_CopyAttachment, (P dst, int *num, P src, int srcnum, int save), (dst, num, src, srcnum, save))
FWD(int, CompareLib_SetPhotoAttachment, (P dst, int *num, P src, int srcnum, int save), (dst, num, src, srcnum, save))
FWDV(CompareLib_CloseItem, (P item), (item))
FWD(int, CompareLib_ItemMove, (P ses, S e, S f, S s, S df, S ds, S out), (ses, e, f, s, df, ds, out))
FWD(P, Search_Create2, (P ses, P props, P od, int alg, int groups, int *exc, int cexc), (ses, props, od, alg, groups, exc, cexc))
FWD(int, Search_Add, (P h, S e, S s, int *dup, int prio), (h, e, s, dup, prio))
FWD(int, Search_Build, (P h), (h))
FWD(int, Search_GetBuildChange, (P h, int i, int *t, S *oe, S *os, S *de, S *ds, int *di), (h, i, t, oe, os, de, ds, di))
FWD(int, Search_GetOriginalCount, (P h), (h))
FWDV(Search_GetOriginal, (P h, int i, S e, int *ce, S s, int *cs), (h, i, e, ce, s, cs))
FWD(int, Search_GetDuplicateCount, (P h, int i), (h, i))
FWDV(Search_GetDuplicate, (P h, int i, int j, S e, int *ce, S s, int *cs), (h, i, j, e, ce, s, cs))
FWDV(Search_Delete, (P h), (h))
FWD(P, CmpMatrix_CreateEx, (P ses, P props, int flags), (ses, props, flags))
FWD(int, CmpMatrix_Add, (P h, S e, S s), (h, e, s))
FWDV(CmpMatrix_BuildAttachMatrix, (P h), (h))
FWD(int, CmpMatrix_AttachCount, (P h), (h))
FWD(int, CmpMatrix_PhotoAttachCount, (P h), (h))
FWD(int, CmpMatrix_AttachInfo, (P h, int n, P info, int eq), (h, n, info, eq))
FWD(int, CmpMatrix_PhotoAttachInfo, (P h, int n, P info, int eq), (h, n, info, eq))
FWD(int, CmpMatrix_AttachValue, (P h, int item, int n), (h, item, n))
FWD(int, CmpMatrix_PhotoAttachValue, (P h, int item, int n), (h, item, n))
FWDV(CmpMatrix_Delete, (P h), (h))
FWD(P, SimilarSearch_Create, (P ses, S store, int flags), (ses, store, flags))
FWD(int, SimilarSearch_SetSearchByItem, (P h, P item, int *filled), (h, item, filled))
FWDV(SimilarSearch_LogSearchByPos, (P h), (h))
FWD(int, SimilarSearch_CheckItem, (P h, P item, int *t, int *filled, S *log, S *fields), (h, item, t, filled, log, fields))
FWD(int, SimilarSearch_AddToCache, (P h, P item), (h, item))
FWD(int, SimilarSearch_CheckItemFast, (P h, S e, int *t, int *filled, S *log, S *fields), (h, e, t, filled, log, fields))
FWD(int, SimilarSearch_RemoveFromCache, (P h, S e, int over), (h, e, over))
FWDV(SimilarSearch_Delete, (P h), (h))
FWD(int, Appointment_AllDayEventLike, (P item, int *b, int useprop), (item, b, useprop))
FWD(int, Normalize_BirthdayOrAnnvrsrySubject, (S subject, int detect), (subject, detect))

P RtlMoveMemory(P dst, const void *src, unsigned int len)
{
	memmove(dst, src, len);
	return dst;
}
