/*
 * Stands in for the native CompareLib.dll (the comparison engine that src/CCompareLib.cs calls by
 * P/Invoke). Built by CompareLib.csproj into libCompareLib.so, which DuplicateRemover.exe.config maps
 * CompareLib.dll to. Each export only forwards its arguments, as they are, to the managed code of
 * CompareLibStub.dll (the same stubs project), which does the work. On first use the managed side is
 * reached through the Mono embedding API of the running process (stubs/MonoBridge):
 * CompareLibStub.Exports.Register is called once and hands back one function pointer per export name.
 * RtlMoveMemory stands in for the kernel32 call that CCompareLib uses to copy its property records.
 */
#include <string.h>
#include "monobridge.h"

const struct monobridge monobridge_config = { "CompareLib", "CompareLibStub.dll", "CompareLibStub", "Exports" };

/* The exports: return type, name, parameters; each forwards its arguments as they are. */
typedef void *P;
typedef char *S;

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
