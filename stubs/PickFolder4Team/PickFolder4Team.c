/*
 * Stands in for the native PickFolder4Team64.dll (the folder-picker dialog that
 * src/PickFolder4Team/PickFolder4Team.cs calls by P/Invoke). Built by PickFolder4Team.csproj into
 * libPickFolder4Team64.so, which DuplicateRemover.exe.config maps PickFolder4Team64.dll to.
 * Each export only forwards its arguments, as they are, to the managed code of
 * PickFolder4TeamStub.dll (the same stubs project), which shows the dialog. On first use the managed
 * side is reached through the Mono embedding API of the running process (stubs/MonoBridge):
 * PickFolder4TeamStub.Exports.Register is called once and hands back one function pointer per export.
 */
#include <stdint.h>
#include "monobridge.h"

const struct monobridge monobridge_config = { "PickFolder4Team", "PickFolder4TeamStub.dll", "PickFolder4TeamStub", "Exports" };

/* The exports: return type, name, parameters; each forwards its arguments as they are.
 * P: a pointer or handle; W: a UTF-16 string (wchar_t on Windows). */
typedef void *P;
typedef uint16_t *W;

FWD(int, PickFolderLib_Init, (P *lib, W product, W lang, W mask, int log), (lib, product, lang, mask, log))
FWD(int, PickFolderLib_Init2, (P *lib, W product, W lang, W mask, int log, W logext), (lib, product, lang, mask, log, logext))
FWD(int, PickFolderLib_Done, (P lib), (lib))
FWD(int, PickFolder_Create, (P lib, P *dlg, P session, int flags, W entry, W store), (lib, dlg, session, flags, entry, store))
FWD(int, PickFolder_SetSelFolder, (P dlg, W entry, W store), (dlg, entry, store))
FWD(intptr_t, PickFolder_DoModal3, (P dlg, P parent, P ondlginit), (dlg, parent, ondlginit))
FWD(int, PickFolder_GetSelCount, (P dlg, int *count), (dlg, count))
FWD(int, PickFolder_GetSelFolder2, (P dlg, int i, W entry, int cchentry, W store, int cchstore, W path, int cchpath),
	(dlg, i, entry, cchentry, store, cchstore, path, cchpath))
FWD(int, PickFolder_Done, (P dlg), (dlg))
FWD(int, ReleaseRDOSession, (P session), (session))
