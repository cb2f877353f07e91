/*
 * Shared by the C stand-ins in stubs/ (see monobridge.h): finds the managed code of a library through the
 * Mono embedding API of the running process. On first use the library's managed assembly (beside the library)
 * is opened in the caller's application domain (the program's, or a test runner's; else the root one) and
 * its Register is called once with set_export, which it calls back for each export it serves.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "monobridge.h"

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
		fprintf(stderr, "%s: %s not found in the process\n", monobridge_config.lib, name);
	return p;
}

static void init_bridge(void)
{
	const struct monobridge *cfg = &monobridge_config;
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

	/* the managed assembly lies next to this library */
	if (dladdr((void *)&set_export, &info) == 0 || info.dli_fname == NULL)
		return;
	const char *slash = strrchr(info.dli_fname, '/');
	int dir = slash ? (int)(slash - info.dli_fname + 1) : 0;
	snprintf(path, sizeof(path), "%.*s%s", dir, info.dli_fname, cfg->assembly);

	void *domain = domain_get();
	if (domain == NULL) {
		domain = get_root_domain();
		thread_attach(domain);
	}
	void *assembly = assembly_open(domain, path);
	void *klass = assembly ? class_from_name(get_image(assembly), cfg->name_space, cfg->klass) : NULL;
	void *method = klass ? method_from_name(klass, "Register", 1) : NULL;
	if (method == NULL) {
		fprintf(stderr, "%s: %s.%s.Register not found (%s)\n", cfg->lib, cfg->name_space, cfg->klass, path);
		return;
	}
	void *setter = (void *)&set_export;
	void *args[1] = { &setter };
	void *exc = NULL;
	runtime_invoke(method, NULL, args, &exc);
	if (exc != NULL)
		fprintf(stderr, "%s: %s.%s.Register failed\n", cfg->lib, cfg->name_space, cfg->klass);
}

void *monobridge_get(const char *name)
{
	pthread_once(&g_once, init_bridge);
	for (int i = 0; i < g_count; i++)
		if (strcmp(g_exports[i].name, name) == 0)
			return g_exports[i].fn;
	fprintf(stderr, "%s: no managed code for %s\n", monobridge_config.lib, name);
	abort();
}
