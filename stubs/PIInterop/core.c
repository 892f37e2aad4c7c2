/*
 * Stand-in for the native data-archive client library "PIInterop" (see PIInterop.h): the container
 * entry points 060 builds its requests and reads its answers with — strings, variants, variant
 * tables and tables of tables, variant/number/string/timestamp arrays, queries, bookmarks, values,
 * events and status texts. Every handle is a pointer to one of the structs in PIInterop.h.
 */
#include "PIInterop.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <ctype.h>
#include <time.h>
#include <sys/time.h>

void *xmalloc(size_t n)
{
    void *p = calloc(1, n ? n : 1);
    if (!p) abort();
    return p;
}

char *xstrndup(const char *p, int n)
{
    char *r = xmalloc((size_t)(n < 0 ? 0 : n) + 1);
    if (p && n > 0) memcpy(r, p, (size_t)n);
    return r;
}

char *xstrdup(const char *p) { return xstrndup(p, p ? (int)strlen(p) : 0); }

#define EPOCH_TICKS 621355968000000000LL
#define TICKS_PER_SEC 10000000LL

i64 now_ticks(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return EPOCH_TICKS + (i64)tv.tv_sec * TICKS_PER_SEC + (i64)tv.tv_usec * 10;
}

/* ---------------------------------------------------------------- variants */

var *var_new(int type) { var *v = xmalloc(sizeof *v); v->type = type; return v; }

void var_clear(var *v)
{
    if (!v) return;
    switch (v->type) {
    case VT_STRING: case VT_BYTES: case VT_GUID: free(v->u.s.p); break;
    case VT_VT: case VT_VTT: vt_free(v->u.t); break;
    case VT_ARRAY: va_free(v->u.a); break;
    case VT_QUERY: if (v->u.q) { var_clear(&v->u.q->v); free(v->u.q); } break;
    }
    memset(v, 0, sizeof *v);
}

void var_free(var *v) { if (v) { var_clear(v); free(v); } }

static void var_copy_into(var *d, const var *s)
{
    *d = *s;
    switch (s->type) {
    case VT_STRING: case VT_BYTES: case VT_GUID: d->u.s.p = xstrndup(s->u.s.p, s->u.s.n); break;
    case VT_VT: case VT_VTT: d->u.t = vt_copy(s->u.t); break;
    case VT_ARRAY: d->u.a = va_copy(s->u.a); break;
    case VT_QUERY:
        d->u.q = xmalloc(sizeof(pquery));
        var_copy_into(&d->u.q->v, &s->u.q->v);
        d->u.q->op = s->u.q->op;
        break;
    }
}

var *var_copy(const var *v)
{
    if (!v) return NULL;
    var *r = var_new(VT_NULL);
    var_copy_into(r, v);
    return r;
}

var *v_int32(int x) { var *v = var_new(VT_INT32); v->u.i = x; return v; }
var *v_uint32(u32 x) { var *v = var_new(VT_UINT32); v->u.i = x; return v; }
var *v_int64(i64 x) { var *v = var_new(VT_INT64); v->u.i = x; return v; }
var *v_double(double x) { var *v = var_new(VT_DOUBLE); v->u.d = x; return v; }
var *v_bool(int x) { var *v = var_new(VT_BOOL); v->u.i = x != 0; return v; }
var *v_uint8(int x) { var *v = var_new(VT_UINT8); v->u.i = (unsigned char)x; return v; }
var *v_int8(int x) { var *v = var_new(VT_INT8); v->u.i = (signed char)x; return v; }
var *v_ts(i64 t) { var *v = var_new(VT_TIMESTAMP); v->u.i = t; return v; }
var *v_status(int c) { var *v = var_new(VT_STATUS); v->u.i = c; return v; }
var *v_strn(const char *s, int n) { var *v = var_new(VT_STRING); v->u.s.p = xstrndup(s, n); v->u.s.n = n; return v; }
var *v_str(const char *s) { return v_strn(s ? s : "", s ? (int)strlen(s) : 0); }
var *v_vt(vtab *t) { var *v = var_new(VT_VT); v->u.t = t; return v; }
var *v_array(varr *a) { var *v = var_new(VT_ARRAY); v->u.a = a; return v; }

int var_as_int(const var *v, i64 *out)
{
    if (!v) return 0;
    switch (v->type) {
    case VT_BOOL: case VT_INT8: case VT_UINT8: case VT_INT16: case VT_UINT16: case VT_INT32:
    case VT_UINT32: case VT_INT64: case VT_UINT64: case VT_TIMESTAMP: case VT_STATUS:
        *out = v->u.i; return 1;
    case VT_SINGLE: case VT_DOUBLE: *out = (i64)v->u.d; return 1;
    case VT_STRING: { char *e; long long x = strtoll(v->u.s.p, &e, 10); if (e == v->u.s.p) return 0; *out = x; return 1; }
    case VT_STATE: *out = v->u.ds.state; return 1;
    }
    return 0;
}

int var_as_double(const var *v, double *out)
{
    if (!v) return 0;
    if (v->type == VT_SINGLE || v->type == VT_DOUBLE) { *out = v->u.d; return 1; }
    if (v->type == VT_STRING) { char *e; double x = strtod(v->u.s.p, &e); if (e == v->u.s.p) return 0; *out = x; return 1; }
    i64 i;
    if (var_as_int(v, &i)) { *out = v->type == VT_UINT64 ? (double)v->u.u : (double)i; return 1; }
    return 0;
}

const char *var_as_cstr(const var *v)
{
    return v && v->type == VT_STRING ? v->u.s.p : NULL;
}

/* ---------------------------------------------------------------- tables */

vtab *vt_new(void) { return xmalloc(sizeof(vtab)); }

void vt_free(vtab *t)
{
    if (!t) return;
    for (int i = 0; i < t->n; i++) { free(t->keys[i]); var_free(t->vals[i]); }
    free(t->keys); free(t->vals); free(t);
}

static void vt_clear(vtab *t)
{
    for (int i = 0; i < t->n; i++) { free(t->keys[i]); var_free(t->vals[i]); }
    t->n = 0;
}

vtab *vt_copy(const vtab *t)
{
    vtab *r = vt_new();
    if (!t) return r;
    for (int i = 0; i < t->n; i++) vt_put(r, t->keys[i], var_copy(t->vals[i]));
    return r;
}

int vt_index(const vtab *t, const char *key)
{
    if (!t || !key) return -1;
    for (int i = 0; i < t->n; i++) if (strcasecmp(t->keys[i], key) == 0) return i;
    return -1;
}

var *vt_get(const vtab *t, const char *key)
{
    int i = vt_index(t, key);
    return i < 0 ? NULL : t->vals[i];
}

void vt_put(vtab *t, const char *key, var *v)
{
    int i = vt_index(t, key);
    if (i >= 0) { var_free(t->vals[i]); t->vals[i] = v; return; }
    if (t->n == t->cap) {
        t->cap = t->cap ? t->cap * 2 : 8;
        t->keys = realloc(t->keys, sizeof(char *) * (size_t)t->cap);
        t->vals = realloc(t->vals, sizeof(var *) * (size_t)t->cap);
    }
    t->keys[t->n] = xstrdup(key ? key : "");
    t->vals[t->n] = v;
    t->n++;
}

void vt_remove(vtab *t, const char *key)
{
    int i = vt_index(t, key);
    if (i < 0) return;
    free(t->keys[i]); var_free(t->vals[i]);
    memmove(t->keys + i, t->keys + i + 1, sizeof(char *) * (size_t)(t->n - i - 1));
    memmove(t->vals + i, t->vals + i + 1, sizeof(var *) * (size_t)(t->n - i - 1));
    t->n--;
}

varr *va_new(void) { return xmalloc(sizeof(varr)); }

void va_free(varr *a)
{
    if (!a) return;
    for (int i = 0; i < a->n; i++) var_free(a->items[i]);
    free(a->items); free(a);
}

varr *va_copy(const varr *a)
{
    varr *r = va_new();
    if (a) for (int i = 0; i < a->n; i++) va_add(r, var_copy(a->items[i]));
    return r;
}

void va_add(varr *a, var *v)
{
    if (a->n == a->cap) {
        a->cap = a->cap ? a->cap * 2 : 8;
        a->items = realloc(a->items, sizeof(var *) * (size_t)a->cap);
    }
    a->items[a->n++] = v;
}

/* ---------------------------------------------------------------- PIstring */

typedef struct { int isnull; str s; } pistr;

API void *PIstring_Empty(void) { pistr *p = xmalloc(sizeof *p); p->s.p = xstrdup(""); return p; }
API void *PIstring_Null(void) { pistr *p = xmalloc(sizeof *p); p->isnull = 1; p->s.p = xstrdup(""); return p; }
API void *marshal_as_PIstring(const char *b, int n)
{
    pistr *p = xmalloc(sizeof *p);
    p->s.p = xstrndup(b, n); p->s.n = n;
    return p;
}
API const char *marshal_as_string(void *v) { pistr *p = v; return p ? p->s.p : NULL; }
API void PIstring_Destruct(void *v) { pistr *p = v; if (p) { free(p->s.p); free(p); } }
API int PIstring_EncryptPassword(void *user, void *password, void **encrypted)
{
    /* the stand-in keeps passwords as given; the "encrypted" form is a copy */
    (void)user;
    pistr *pw = password;
    *encrypted = marshal_as_PIstring(pw ? pw->s.p : "", pw ? pw->s.n : 0);
    return 0;
}

char *pistr_cstr(void *v) { pistr *p = v; return p ? p->s.p : NULL; }

void pistr_set(void *v, const char *text)
{
    pistr *p = v;
    if (!p) return;
    free(p->s.p);
    p->s.p = xstrdup(text);
    p->s.n = (int)strlen(p->s.p);
    p->isnull = 0;
}

/* UTF-16 strings */
typedef struct { int n; uint16_t *w; } pistrw;
API void *PIstringW_Empty(void) { pistrw *p = xmalloc(sizeof *p); p->w = xmalloc(2); return p; }
API void *PIstringW_Create(const uint16_t *s)
{
    pistrw *p = xmalloc(sizeof *p);
    int n = 0;
    while (s && s[n]) n++;
    p->w = xmalloc((size_t)(n + 1) * 2);
    if (n) memcpy(p->w, s, (size_t)n * 2);
    p->n = n;
    return p;
}
API void PIstringW_Delete(void *v) { pistrw *p = v; if (p) { free(p->w); free(p); } }
API uint16_t *PIstringW_GetCharArray(void *v, int *size) { pistrw *p = v; *size = p ? p->n : 0; return p ? p->w : NULL; }

/* ---------------------------------------------------------------- PIvariant */

#define GETNUM(name, ctype) \
    API int PIvariant_Get##name(var *v, ctype *out) \
    { i64 i; double d; \
      if (v && (v->type == VT_SINGLE || v->type == VT_DOUBLE) && var_as_double(v, &d)) { *out = (ctype)d; return 0; } \
      if (var_as_int(v, &i)) { *out = (ctype)i; return 0; } \
      *out = 0; return ST_WRONGTYPE; }

API int PIvariant_GetBool(var *v, int *out) { i64 i; if (var_as_int(v, &i)) { *out = i != 0; return 0; } *out = 0; return ST_WRONGTYPE; }
GETNUM(Byte, unsigned char)
GETNUM(SByte, signed char)
GETNUM(Int16, int16_t)
GETNUM(Int32, int32_t)
GETNUM(Int64, int64_t)
GETNUM(UInt16, uint16_t)
GETNUM(UInt32, uint32_t)
API int PIvariant_GetUInt64(var *v, uint64_t *out)
{
    if (v && v->type == VT_UINT64) { *out = v->u.u; return 0; }
    i64 i; if (var_as_int(v, &i)) { *out = (uint64_t)i; return 0; }
    *out = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetStringPointer(var *v, const char **out)
{
    if (v && v->type == VT_STRING) { *out = v->u.s.p; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetTicks(var *v, i64 *out)
{
    if (v && v->type == VT_TIMESTAMP) { *out = v->u.i; return 0; }
    *out = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetStatusCode(var *v, int *out)
{
    if (v && v->type == VT_STATUS) { *out = (int)v->u.i; return 0; }
    *out = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetSingle(var *v, float *out) { double d; if (var_as_double(v, &d)) { *out = (float)d; return 0; } *out = 0; return ST_WRONGTYPE; }
API int PIvariant_GetDouble(var *v, double *out) { double d; if (var_as_double(v, &d)) { *out = d; return 0; } *out = 0; return ST_WRONGTYPE; }
API int PIvariant_GetDigital(var *v, u32 *set, u32 *state)
{
    if (v && v->type == VT_STATE) { *set = (u32)v->u.ds.set; *state = (u32)v->u.ds.state; return 0; }
    *set = *state = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetVariantArrayPointer(var *v, void **out)
{
    if (v && v->type == VT_ARRAY) { *out = v->u.a; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetVariantTablePointer(var *v, void **out)
{
    if (v && v->type == VT_VT) { *out = v->u.t; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetVariantTableTablePointer(var *v, void **out)
{
    if (v && v->type == VT_VTT) { *out = v->u.t; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetVersion(var *v, int *a, int *b, int *c, int *d)
{
    if (v && v->type == VT_VERSION) { *a = v->u.ver.v[0]; *b = v->u.ver.v[1]; *c = v->u.ver.v[2]; *d = v->u.ver.v[3]; return 0; }
    *a = *b = *c = *d = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetByteArray(var *v, void **out, u32 *len)
{
    if (v && (v->type == VT_BYTES || v->type == VT_STRING)) { *out = v->u.s.p; *len = (u32)v->u.s.n; return 0; }
    *out = NULL; *len = 0; return ST_WRONGTYPE;
}
API int PIvariant_GetGuid(var *v, void **out)
{
    if (v && v->type == VT_GUID) { *out = v->u.s.p; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetQuery(var *v, void **out)
{
    if (v && v->type == VT_QUERY) { *out = v->u.q; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvariant_GetType(var *v) { return v ? v->type : VT_NULL; }

static int hexval(int c) { return isdigit(c) ? c - '0' : (tolower(c) - 'a' + 10); }

/* a Guid from its 16 bytes or its text form, stored in the .NET byte layout */
static var *guid_var(const char *b, int n)
{
    var *v = var_new(VT_GUID);
    unsigned char g[16] = { 0 };
    if (n == 16) memcpy(g, b, 16);
    else {
        unsigned char raw[16]; int k = 0;
        for (int i = 0; i + 1 < n && k < 16; i++) {
            if (!isxdigit((unsigned char)b[i])) continue;
            raw[k++] = (unsigned char)(hexval(b[i]) * 16 + hexval(b[i + 1]));
            i++;
        }
        if (k == 16) {
            g[0] = raw[3]; g[1] = raw[2]; g[2] = raw[1]; g[3] = raw[0];
            g[4] = raw[5]; g[5] = raw[4]; g[6] = raw[7]; g[7] = raw[6];
            memcpy(g + 8, raw + 8, 8);
        }
    }
    v->u.s.p = xstrndup((char *)g, 16);
    v->u.s.n = 16;
    return v;
}

API void PIvariant_ConstructFromGuid(const char *b, int n, var **out) { *out = guid_var(b, n); }
API void PIvariant_ConstructFromDummyGuid(var **out) { *out = guid_var(NULL, 0); }
API void PIvariant_Destruct(var *v) { var_free(v); }
API var *PIvariant_ConstructFromUInt8(unsigned char x) { return v_uint8(x); }
API var *PIvariant_ConstructFromInt8(signed char x) { return v_int8(x); }
API var *PIvariant_ConstructFromInt16(int16_t x) { var *v = var_new(VT_INT16); v->u.i = x; return v; }
API var *PIvariant_ConstructFromInt32(int32_t x) { return v_int32(x); }
API var *PIvariant_ConstructFromInt64(int64_t x) { return v_int64(x); }
API var *PIvariant_ConstructFromUInt16(uint16_t x) { var *v = var_new(VT_UINT16); v->u.i = x; return v; }
API var *PIvariant_ConstructFromUInt32(uint32_t x) { return v_uint32(x); }
API var *PIvariant_ConstructFromUInt64(uint64_t x) { var *v = var_new(VT_UINT64); v->u.u = x; return v; }
API var *PIvariant_ConstructFromString(const char *b, int n) { return v_strn(b, n); }
API var *PIvariant_ConstructFromTimeTicks(i64 t) { return v_ts(t); }
API var *PIvariant_ConstructFromSingle(float x) { var *v = var_new(VT_SINGLE); v->u.d = x; return v; }
API var *PIvariant_ConstructFromDouble(double x) { return v_double(x); }
API var *PIvariant_ConstructFromBytes(const char *b, int n) { var *v = v_strn(b, n); v->type = VT_BYTES; return v; }
API var *PIvariant_ConstructFromVariantArray(varr *a) { return v_array(va_copy(a)); }
API var *PIvariant_ConstructFromVariantTable(vtab *t) { return v_vt(vt_copy(t)); }
API var *PIvariant_ConstructFromEventState(int set, int state)
{
    var *v = var_new(VT_STATE); v->u.ds.set = set; v->u.ds.state = state; return v;
}

/* ---------------------------------------------------------------- PIvarianttable */

API vtab *PIvarianttable_Construct(void) { return vt_new(); }
API vtab *PIvarianttable_Move(vtab *t)
{
    vtab *r = vt_new();
    if (t) { *r = *t; memset(t, 0, sizeof *t); }
    return r;
}
API void PIvarianttable_Destruct(vtab *t) { vt_free(t); }
API int PIvarianttable_Clear(vtab *t) { if (t) vt_clear(t); return 0; }
API int PIvarianttable_Count(vtab *t) { return t ? t->n : 0; }
API int PIvarianttable_ContainsKey(vtab *t, void *key) { return vt_index(t, pistr_cstr(key)) >= 0; }
API void PIvarianttable_RemoveEntry(vtab *t, const char *key, int n)
{
    char *k = xstrndup(key, n);
    vt_remove(t, k);
    free(k);
}
API void *PIvarianttable_GetGuidByIndex(vtab *t, int i, int *status)
{
    if (!t || i < 0 || i >= t->n || t->vals[i]->type != VT_GUID) { *status = ST_BADARG; return NULL; }
    *status = 0;
    return t->vals[i]->u.s.p;
}
API const char *PIvarianttable_GetKeyByIndex(vtab *t, int i, int *status)
{
    if (!t || i < 0 || i >= t->n) { *status = ST_BADARG; return NULL; }
    *status = 0;
    return t->keys[i];
}
API int PIvarianttable_GetStreamAttributeKeyByIndex(vtab *t, int i)
{
    if (!t || i < 0 || i >= t->n) return 0;
    return attr_index(t->keys[i]) + 1;
}
API var *PIvarianttable_GetValueAtIndex(vtab *t, int i, unsigned char *type)
{
    if (!t || i < 0 || i >= t->n) { *type = VT_NULL; return NULL; }
    *type = (unsigned char)t->vals[i]->type;
    return t->vals[i];
}
API int PIvarianttable_GetValueByName(vtab *t, void *key, var **value, unsigned char *type)
{
    var *v = vt_get(t, pistr_cstr(key));
    if (!v) { *value = NULL; *type = VT_NULL; return ST_NOTFOUND; }
    *value = v; *type = (unsigned char)v->type;
    return 0;
}

#define PUT(t, key, v) (vt_put((t), pistr_cstr(key), (v)), 0)
API int PIvarianttable_AddKey(vtab *t, void *key) { return PUT(t, key, var_new(VT_NULL)); }
API int PIvarianttable_AddVT(vtab *t, void *key, vtab *n) { var *v = v_vt(vt_copy(n)); return PUT(t, key, v); }
API int PIvarianttable_AddVTT(vtab *t, void *key, vtab *n) { var *v = v_vt(vt_copy(n)); v->type = VT_VTT; return PUT(t, key, v); }
API int PIvarianttable_AddVariantArray(vtab *t, void *key, varr *a) { return PUT(t, key, v_array(va_copy(a))); }
API int PIvarianttable_AddBool(vtab *t, void *key, int x) { return PUT(t, key, v_bool(x)); }
API int PIvarianttable_AddByte(vtab *t, void *key, unsigned char x) { return PUT(t, key, v_uint8(x)); }
API int PIvarianttable_AddSByte(vtab *t, void *key, signed char x) { return PUT(t, key, v_int8(x)); }
API int PIvarianttable_AddInt16(vtab *t, void *key, int16_t x) { return PUT(t, key, PIvariant_ConstructFromInt16(x)); }
API int PIvarianttable_AddUInt16(vtab *t, void *key, uint16_t x) { return PUT(t, key, PIvariant_ConstructFromUInt16(x)); }
API int PIvarianttable_AddInt32(vtab *t, void *key, int32_t x) { return PUT(t, key, v_int32(x)); }
API int PIvarianttable_AddUInt32(vtab *t, void *key, uint32_t x) { return PUT(t, key, v_uint32(x)); }
API int PIvarianttable_AddInt64(vtab *t, void *key, int64_t x) { return PUT(t, key, v_int64(x)); }
API int PIvarianttable_AddUInt64(vtab *t, void *key, uint64_t x) { return PUT(t, key, PIvariant_ConstructFromUInt64(x)); }
API int PIvarianttable_AddSingle(vtab *t, void *key, float x) { return PUT(t, key, PIvariant_ConstructFromSingle(x)); }
API int PIvarianttable_AddDouble(vtab *t, void *key, double x) { return PUT(t, key, v_double(x)); }
API int PIvarianttable_AddTimestamp(vtab *t, void *key, i64 x) { return PUT(t, key, v_ts(x)); }
API int PIvarianttable_AddString(vtab *t, void *key, const char *b, int n) { return PUT(t, key, v_strn(b, n)); }
API int PIvarianttable_AddByteArray(vtab *t, void *key, const char *b, int n) { return PUT(t, key, PIvariant_ConstructFromBytes(b, n)); }
API int PIvarianttable_AddEventState(vtab *t, void *key, int set, int state) { return PUT(t, key, PIvariant_ConstructFromEventState(set, state)); }
API int PIvarianttable_AddPIquery(vtab *t, void *key, pquery *q)
{
    var *v = var_new(VT_QUERY);
    v->u.q = xmalloc(sizeof(pquery));
    if (q) { var *c = var_copy(&q->v); v->u.q->v = *c; free(c); v->u.q->op = q->op; }
    return PUT(t, key, v);
}
API int PIvarianttable_AddBulkPIGTFilter(vtab *t, const char *key, int n, pquery *q)
{
    pistr *k = marshal_as_PIstring(key, n);
    int r = PIvarianttable_AddPIquery(t, k, q);
    PIstring_Destruct(k);
    return r;
}

/* ---------------------------------------------------------------- PIvarianttabletable */

API vtab *PIvarianttabletable_Construct(void) { return vt_new(); }
API vtab *PIvarianttabletable_Move(vtab *t) { return PIvarianttable_Move(t); }
API void PIvarianttabletable_Destruct(vtab *t) { vt_free(t); }
API int PIvarianttabletable_Clear(vtab *t) { if (t) vt_clear(t); return 0; }
API int PIvarianttabletable_Count(vtab *t) { return t ? t->n : 0; }
API const char *PIvarianttabletable_GetKeyByIndex(vtab *t, int i, int *status) { return PIvarianttable_GetKeyByIndex(t, i, status); }
API vtab *PIvarianttabletable_GetVTByIndex(vtab *t, int i, int *status)
{
    if (!t || i < 0 || i >= t->n || t->vals[i]->type != VT_VT) { *status = ST_BADARG; return NULL; }
    *status = 0;
    return t->vals[i]->u.t;
}
API int PIvarianttabletable_GetValueAsVT(vtab *t, const char *key, int n, vtab **out)
{
    char *k = xstrndup(key, n);
    var *v = vt_get(t, k);
    free(k);
    if (!v || v->type != VT_VT) { *out = NULL; return 0; }
    *out = v->u.t;
    return 1;
}
API int PIvarianttabletable_AddUInt32(vtab *t, const char *key, int n, u32 x)
{
    char *k = xstrndup(key, n);
    vt_put(t, k, v_uint32(x));
    free(k);
    return 0;
}
API int PIvarianttabletable_AddVT(vtab *t, const char *key, int n, vtab *x)
{
    char *k = xstrndup(key, n);
    vt_put(t, k, v_vt(vt_copy(x)));
    free(k);
    return 0;
}

/* ---------------------------------------------------------------- PIvariantarray */

API void PIvariantarray_GetValue(varr *a, u32 i, var **out, int *type)
{
    if (!a || i >= (u32)a->n) { *out = NULL; *type = VT_NULL; return; }
    *out = a->items[i]; *type = a->items[i]->type;
}
API u32 PIvariantarray_GetLength(varr *a) { return a ? (u32)a->n : 0; }
API void PIvariantarray_Destruct(varr *a) { va_free(a); }
API varr *PIvariantarray_Construct(void) { return va_new(); }
API i64 PIvariantarray_GetValueAsInt64(varr *a, u32 i) { i64 x = 0; if (a && i < (u32)a->n) var_as_int(a->items[i], &x); return x; }
API double PIvariantarray_GetValueAsDouble(varr *a, u32 i) { double x = 0; if (a && i < (u32)a->n) var_as_double(a->items[i], &x); return x; }
API varr *PIvariantarray_ConstructFromDateTimeArray(const i64 *t, int n)
{
    varr *a = va_new();
    for (int i = 0; i < n; i++) va_add(a, v_ts(t[i]));
    return a;
}
API int PIvariantarray_AddInt8(varr *a, signed char x) { va_add(a, v_int8(x)); return 0; }
API int PIvariantarray_AddInt16(varr *a, int16_t x) { va_add(a, PIvariant_ConstructFromInt16(x)); return 0; }
API int PIvariantarray_AddInt32(varr *a, int32_t x) { va_add(a, v_int32(x)); return 0; }
API int PIvariantarray_AddInt64(varr *a, int64_t x) { va_add(a, v_int64(x)); return 0; }
API int PIvariantarray_AddUInt8(varr *a, unsigned char x) { va_add(a, v_uint8(x)); return 0; }
API int PIvariantarray_AddUInt16(varr *a, uint16_t x) { va_add(a, PIvariant_ConstructFromUInt16(x)); return 0; }
API int PIvariantarray_AddUInt32(varr *a, uint32_t x) { va_add(a, v_uint32(x)); return 0; }
API int PIvariantarray_AddUInt64(varr *a, uint64_t x) { va_add(a, PIvariant_ConstructFromUInt64(x)); return 0; }
API int PIvariantarray_AddSingle(varr *a, float x) { va_add(a, PIvariant_ConstructFromSingle(x)); return 0; }
API int PIvariantarray_AddDouble(varr *a, double x) { va_add(a, v_double(x)); return 0; }
API int PIvariantarray_AddString(varr *a, const char *b, int n) { va_add(a, v_strn(b, n)); return 0; }
API int PIvariantarray_AddTimeTicks(varr *a, i64 x) { va_add(a, v_ts(x)); return 0; }
API int PIvariantarray_AddBytes(varr *a, const char *b, int n) { va_add(a, PIvariant_ConstructFromBytes(b, n)); return 0; }
API int PIvariantarray_AddVariant(varr *a, var *v) { va_add(a, v ? var_copy(v) : var_new(VT_NULL)); return 0; }

/* ---------------------------------------------------------------- number and string arrays */

typedef struct { int n, cap; uint16_t *v; } u16arr;

API u32arr *PIuint32array_Construct(void) { return xmalloc(sizeof(u32arr)); }
API void PIuint32array_Destruct(u32arr *a) { if (a) { free(a->v); free(a); } }
API u32 PIuint32array_GetValue(u32arr *a, int i) { return a && i >= 0 && i < a->n ? a->v[i] : 0; }
API u32 PIuint32array_GetCount(u32arr *a) { return a ? (u32)a->n : 0; }
API int PIuint32array_AddValue(u32arr *a, u32 x)
{
    if (a->n == a->cap) { a->cap = a->cap ? a->cap * 2 : 16; a->v = realloc(a->v, sizeof(u32) * (size_t)a->cap); }
    a->v[a->n++] = x;
    return 0;
}
API int PIunint32Array_SetValueAt(u32arr *a, int i, u32 x)
{
    if (!a || i < 0) return ST_BADARG;
    while (a->n <= i) PIuint32array_AddValue(a, 0);
    a->v[i] = x;
    return 0;
}

API u16arr *PIuint16array_Construct(void) { return xmalloc(sizeof(u16arr)); }
API void PIuint16array_Destruct(u16arr *a) { if (a) { free(a->v); free(a); } }
API uint16_t PIuint16array_GetValue(u16arr *a, int i) { return a && i >= 0 && i < a->n ? a->v[i] : 0; }
API u32 PIuint16array_GetCount(u16arr *a) { return a ? (u32)a->n : 0; }
API int PIuint16array_AddValue(u16arr *a, uint16_t x)
{
    if (a->n == a->cap) { a->cap = a->cap ? a->cap * 2 : 16; a->v = realloc(a->v, sizeof(uint16_t) * (size_t)a->cap); }
    a->v[a->n++] = x;
    return 0;
}
API int PIunint16Array_SetValueAt(u16arr *a, int i, uint16_t x)
{
    if (!a || i < 0) return ST_BADARG;
    while (a->n <= i) PIuint16array_AddValue(a, 0);
    a->v[i] = x;
    return 0;
}

API varr *PIstringarray_Construct(void) { return va_new(); }
API void PIstringarray_Destruct(varr *a) { va_free(a); }
API const char *PIstringarray_GetValue(varr *a, int i) { return a && i >= 0 && i < a->n ? a->items[i]->u.s.p : NULL; }
API u32 PIstringarray_GetCount(varr *a) { return a ? (u32)a->n : 0; }
API int PIstringarray_AddValue(varr *a, const char *b, int n) { va_add(a, v_strn(b, n)); return 0; }

/* ---------------------------------------------------------------- timestamps */

/* the legacy archive range: 1970-01-01 to 2038-01-19 03:14:07 UTC */
#define MIN_TICKS EPOCH_TICKS
#define MAX_TICKS (EPOCH_TICKS + 2147483647LL * TICKS_PER_SEC)

typedef struct { int n, cap; i64 *t; } tsarr;

API i64 PItimestamp_GetMinTimestampInTicks(void) { return MIN_TICKS; }
API i64 PItimestamp_GetMaxTimestampInTicks(void) { return MAX_TICKS; }
/* a PI time as a double counts seconds since 1970 */
API i64 PItimestamp_GetTicksFromDouble(double t) { return EPOCH_TICKS + (i64)(t * TICKS_PER_SEC + (t < 0 ? -0.5 : 0.5)); }
/* the legacy precision keeps 1/65536 of a second */
API i64 PItimestamp_ConvertToLegacyPrecision(i64 ticks)
{
    i64 secs = (ticks - EPOCH_TICKS) / TICKS_PER_SEC, frac = (ticks - EPOCH_TICKS) % TICKS_PER_SEC;
    i64 sub = frac * 65536 / TICKS_PER_SEC;
    return EPOCH_TICKS + secs * TICKS_PER_SEC + sub * TICKS_PER_SEC / 65536;
}
API i64 *PItimestamp_Construct(void) { i64 *p = xmalloc(sizeof *p); *p = MIN_TICKS; return p; }
API i64 *PItimestamp_ConstructFromTicks(i64 t) { i64 *p = xmalloc(sizeof *p); *p = t; return p; }
API void PItimestamp_Destruct(i64 *p) { free(p); }
API i64 PItimestamp_GetTicks(i64 *p) { return p ? *p : 0; }
API i64 PItimestamp_ConvertTicksToChronoCount(i64 t) { return (t - EPOCH_TICKS) * 100; }  /* nanoseconds since 1970 */
API i64 PItimestamp_ConvertChronoCountToTicks(i64 c) { return EPOCH_TICKS + c / 100; }

static __thread char timestr[64];
API const char *PItimestamp_GetPITimeStringFromTicks(i64 ticks)
{
    static const char *mon[] = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
    time_t s = (time_t)((ticks - EPOCH_TICKS) / TICKS_PER_SEC);
    struct tm tm;
    gmtime_r(&s, &tm);
    snprintf(timestr, sizeof timestr, "%02d-%s-%02d %02d:%02d:%02d", tm.tm_mday, mon[tm.tm_mon], tm.tm_year % 100,
             tm.tm_hour, tm.tm_min, tm.tm_sec);
    return timestr;
}
API const char *PItimestamp_GetPITimeString(i64 *p) { return PItimestamp_GetPITimeStringFromTicks(p ? *p : MIN_TICKS); }

API tsarr *PItimestamp_ConstructArray(void) { return xmalloc(sizeof(tsarr)); }
API int PItimestamp_AddOneToArray(tsarr *a, i64 t)
{
    if (a->n == a->cap) { a->cap = a->cap ? a->cap * 2 : 16; a->t = realloc(a->t, sizeof(i64) * (size_t)a->cap); }
    a->t[a->n++] = t;
    return 0;
}
API int PItimestamp_AddManyToArray(tsarr *a, const i64 *t, int n) { for (int i = 0; i < n; i++) PItimestamp_AddOneToArray(a, t[i]); return 0; }
API tsarr *PItimestamp_ConstructArrayFromTicks(const i64 *t, int n) { tsarr *a = PItimestamp_ConstructArray(); PItimestamp_AddManyToArray(a, t, n); return a; }
API void *PItimestamp_DestructArray(tsarr *a) { if (a) { free(a->t); free(a); } return NULL; }
API u32 PItimestamp_GetArraySize(tsarr *a) { return a ? (u32)a->n : 0; }
API i64 PItimestamp_GetTicksFromArray(tsarr *a, int i) { return a && i >= 0 && i < a->n ? a->t[i] : 0; }
API tsarr *PItimestampArray_ConstructFromTicksArray(const i64 *t, int n) { return PItimestamp_ConstructArrayFromTicks(t, n); }
API void PItimestampArray_Destruct(tsarr *a) { PItimestamp_DestructArray(a); }

/* ---------------------------------------------------------------- queries, bookmarks, blobs */

static pquery *query_new(var *v, int op) { pquery *q = xmalloc(sizeof *q); q->v = *v; free(v); q->op = op; return q; }
API pquery *PIquery_CreateQuery_SByteValue(signed char x, int op) { return query_new(v_int8(x), op); }
API pquery *PIquery_CreateQuery_ByteValue(unsigned char x, int op) { return query_new(v_uint8(x), op); }
API pquery *PIquery_CreateQuery_Int16Value(int16_t x, int op) { return query_new(PIvariant_ConstructFromInt16(x), op); }
API pquery *PIquery_CreateQuery_UInt16Value(uint16_t x, int op) { return query_new(PIvariant_ConstructFromUInt16(x), op); }
API pquery *PIquery_CreateQuery_Int32Value(int32_t x, int op) { return query_new(v_int32(x), op); }
API pquery *PIquery_CreateQuery_UInt32Value(uint32_t x, int op) { return query_new(v_uint32(x), op); }
API pquery *PIquery_CreateQuery_Int64Value(int64_t x, int op) { return query_new(v_int64(x), op); }
API pquery *PIquery_CreateQuery_UInt64Value(uint64_t x, int op) { return query_new(PIvariant_ConstructFromUInt64(x), op); }
API pquery *PIquery_CreateQuery_SingleValue(float x, int op) { return query_new(PIvariant_ConstructFromSingle(x), op); }
API pquery *PIquery_CreateQuery_DoubleValue(double x, int op) { return query_new(v_double(x), op); }
API pquery *PIquery_CreateQuery_StringValue(const char *b, int n, int op) { return query_new(v_strn(b, n), op); }
API pquery *PIquery_CreateQuery_BooleanValue(int x, int op) { return query_new(v_bool(x), op); }
API pquery *PIquery_CreateQuery_TimeTicksValue(i64 x, int op) { return query_new(v_ts(x), op); }
API int PIquery_TryGet(pquery *q, var **value, unsigned char *type, unsigned char *op)
{
    if (!q) { *value = NULL; *type = 0; *op = 0; return ST_BADARG; }
    *value = &q->v; *type = (unsigned char)q->v.type; *op = (unsigned char)q->op;
    return 0;
}
API void PIquery_Destruct(pquery *q) { if (q) { var_clear(&q->v); free(q); } }

typedef struct { int pos; int more; } bookmark;
API bookmark *PIbookmark_Construct(void) { return xmalloc(sizeof(bookmark)); }
API void PIbookmark_Reset(bookmark *b) { if (b) b->pos = b->more = 0; }
API int PIbookmark_Continue(bookmark *b) { return b && b->more; }
API void PIbookmark_Delete(bookmark *b) { free(b); }

API var *PIblob_Construct(void) { return var_new(VT_BYTES); }
API void PIblob_Delete(var *v) { var_free(v); }
API varr *PIblob_ConstructArray(void) { return va_new(); }
API u32 PIblob_GetArraySize(varr *a) { return a ? (u32)a->n : 0; }
API void PIblob_DestructArray(varr *a) { va_free(a); }

/* ---------------------------------------------------------------- values */

pvalue *pvalue_new(void) { return xmalloc(sizeof(pvalue)); }

void pvalue_clear(pvalue *v)
{
    if (!v) return;
    free(v->s.p);
    var_free(v->annotation);
    memset(v, 0, sizeof *v);
}

void pvalue_copy(pvalue *d, const pvalue *s)
{
    *d = *s;
    d->s.p = s->s.p ? xstrndup(s->s.p, s->s.n) : NULL;
    d->annotation = var_copy(s->annotation);
}

static pvalue *val_num(int type, i64 i, double d)
{
    pvalue *v = pvalue_new();
    v->type = type; v->i = i; v->d = d;
    return v;
}

static pvalue *val_str(int type, const char *b, int n)
{
    pvalue *v = pvalue_new();
    v->type = type; v->s.p = xstrndup(b, n); v->s.n = n;
    return v;
}

static pvalue *val_state(int set, int state)
{
    pvalue *v = pvalue_new();
    v->type = PT_DIGITAL; v->isstate = 1; v->set = set; v->state = state;
    return v;
}

static int val_flags(pvalue *v, int q, int s, u32 h, pvalue **out) { v->questionable = q; v->substituted = s; v->annhandle = h; *out = v; return 0; }

API pvalue *PIvalue_Construct(void) { return pvalue_new(); }
API void PIvalue_Destruct(pvalue *v) { pvalue_clear(v); free(v); }
API unsigned char PIvalue_GetValueType(pvalue *v) { return v ? (unsigned char)v->type : 0; }
API double PIvalue_GetValueAsFloat64(pvalue *v)
{
    if (!v || v->isstate) return 0;
    switch (v->type) {
    case PT_FLOAT16: case PT_FLOAT32: case PT_FLOAT64: return v->d;
    case PT_INT16: case PT_INT32: return (double)v->i;
    case PT_STRING: return v->s.p ? strtod(v->s.p, NULL) : 0;
    }
    return 0;
}
API int PIvalue_GetValueAsTimeTicks(pvalue *v, i64 *out)
{
    if (v && v->type == PT_TIMESTAMP && !v->isstate) { *out = v->i; return 0; }
    *out = 0; return ST_WRONGTYPE;
}
API int PIvalue_GetValueAsString(pvalue *v, const char **out)
{
    if (v && v->type == PT_STRING && !v->isstate) { *out = v->s.p ? v->s.p : ""; return 0; }
    *out = NULL; return ST_WRONGTYPE;
}
API int PIvalue_GetValueAsByteArray(pvalue *v, void **out, u32 *len)
{
    if (v && (v->type == PT_BLOB || v->type == PT_STRING) && !v->isstate) { *out = v->s.p; *len = (u32)v->s.n; return 0; }
    *out = NULL; *len = 0; return ST_WRONGTYPE;
}
API int PIvalue_GetValueAsDigital(pvalue *v, u32 *set, u32 *state)
{
    if (v && v->isstate) { *set = (u32)v->set; *state = (u32)v->state; return 0; }
    *set = *state = 0; return ST_WRONGTYPE;
}
API int PIvalue_GetAnnotation(pvalue *v, var **ann, unsigned char *type, u32 *handle)
{
    *ann = v ? v->annotation : NULL;
    *type = *ann ? (unsigned char)(*ann)->type : 0;
    *handle = v ? v->annhandle : 0;
    return 0;
}
API int PIvalue_ConstructFromInt16Event(int16_t x, int q, int s, u32 h, pvalue **out) { return val_flags(val_num(PT_INT16, x, x), q, s, h, out); }
API int PIvalue_ConstructFromInt32Event(int32_t x, int q, int s, u32 h, pvalue **out) { return val_flags(val_num(PT_INT32, x, x), q, s, h, out); }
API int PIvalue_ConstructFromFloat32Event(float x, int q, int s, u32 h, pvalue **out) { return val_flags(val_num(PT_FLOAT32, 0, x), q, s, h, out); }
API int PIvalue_ConstructFromFloat64Event(double x, int q, int s, u32 h, pvalue **out) { return val_flags(val_num(PT_FLOAT64, 0, x), q, s, h, out); }
API int PIvalue_ConstructFromTimeStampEvent(i64 x, int q, int s, u32 h, pvalue **out) { return val_flags(val_num(PT_TIMESTAMP, x, 0), q, s, h, out); }
API int PIvalue_ConstructFromStringEvent(const char *b, int n, int q, int s, u32 h, pvalue **out) { return val_flags(val_str(PT_STRING, b, n), q, s, h, out); }
API int PIvalue_ConstructFromBlobEvent(const char *b, int n, int q, int s, u32 h, pvalue **out) { return val_flags(val_str(PT_BLOB, b, n), q, s, h, out); }
API int PIvalue_ConstructFromEventState(int set, int state, int q, int s, u32 h, pvalue **out) { return val_flags(val_state(set, state), q, s, h, out); }
API pvalue *PIvalue_ConstructFromInt16(int16_t x) { return val_num(PT_INT16, x, x); }
API pvalue *PIvalue_ConstructFromInt32(int32_t x) { return val_num(PT_INT32, x, x); }
API pvalue *PIvalue_ConstructFromFloat32(float x) { return val_num(PT_FLOAT32, 0, x); }
API pvalue *PIvalue_ConstructFromFloat64(double x) { return val_num(PT_FLOAT64, 0, x); }
API pvalue *PIvalue_ConstructFromTimeTicks(i64 x) { return val_num(PT_TIMESTAMP, x, 0); }
API pvalue *PIvalue_ConstructFromString(const char *b, int n) { return val_str(PT_STRING, b, n); }
API pvalue *PIvalue_ConstructFromBlob(const char *b, int n) { return val_str(PT_BLOB, b, n); }
API pvalue *PIvalue_ConstructFromEventStateNoAttribute(int set, int state) { return val_state(set, state); }
API void PIvalue_SetQuestionable(pvalue *v, int q) { if (v) v->questionable = q != 0; }
API void PIvalue_SetSubstituted(pvalue *v, int s) { if (v) v->substituted = s != 0; }
API int PIvalue_SetAnnotationHandle(pvalue *v, u32 h) { if (!v) return ST_BADARG; v->annhandle = h; return 0; }
API int PIvalue_SetAnnotation(pvalue *v, var *a) { if (!v) return ST_BADARG; var_free(v->annotation); v->annotation = var_copy(a); return 0; }
API int PIvalue_EditAnnotation(pvalue *v, var *a) { return PIvalue_SetAnnotation(v, a); }

/* value arrays hold values by pointer */
typedef struct { int n, cap; pvalue **v; } valarr;
static int valarr_add(valarr *a, pvalue *v)
{
    if (a->n == a->cap) { a->cap = a->cap ? a->cap * 2 : 16; a->v = realloc(a->v, sizeof(pvalue *) * (size_t)a->cap); }
    a->v[a->n++] = v;
    return 0;
}
/* a DateTime marshalled by value arrives as an OLE automation date */
static i64 oadate_ticks(double d)
{
    return 599264352000000000LL + (i64)(d * 864000000000.0);  /* days since 1899-12-30 */
}
API valarr *PIvalue_ConstructArray(void) { return xmalloc(sizeof(valarr)); }
API void PIvalue_DestructArray(valarr *a)
{
    if (!a) return;
    for (int i = 0; i < a->n; i++) PIvalue_Destruct(a->v[i]);
    free(a->v); free(a);
}
API int PIvalue_AddInt16ToArray(valarr *a, int16_t x) { return valarr_add(a, PIvalue_ConstructFromInt16(x)); }
API int PIvalue_AddInt32ToArray(valarr *a, int32_t x) { return valarr_add(a, PIvalue_ConstructFromInt32(x)); }
API int PIvalue_AddFloat32ToArray(valarr *a, float x) { return valarr_add(a, PIvalue_ConstructFromFloat32(x)); }
API int PIvalue_AddFloat64ToArray(valarr *a, double x) { return valarr_add(a, PIvalue_ConstructFromFloat64(x)); }
API int PIvalue_AddTimestampToArray(valarr *a, double oadate) { return valarr_add(a, PIvalue_ConstructFromTimeTicks(oadate_ticks(oadate))); }
API int PIvalue_AddStringToArray(valarr *a, const char *b, int n) { return valarr_add(a, PIvalue_ConstructFromString(b, n)); }
API int PIvalue_AddBlobToArray(valarr *a, const char *b, int n) { return valarr_add(a, PIvalue_ConstructFromBlob(b, n)); }
API int PIvalue_AddDigitalStateToArray(valarr *a, int set, int state) { return valarr_add(a, val_state(set, state)); }
API void PIvalue_GetValueFromArray(valarr *a, int i, pvalue **out, unsigned char *type)
{
    if (!a || i < 0 || i >= a->n) { *out = NULL; *type = 0; return; }
    *out = a->v[i]; *type = (unsigned char)a->v[i]->type;
}
API u32 PIvalue_GetArraySize(valarr *a) { return a ? (u32)a->n : 0; }
API pvalue *PIvalue_GetFromArray(valarr *a, u32 i, unsigned char *type)
{
    pvalue *v; PIvalue_GetValueFromArray(a, (int)i, &v, type); return v;
}

/* ---------------------------------------------------------------- events */

pevent *pevent_new(void) { return xmalloc(sizeof(pevent)); }
void pevent_free(pevent *e) { if (e) { pvalue_clear(&e->v); free(e); } }

void ev_add(evlist *l, const pevent *e)
{
    if (l->n == l->cap) { l->cap = l->cap ? l->cap * 2 : 64; l->e = realloc(l->e, sizeof(pevent) * (size_t)l->cap); }
    l->e[l->n] = *e;
    pvalue_copy(&l->e[l->n].v, &e->v);
    l->n++;
}

void ev_free(evlist *l)
{
    for (int i = 0; i < l->n; i++) pvalue_clear(&l->e[i].v);
    free(l->e);
    memset(l, 0, sizeof *l);
}

/* the common outputs of the PIevent_Get*Event accessors */
static void ev_common(pevent *e, i64 *ts, u32 *set, u32 *state, int *ann, int *q, int *s, var **a, unsigned char *at, u32 *h)
{
    pvalue *v = &e->v;
    *ts = e->t;
    *set = v->isstate ? (u32)v->set : 0;
    *state = v->isstate ? (u32)v->state : 0;
    *ann = v->annotation != NULL || v->annhandle != 0;
    *q = v->questionable; *s = v->substituted;
    /* the annotation handed out is the caller's (060 wraps it in a PIVariant that frees it) */
    *a = var_copy(v->annotation); *at = v->annotation ? (unsigned char)v->annotation->type : 0;
    *h = v->annhandle;
}

#define EV_ARGS i64 *ts, u32 *set, u32 *state, int *ann, int *q, int *s, var **a, unsigned char *at, u32 *h
#define EV_PASS ts, set, state, ann, q, s, a, at, h

API int PIevent_GetInt16Event(pevent *e, int16_t *x, EV_ARGS) { ev_common(e, EV_PASS); *x = (int16_t)e->v.i; return !e->v.isstate; }
API int PIevent_GetInt32Event(pevent *e, int32_t *x, EV_ARGS) { ev_common(e, EV_PASS); *x = (int32_t)e->v.i; return !e->v.isstate; }
API int PIevent_GetFloat32Event(pevent *e, float *x, EV_ARGS) { ev_common(e, EV_PASS); *x = (float)e->v.d; return !e->v.isstate; }
API int PIevent_GetFloat64Event(pevent *e, double *x, EV_ARGS) { ev_common(e, EV_PASS); *x = e->v.d; return !e->v.isstate; }
API int PIevent_GetStringEvent(pevent *e, const char **x, EV_ARGS) { ev_common(e, EV_PASS); *x = e->v.s.p ? e->v.s.p : ""; return !e->v.isstate; }
API int PIevent_GetBlobEvent(pevent *e, void **x, u32 *len, EV_ARGS) { ev_common(e, EV_PASS); *x = e->v.s.p; *len = (u32)e->v.s.n; return !e->v.isstate; }
API int PIevent_GetTimestampEvent(pevent *e, i64 *x, EV_ARGS) { ev_common(e, EV_PASS); *x = e->v.i; return !e->v.isstate; }
API int PIevent_GetDigitalEvent(pevent *e, EV_ARGS) { ev_common(e, EV_PASS); return 1; }
API i64 PIevent_GetTimestamp(pevent *e) { return e ? e->t : 0; }
API void PIevent_Destruct(pevent *e) { pevent_free(e); }
API pevent *PIevent_ConstructFromTimestampAndValue(i64 t, pvalue *v)
{
    pevent *e = pevent_new();
    e->t = t;
    if (v) pvalue_copy(&e->v, v);
    return e;
}
API void PIevent_DestructArray(evlist *l) { if (l) { ev_free(l); free(l); } }
API void PIevent_GetEventFromArray(evlist *l, int i, pevent **e, unsigned char *type)
{
    if (!l || i < 0 || i >= l->n) { *e = NULL; *type = 0; return; }
    *e = &l->e[i];
    *type = (unsigned char)l->e[i].v.type;
}
/* the archive mode asking for the value current at the given time (see ops.c) */
API int PIevent_GetCurrentValueMode(void) { return 1000; }
API int PIevent_GetRangeDeleteMode(void) { return 7; }
API void PIevent_GetRangeDelete(pevent *e, i64 *start, i64 *end) { *start = e ? e->t : 0; *end = e ? e->v.i : 0; }

/* annotations travel inline with their events; the query answers them from the values given */
API varr *PIevent_ConstructAnnotationQuery(void) { return va_new(); }
API void PIevent_DestructAnnotationQuery(varr *q) { va_free(q); }
API void PIevent_AddEventToAnnotationQuery(varr *q, i64 t, pvalue *v)
{
    (void)t;
    va_add(q, v && v->annotation ? var_copy(v->annotation) : var_new(VT_NULL));
}
API var *PIevent_GetAnnotationAt(varr *q, int i, unsigned char *type)
{
    if (!q || i < 0 || i >= q->n) { *type = 0; return NULL; }
    *type = (unsigned char)q->items[i]->type;
    return var_copy(q->items[i]);
}

/* ---------------------------------------------------------------- status */

static const struct { int code; int type; const char *text; } statuses[] = {
    { ST_OK, 1, "Success" },
    { ST_ERROR, 3, "General error" },
    { ST_NOTSUPPORTED, 6, "Operation not supported by this server" },
    { ST_NOMATCH, 7, "No points match the query" },
    { ST_NOCONNECTION, 4, "No connection to the server" },
    { ST_BADLOGIN, 8, "Invalid user name or password" },
    { ST_BADSTREAMID, 10, "Point not found: invalid point id" },
    { ST_BADSTREAMNAME, 10, "Point not found: no point has this name" },
    { ST_NOTFOUND, 7, "Record not found" },
    { ST_TAGEXISTS, 9, "A point with this name already exists" },
    { ST_POINTFAILED, 2, "The operation failed for one or more points" },
    { ST_NODATA, 7, "No data for the requested time" },
    { ST_EVENTNOTFOUND, 11, "Event not found" },
    { ST_BADARG, 9, "Invalid argument" },
    { ST_BADTIMERANGE, 9, "Invalid time range" },
    { ST_WRONGTYPE, 9, "Wrong value type" },
    { ST_SETEXISTS, 9, "A digital state set with this name already exists" },
    { ST_SETNOTFOUND, 7, "Digital state set not found" },
    { ST_CALCFAILED, 15, "Calculation failed: no good data in the interval" },
    { ST_NOUPDATES, 1, "No updates" },
    { -30000, 2, "Warning" },
    { -109, 9, "An event exists at this time" },
    { -12001, 9, "A name is required" },
};

const char *status_text(int code)
{
    for (size_t i = 0; i < sizeof statuses / sizeof *statuses; i++)
        if (statuses[i].code == code) return statuses[i].text;
    return code >= 0 ? "Success" : "Error";
}

API int PIstatus_GetPIStatusType(int *code, int objectType)
{
    (void)objectType;
    for (size_t i = 0; i < sizeof statuses / sizeof *statuses; i++)
        if (statuses[i].code == *code) return statuses[i].type;
    return *code >= 0 ? 1 : 3;
}
API int PIstatus_GetBufferExceptionType(int code) { return code == 0 ? 0 : 1; }
API int PIstatus_GetUpdateConsumerState(int code) { return code == 0 ? 0 : 1; }
API const char *PIstatus_GetDescription(int code)
{
    static __thread char buf[160];
    snprintf(buf, sizeof buf, "[%d] %s", code, status_text(code));
    return buf;
}
/* warnings and information are not bad */
API int PIstatus_IsBad(int code)
{
    int c = code;
    return code < 0 && PIstatus_GetPIStatusType(&c, 0) > 2;
}

API int PIInterop_VersionCheck(int major, int minor, int build)
{
    /* one stand-in serves every assembly version */
    (void)major; (void)minor; (void)build;
    return 1;
}
