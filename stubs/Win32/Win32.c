/*
 * Stands in for the Windows API calls of the program's own code: user32.dll (SendMessage, SendMessageTimeout),
 * uxtheme.dll (SetWindowTheme) and kernel32.dll's LocalAlloc and LocalFree. Built by Win32.csproj
 * into libWin32.so, which DuplicateRemover.exe.config maps these to. The memory and theme calls are done here;
 * the window calls forward their arguments, as they are, to the managed code of Win32Stub.dll (the same stubs
 * project), which finds the window among the program's Windows Forms windows and delivers the message to it
 * (stubs/MonoBridge: Win32Stub.Exports.Register is called once and hands back one function pointer per export).
 * Last errors are Windows error codes, left in errno, where Mono's SetLastError reads them.
 */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include "monobridge.h"

const struct monobridge monobridge_config = { "Win32", "Win32Stub.dll", "Win32Stub", "Exports" };

#define LMEM_ZEROINIT 0x0040
#define ERROR_NOT_ENOUGH_MEMORY 8
#define S_OK 0

typedef void *HWND;
typedef intptr_t LRESULT;

/* uxtheme.dll: Mono's Windows Forms draws every control itself; there is no theme to set. */
int SetWindowTheme(HWND hwnd, const uint16_t *pszSubAppName, const uint16_t *pszSubIdList)
{
	return S_OK;
}

/* kernel32.dll: fixed local memory (LMEM_ZEROINIT: zero-filled); NULL when none is left. */
void *LocalAlloc(unsigned int uFlags, unsigned int uBytes)
{
	void *p = (uFlags & LMEM_ZEROINIT) ? calloc(1, uBytes ? uBytes : 1) : malloc(uBytes ? uBytes : 1);
	if (p == NULL)
		errno = ERROR_NOT_ENOUGH_MEMORY;
	return p;
}

/* NULL: freed. */
void *LocalFree(void *hMem)
{
	free(hMem);
	return NULL;
}

/* user32.dll: the window procedure's result; 0 when hwnd is no window of this process. */
FWD(LRESULT, SendMessage, (HWND hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam), (hwnd, msg, wParam, lParam))

/* Nonzero when the window procedure has run, its result in *lpdwResult; else 0, the error in errno
 * (ERROR_TIMEOUT, ERROR_INVALID_WINDOW_HANDLE). */
LRESULT SendMessageTimeout(HWND hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam, unsigned int fuFlags,
	unsigned int uTimeout, intptr_t *lpdwResult)
{
	static int (*fn)(HWND, unsigned int, intptr_t, intptr_t, unsigned int, unsigned int, intptr_t *);
	if (fn == NULL)
		fn = (int (*)(HWND, unsigned int, intptr_t, intptr_t, unsigned int, unsigned int, intptr_t *))monobridge_get("SendMessageTimeout");
	int err = fn(hwnd, msg, wParam, lParam, fuFlags, uTimeout, lpdwResult);
	if (err != 0) {
		errno = err;
		return 0;
	}
	return 1;
}
