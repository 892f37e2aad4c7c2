/*
 * Stand-in for the data-archive server's operations behind "PIInterop" (see PIInterop.h): the
 * OperationPackage_* entry points record a request, and SessionManager_RPCSetupAndExecute runs it
 * here against the store (store.c): the point table (find with paging, create, edit, delete, point
 * classes and sources), digital state sets, reads (snapshot, recorded, interpolated, plot,
 * filtered, summaries), writes (add, replace, remove), the server time and update signups.
 */
#include "PIInterop.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <ctype.h>
#include <math.h>

int time_op(vtab *query, vtab *result);

/* system digital states (set 0) the archive reports itself */
#define SS_NODATA 248
#define SS_PTCREATED 251
#define SS_FILTERED 255

enum kind {
    K_TIME = 1, K_GETPOINTS, K_CREATE, K_CREATE2, K_EDIT, K_EDIT2, K_DELETE, K_CLASSES, K_SOURCES,
    K_GETSETS, K_CHSETS, K_DELSET, K_RENSET, K_SNAPSHOTS, K_ENDOFSTREAM, K_POINTSEVENT, K_POINTEVENTS,
    K_FILTERED, K_PLOT, K_SUMMARIES, K_FSUMMARIES, K_SNAPSHOT1, K_POINT1, K_ADDSNAPSHOTS, K_REPLACE,
    K_REGISTER, K_UNREGISTER, K_REQUEST, K_CANCEL, K_SIGNUPS, K_GETUPDATES, K_ANNOTATIONS, K_DBQUERY
};

typedef struct pkg { int kind; void *a[8]; } pkg;

static pkg *package(int kind, void *a0, void *a1, void *a2, void *a3, void *a4, void *a5)
{
    pkg *p = xmalloc(sizeof *p);
    p->kind = kind;
    p->a[0] = a0; p->a[1] = a1; p->a[2] = a2; p->a[3] = a3; p->a[4] = a4; p->a[5] = a5;
    return p;
}

/* ---------------------------------------------------------------- query objects */

typedef struct { int pos; int more; } bookmark;
typedef struct { int blocksize; int all; } searchpkg;
typedef struct { int streamid; int mode; evlist events; } replacepkg;

/* PIevent_ConstructArchiveEventQuery*: one point, a time range or a list of times */
typedef struct { int pointid, maxcount, mode; i64 start, end; i64 *times; int ntimes; char *filter; evlist res; } aquery;

/* PIevent_ConstructMultipleStreamSingleEvent*Query: one event for each of several points */
typedef struct { int id, status; pevent ev; } msres;
typedef struct { int *ids; int n; int archive; i64 t; int mode; msres *res; } mquery;

/* PIevent_ConstructLegacy*Query */
typedef struct { int id, snapshot, mode, status; i64 t; pevent ev; } lquery;

API aquery *PIevent_ConstructArchiveEventQueryWithTimeRange(int id, int maxcount, int mode, i64 start, i64 end, const char *f, int fn)
{
    aquery *q = xmalloc(sizeof *q);
    q->pointid = id; q->maxcount = maxcount; q->mode = mode; q->start = start; q->end = end;
    q->filter = f && fn > 0 ? xstrndup(f, fn) : NULL;
    return q;
}
API aquery *PIevent_ConstructArchiveEventQueryWithTimestamps(int id, int mode, const i64 *t, int n, const char *f, int fn)
{
    aquery *q = PIevent_ConstructArchiveEventQueryWithTimeRange(id, 0, mode, 0, 0, f, fn);
    q->times = xmalloc(sizeof(i64) * (size_t)(n > 0 ? n : 1));
    if (n > 0) memcpy(q->times, t, sizeof(i64) * (size_t)n);
    q->ntimes = n;
    return q;
}
API u32 PIevent_GetArchiveEventQueryResultLength(aquery *q) { return q ? (u32)q->res.n : 0; }
API void PIevent_GetArchiveEventQueryResultAt(aquery *q, int i, pevent **e, unsigned char *type)
{
    if (!q || i < 0 || i >= q->res.n) { *e = NULL; *type = 0; return; }
    *e = &q->res.e[i];
    *type = (unsigned char)q->res.e[i].v.type;
}
API i64 PIevent_GetArchiveEventQueryLastResultTimestamp(aquery *q) { return q && q->res.n ? q->res.e[q->res.n - 1].t : 0; }
API void PIevent_DestructArchiveEventQuery(aquery *q) { if (q) { ev_free(&q->res); free(q->times); free(q->filter); free(q); } }

static mquery *mquery_new(u32arr *ids)
{
    mquery *q = xmalloc(sizeof *q);
    q->n = ids ? ids->n : 0;
    q->ids = xmalloc(sizeof(int) * (size_t)(q->n ? q->n : 1));
    for (int i = 0; i < q->n; i++) q->ids[i] = (int)ids->v[i];
    return q;
}
static void mquery_clear(mquery *q)
{
    if (q->res) for (int i = 0; i < q->n; i++) pvalue_clear(&q->res[i].ev.v);
    free(q->res);
    q->res = NULL;
}
API mquery *PIevent_ConstructMultipleStreamSingleEventSnapshotQuery(u32arr *ids) { return mquery_new(ids); }
API mquery *PIevent_ConstructMultipleStreamSingleEventArchiveQuery(u32arr *ids, i64 t, int mode)
{
    mquery *q = mquery_new(ids);
    q->archive = 1; q->t = t; q->mode = mode;
    return q;
}
API int PIevent_TryGetMultipleStreamSingleEventQueryResultAt(mquery *q, int i, int *id, pevent **e, unsigned char *type)
{
    if (!q || !q->res || i < 0 || i >= q->n) { *id = 0; *e = NULL; *type = 0; return ST_BADARG; }
    *id = q->res[i].id;
    *e = q->res[i].status ? NULL : &q->res[i].ev;
    *type = (unsigned char)q->res[i].ev.v.type;
    return q->res[i].status;
}
API void PIevent_DestructMultipleStreamSingleEventQuery(mquery *q) { if (q) { mquery_clear(q); free(q->ids); free(q); } }

API lquery *PIevent_ConstructLegacySnapshotQuery(int id) { lquery *q = xmalloc(sizeof *q); q->id = id; q->snapshot = 1; return q; }
API lquery *PIevent_ConstructLegacyArchiveQuery(int id, i64 t, int mode) { lquery *q = xmalloc(sizeof *q); q->id = id; q->t = t; q->mode = mode; return q; }
API void PIevent_GetLegacyEventQueryResult(lquery *q, pevent **e, unsigned char *type)
{
    *e = q && !q->status ? &q->ev : NULL;
    *type = q ? (unsigned char)q->ev.v.type : 0;
}
API void PIevent_DestructLegacyQuery(lquery *q) { if (q) { pvalue_clear(&q->ev.v); free(q); } }

/* ---------------------------------------------------------------- per-call caches */

static pointlist points;
static int points_loaded;
static struct { int id; evlist l; } evcache[64];
static int nevcache;

static void cache_reset(void)
{
    if (points_loaded) pointlist_free(&points);
    points_loaded = 0;
    for (int i = 0; i < nevcache; i++) ev_free(&evcache[i].l);
    nevcache = 0;
}

static pointlist *all_points(void)
{
    if (!points_loaded) { points = store_points(); points_loaded = 1; }
    return &points;
}

static point *pt(int id) { return store_find_id(all_points(), id); }

static evlist *events_of(int id)
{
    for (int i = 0; i < nevcache; i++) if (evcache[i].id == id) return &evcache[i].l;
    if (nevcache == 64) { ev_free(&evcache[0].l); memmove(evcache, evcache + 1, sizeof evcache[0] * 63); nevcache--; }
    evcache[nevcache].id = id;
    evcache[nevcache].l = store_events(id);
    return &evcache[nevcache++].l;
}

static void forget_events(int id)
{
    for (int i = 0; i < nevcache; i++)
        if (evcache[i].id == id) { ev_free(&evcache[i].l); evcache[i] = evcache[--nevcache]; return; }
}

/* ---------------------------------------------------------------- archive lookups */

static int is_numeric(int type) { return type == PT_INT16 || type == PT_INT32 || type == PT_FLOAT16 || type == PT_FLOAT32 || type == PT_FLOAT64; }

static double num(const pvalue *v) { return v->type == PT_INT16 || v->type == PT_INT32 ? (double)v->i : v->d; }

static int good_num(const pvalue *v) { return !v->isstate && is_numeric(v->type); }

/* the last event at or before t (before t when strict); -1 if none */
static int idx_before(const evlist *l, i64 t, int strict)
{
    int lo = 0, hi = l->n;
    while (lo < hi) { int m = (lo + hi) / 2; if (strict ? l->e[m].t < t : l->e[m].t <= t) lo = m + 1; else hi = m; }
    return lo - 1;
}

/* the first event at or after t (after t when strict); l->n if none */
static int idx_after(const evlist *l, i64 t, int strict)
{
    int lo = 0, hi = l->n;
    while (lo < hi) { int m = (lo + hi) / 2; if (strict ? l->e[m].t <= t : l->e[m].t < t) lo = m + 1; else hi = m; }
    return lo;
}

static void state_event(pevent *out, int ptype, i64 t, int code)
{
    memset(out, 0, sizeof *out);
    out->t = t;
    out->v.type = ptype;
    out->v.isstate = 1;
    out->v.set = 0;
    out->v.state = code;
}

static void copy_event(pevent *out, const pevent *e, i64 t)
{
    *out = *e;
    pvalue_copy(&out->v, &e->v);
    out->t = t;
}

/* the value at t: exact, else interpolated for a continuous numeric point, else the one before */
static void interpolate(int id, i64 t, pevent *out)
{
    point *p = pt(id);
    int ptype = p ? store_point_type(p) : PT_FLOAT32;
    evlist *l = events_of(id);
    int b = idx_before(l, t, 0);
    if (b < 0) { state_event(out, ptype, t, SS_NODATA); return; }
    const pevent *pe = &l->e[b];
    if (pe->t == t || !is_numeric(ptype) || (p && store_step(p)) || !good_num(&pe->v)) {
        if (b == l->n - 1 && t > now_ticks() && pe->t != t) { state_event(out, ptype, t, SS_NODATA); return; }
        copy_event(out, pe, t);
        var_free(out->v.annotation); out->v.annotation = NULL; out->v.annhandle = 0;
        return;
    }
    if (b == l->n - 1) {
        if (t > now_ticks()) { state_event(out, ptype, t, SS_NODATA); return; }
        copy_event(out, pe, t);
        var_free(out->v.annotation); out->v.annotation = NULL;
        return;
    }
    const pevent *ne = &l->e[b + 1];
    copy_event(out, pe, t);
    var_free(out->v.annotation); out->v.annotation = NULL; out->v.annhandle = 0;
    if (!good_num(&ne->v)) return;
    double f = (double)(t - pe->t) / (double)(ne->t - pe->t);
    double x = num(&pe->v) + (num(&ne->v) - num(&pe->v)) * f;
    out->v.questionable = pe->v.questionable || ne->v.questionable;
    if (ptype == PT_INT16 || ptype == PT_INT32) { out->v.i = llround(x); out->v.d = (double)out->v.i; }
    else out->v.d = ptype == PT_FLOAT64 ? x : (float)x;
}

/* one event by archive mode (060's ArchiveMode): 1 if found */
static int event_by_mode(int id, i64 t, int mode, pevent *out)
{
    evlist *l = events_of(id);
    int i;
    if (mode >= PIevent_GetCurrentValueMode() - 3) { mode -= PIevent_GetCurrentValueMode(); t = now_ticks(); mode = -1; }
    switch (mode) {
    case -3: i = idx_before(l, t, 1); if (i < 0) return 0; copy_event(out, &l->e[i], l->e[i].t); return 1;
    case -1: i = idx_before(l, t, 0); if (i < 0) return 0; copy_event(out, &l->e[i], l->e[i].t); return 1;
    case 1: i = idx_after(l, t, 0); if (i >= l->n) return 0; copy_event(out, &l->e[i], l->e[i].t); return 1;
    case 3: i = idx_after(l, t, 1); if (i >= l->n) return 0; copy_event(out, &l->e[i], l->e[i].t); return 1;
    case -2:
        i = idx_before(l, t, 0);
        if (i >= 0 && l->e[i].t == t) { copy_event(out, &l->e[i], t); return 1; }
        interpolate(id, t, out);
        return 1;
    default:
        interpolate(id, t, out);
        return 1;
    }
}

static int snapshot(int id, pevent *out)
{
    point *p = pt(id);
    if (!p) return ST_BADSTREAMID;
    evlist *l = events_of(id);
    if (l->n) { copy_event(out, &l->e[l->n - 1], l->e[l->n - 1].t); return 0; }
    i64 created = now_ticks();
    var_as_int(vt_get(p->attrs, "creationdate"), &created);
    state_event(out, store_point_type(p), created, SS_PTCREATED);
    return 0;
}

/* ---------------------------------------------------------------- filter expressions */

/* a small performance-equation evaluator: numbers, 'tag' references ('.' is the point itself),
   "strings", + - * /, comparisons (= <> < <= > >=), and, or, not, parentheses */
typedef struct { const char *s; int self; i64 t; int err; } pe;

static void pe_ws(pe *e) { while (isspace((unsigned char)*e->s)) e->s++; }

static int pe_word(pe *e, const char *w)
{
    pe_ws(e);
    size_t n = strlen(w);
    if (strncasecmp(e->s, w, n) == 0 && !isalnum((unsigned char)e->s[n])) { e->s += n; return 1; }
    return 0;
}

static double pe_or(pe *e);

static double pe_ref(pe *e, const char *name, int n)
{
    int id = e->self;
    if (!(n == 1 && name[0] == '.')) {
        char *tag = xstrndup(name, n);
        point *p = store_find_name(all_points(), tag);
        free(tag);
        if (!p) { e->err = 1; return 0; }
        id = p->id;
    }
    pevent v;
    interpolate(id, e->t, &v);
    double x = 0;
    if (good_num(&v.v)) x = num(&v.v);
    else if (v.v.isstate) x = v.v.state;
    else if (v.v.type == PT_STRING) x = v.v.s.p ? strtod(v.v.s.p, NULL) : 0;
    else e->err = 1;
    pvalue_clear(&v.v);
    return x;
}

static double pe_primary(pe *e)
{
    pe_ws(e);
    if (*e->s == '(') { e->s++; double x = pe_or(e); pe_ws(e); if (*e->s == ')') e->s++; else e->err = 1; return x; }
    if (*e->s == '\'' || *e->s == '"') {
        char q = *e->s++;
        const char *start = e->s;
        while (*e->s && *e->s != q) e->s++;
        int n = (int)(e->s - start);
        if (*e->s) e->s++;
        if (q == '"') { char *t = xstrndup(start, n); double x = strtod(t, NULL); free(t); return x; }
        return pe_ref(e, start, n);
    }
    if (pe_word(e, "not")) return !pe_primary(e);
    if (*e->s == '-') { e->s++; return -pe_primary(e); }
    char *end;
    double x = strtod(e->s, &end);
    if (end == e->s) { e->err = 1; return 0; }
    e->s = end;
    return x;
}

static double pe_mul(pe *e)
{
    double x = pe_primary(e);
    for (;;) {
        pe_ws(e);
        if (*e->s == '*') { e->s++; x *= pe_primary(e); }
        else if (*e->s == '/') { e->s++; double y = pe_primary(e); if (y == 0) e->err = 1; else x /= y; }
        else return x;
    }
}

static double pe_add(pe *e)
{
    double x = pe_mul(e);
    for (;;) {
        pe_ws(e);
        if (*e->s == '+') { e->s++; x += pe_mul(e); }
        else if (*e->s == '-') { e->s++; x -= pe_mul(e); }
        else return x;
    }
}

static double pe_cmp(pe *e)
{
    double x = pe_add(e);
    pe_ws(e);
    const char *ops[] = { "<=", ">=", "<>", "=", "<", ">" };
    for (int i = 0; i < 6; i++)
        if (strncmp(e->s, ops[i], strlen(ops[i])) == 0) {
            e->s += strlen(ops[i]);
            double y = pe_add(e);
            switch (i) {
            case 0: return x <= y;
            case 1: return x >= y;
            case 2: return x != y;
            case 3: return x == y;
            case 4: return x < y;
            default: return x > y;
            }
        }
    return x;
}

static double pe_and(pe *e)
{
    double x = pe_cmp(e);
    while (pe_word(e, "and")) { double y = pe_cmp(e); x = x != 0 && y != 0; }
    return x;
}

static double pe_or(pe *e)
{
    double x = pe_and(e);
    while (pe_word(e, "or")) { double y = pe_and(e); x = x != 0 || y != 0; }
    return x;
}

/* 1 when the expression holds at t, 0 when not, -1 when it cannot be worked out */
static int filter_true(const char *expr, int self, i64 t)
{
    if (!expr || !*expr) return 1;
    pe e = { expr, self, t, 0 };
    double x = pe_or(&e);
    pe_ws(&e);
    if (e.err || *e.s) return -1;
    return x != 0;
}

/* ---------------------------------------------------------------- reads */

#define ARC_ALL 1
#define ARC_TIME 4
#define ARC_EVEN 8
#define ARC_FILTER 16
#define ARC_MARK 32

/* keeps the events that pass the filter; with ARC_MARK each run of removed events becomes one
   "Filtered" state at the first removed time */
static void apply_filter(aquery *q, evlist *in, int ptype, evlist *out)
{
    int skipping = 0;
    for (int i = 0; i < in->n; i++) {
        int ok = filter_true(q->filter, q->pointid, in->e[i].t) == 1;
        if (ok) { ev_add(out, &in->e[i]); skipping = 0; }
        else if ((q->mode & ARC_MARK) && !skipping) {
            pevent f;
            state_event(&f, ptype, in->e[i].t, SS_FILTERED);
            ev_add(out, &f);
            skipping = 1;
        }
    }
}

static void recorded(aquery *q, int ptype, evlist *out)
{
    evlist *l = events_of(q->pointid);
    int reverse = q->start > q->end;
    i64 lo = reverse ? q->end : q->start, hi = reverse ? q->start : q->end;
    int a = idx_after(l, lo, 0), b = idx_before(l, hi, 0);
    if (q->mode & ARC_ALL) {
        /* one event outside each boundary, where no event stands on it */
        if ((a >= l->n || l->e[a].t != lo) && a > 0) a--;
        if ((b < 0 || l->e[b].t != hi) && b < l->n - 1) b++;
    }
    evlist tmp = { 0, 0, NULL };
    for (int i = reverse ? b : a; reverse ? i >= a : i <= b; i += reverse ? -1 : 1) ev_add(&tmp, &l->e[i]);
    if (q->filter) apply_filter(q, &tmp, ptype, out);
    else { *out = tmp; tmp.e = NULL; tmp.n = 0; }
    ev_free(&tmp);
    if (q->maxcount > 0 && out->n > q->maxcount) {
        for (int i = q->maxcount; i < out->n; i++) pvalue_clear(&out->e[i].v);
        out->n = q->maxcount;
    }
}

static void interpolated(aquery *q, int ptype, evlist *out)
{
    int n = q->maxcount > 0 ? q->maxcount : 1;
    for (int i = 0; i < n; i++) {
        i64 t = n == 1 ? q->start : q->start + (i64)((double)(q->end - q->start) * i / (n - 1));
        pevent e;
        interpolate(q->pointid, t, &e);
        if (q->filter && filter_true(q->filter, q->pointid, t) != 1) {
            pvalue_clear(&e.v);
            if (!(q->mode & ARC_MARK)) continue;
            state_event(&e, ptype, t, SS_FILTERED);
        }
        ev_add(out, &e);
        pvalue_clear(&e.v);
    }
}

static void at_times(aquery *q, int ptype, evlist *out)
{
    for (int i = 0; i < q->ntimes; i++) {
        pevent e;
        interpolate(q->pointid, q->times[i], &e);
        if (q->filter && filter_true(q->filter, q->pointid, q->times[i]) != 1) {
            pvalue_clear(&e.v);
            if (!(q->mode & ARC_MARK)) continue;
            state_event(&e, ptype, q->times[i], SS_FILTERED);
        }
        ev_add(out, &e);
        pvalue_clear(&e.v);
    }
}

static int cmp_time(const void *a, const void *b)
{
    const pevent *x = a, *y = b;
    return x->t < y->t ? -1 : x->t > y->t;
}

/* plot values: for each of the intervals (the query's count) the first, last, lowest and highest
   events and every state, plus the values at both ends; at most as many events as the query's mode
   field holds (060's ServiceOperation.GetPlotValues packs them so) */
static void plot(aquery *q, evlist *out)
{
    int intervals = q->maxcount > 0 ? q->maxcount : 1;
    i64 lo = q->start < q->end ? q->start : q->end, hi = q->start < q->end ? q->end : q->start;
    evlist *l = events_of(q->pointid);
    evlist tmp = { 0, 0, NULL };
    pevent e;
    interpolate(q->pointid, lo, &e); ev_add(&tmp, &e); pvalue_clear(&e.v);
    for (int k = 0; k < intervals; k++) {
        i64 s = lo + (hi - lo) * k / intervals, en = lo + (hi - lo) * (k + 1) / intervals;
        int a = idx_after(l, s, k > 0), b = idx_before(l, en, 0);
        if (a > b) continue;
        int mn = -1, mx = -1;
        for (int i = a; i <= b; i++) {
            if (l->e[i].v.isstate || !good_num(&l->e[i].v)) { if (i != a && i != b) ev_add(&tmp, &l->e[i]); continue; }
            if (mn < 0 || num(&l->e[i].v) < num(&l->e[mn].v)) mn = i;
            if (mx < 0 || num(&l->e[i].v) > num(&l->e[mx].v)) mx = i;
        }
        int pick[4] = { a, mn, mx, b };
        for (int j = 0; j < 4; j++) {
            int dup = pick[j] < 0;
            for (int k2 = 0; k2 < j && !dup; k2++) dup = pick[k2] == pick[j];
            if (!dup) ev_add(&tmp, &l->e[pick[j]]);
        }
    }
    interpolate(q->pointid, hi, &e); ev_add(&tmp, &e); pvalue_clear(&e.v);
    qsort(tmp.e, (size_t)tmp.n, sizeof(pevent), cmp_time);
    int limit = q->mode > 0 && tmp.n > q->mode ? q->mode : tmp.n;
    for (int i = 0; i < limit; i++) ev_add(out, &tmp.e[i]);
    ev_free(&tmp);
}

static int archive_query(aquery *q, int kind)
{
    ev_free(&q->res);
    point *p = pt(q->pointid);
    if (!p) return ST_BADSTREAMID;
    int ptype = store_point_type(p);
    if (q->filter && kind == K_FILTERED && filter_true(q->filter, q->pointid, q->start) < 0) return ST_CALCFAILED;
    if (kind == K_PLOT) plot(q, &q->res);
    else if (q->times) at_times(q, ptype, &q->res);
    else if (q->mode & ARC_EVEN) interpolated(q, ptype, &q->res);
    else recorded(q, ptype, &q->res);
    return 0;
}

static int multi_query(mquery *q, int kind)
{
    mquery_clear(q);
    q->res = xmalloc(sizeof(msres) * (size_t)(q->n ? q->n : 1));
    int bad = 0;
    for (int i = 0; i < q->n; i++) {
        msres *r = &q->res[i];
        r->id = q->ids[i];
        point *p = pt(r->id);
        if (!p) { r->status = ST_BADSTREAMID; bad = 1; continue; }
        if (kind == K_SNAPSHOTS || kind == K_ENDOFSTREAM) r->status = snapshot(r->id, &r->ev);
        else if (!event_by_mode(r->id, q->t, q->mode, &r->ev)) r->status = ST_NODATA;
        r->ev.v.type = store_point_type(p);
        if (r->status) bad = 1;
    }
    return bad && q->n == 1 ? q->res[0].status : 0;
}

static int legacy_query(lquery *q)
{
    pvalue_clear(&q->ev.v);
    if (!pt(q->id)) return q->status = ST_BADSTREAMID;
    if (q->snapshot) q->status = snapshot(q->id, &q->ev);
    else q->status = event_by_mode(q->id, q->t, q->mode, &q->ev) ? 0 : ST_NODATA;
    return q->status;
}

/* ---------------------------------------------------------------- summaries */

#define SUM_TOTAL 1
#define SUM_AVERAGE 2
#define SUM_MINIMUM 4
#define SUM_MAXIMUM 8
#define SUM_RANGE 16
#define SUM_STDDEV 32
#define SUM_POPSTDDEV 64
#define SUM_COUNT 128
#define SUM_PCTGOOD 8192

typedef struct { double total, avg, min, max, std, popstd, count, pctgood; i64 tmin, tmax; int good; } summary;

static int sample_ok(const char *filter, int id, i64 t) { return !filter || filter_true(filter, id, t) == 1; }

static void event_weighted(int id, i64 s, i64 e, int last, const char *filter, summary *r)
{
    evlist *l = events_of(id);
    int a = idx_after(l, s, 0), b = last ? idx_before(l, e, 0) : idx_before(l, e, 1), all = 0;
    double sum = 0, sum2 = 0;
    for (int i = a; i <= b; i++) {
        all++;
        if (!good_num(&l->e[i].v) || !sample_ok(filter, id, l->e[i].t)) continue;
        double x = num(&l->e[i].v);
        if (!r->good || x < r->min) { r->min = x; r->tmin = l->e[i].t; }
        if (!r->good || x > r->max) { r->max = x; r->tmax = l->e[i].t; }
        r->good++;
        sum += x; sum2 += x * x;
    }
    r->count = r->good;
    r->total = sum;
    r->pctgood = all ? 100.0 * r->good / all : 0;
    if (r->good) {
        r->avg = sum / r->good;
        double var = sum2 - sum * sum / r->good;
        if (var < 0) var = 0;
        r->popstd = sqrt(var / r->good);
        r->std = r->good > 1 ? sqrt(var / (r->good - 1)) : 0;
    }
}

static void time_weighted(int id, i64 s, i64 e, const char *filter, summary *r)
{
    point *p = pt(id);
    int step = p && store_step(p);
    evlist *l = events_of(id);
    /* the samples: the values at both ends and the events between */
    evlist smp = { 0, 0, NULL };
    pevent v;
    interpolate(id, s, &v); ev_add(&smp, &v); pvalue_clear(&v.v);
    int a = idx_after(l, s, 1), b = idx_before(l, e, 1);
    for (int i = a; i <= b; i++) ev_add(&smp, &l->e[i]);
    interpolate(id, e, &v); ev_add(&smp, &v); pvalue_clear(&v.v);
    double span = (double)(e - s) / 1e7, goodtime = 0, integral = 0, sq = 0;
    /* the count is of the recorded events in [s, e) */
    for (int i = idx_after(l, s, 0); i < l->n && l->e[i].t < e; i++) r->count += good_num(&l->e[i].v);
    for (int i = 0; i < smp.n; i++) {
        const pevent *x = &smp.e[i];
        if (!good_num(&x->v)) continue;
        double y = num(&x->v);
        if (!r->good || y < r->min) { r->min = y; r->tmin = x->t; }
        if (!r->good || y > r->max) { r->max = y; r->tmax = x->t; }
        r->good++;
    }
    /* integral and mean first, then the squared deviations */
    for (int pass = 0; pass < 2; pass++) {
        for (int i = 0; i + 1 < smp.n; i++) {
            const pevent *x = &smp.e[i], *y = &smp.e[i + 1];
            if (!good_num(&x->v) || !sample_ok(filter, id, x->t)) continue;
            double dt = (double)(y->t - x->t) / 1e7, ya = num(&x->v);
            double yb = !step && good_num(&y->v) ? num(&y->v) : ya;
            if (pass == 0) { goodtime += dt; integral += (ya + yb) / 2 * dt; }
            else { double da = ya - r->avg, db = yb - r->avg; sq += dt * (da * da + da * db + db * db) / 3; }
        }
        if (pass == 0) r->avg = goodtime > 0 ? integral / goodtime : 0;
    }
    r->total = integral / 86400.0;
    r->pctgood = span > 0 ? 100.0 * goodtime / span : (r->good ? 100 : 0);
    r->std = r->popstd = goodtime > 0 ? sqrt(sq / goodtime) : 0;
    if (goodtime <= 0 && span > 0) r->good = 0;
    ev_free(&smp);
}

static var *array_of(vtab *t, const char *key)
{
    var *v = vt_get(t, key);
    if (!v) { vt_put(t, key, v_array(va_new())); v = vt_get(t, key); }
    return v;
}

static int summaries(vtab *q, int filtered)
{
    i64 id = 0, type = 0, basis = 0, rev = 0;
    var_as_int(vt_get(q, "pointid"), &id);
    var_as_int(vt_get(q, "type"), &type);
    var_as_int(vt_get(q, "basis"), &basis);
    var_as_int(vt_get(q, "reverse"), &rev);
    var *times = vt_get(q, "times"), *intervals = vt_get(q, "intervals");
    const char *filter = filtered ? var_as_cstr(vt_get(q, "expression")) : NULL;
    point *p = pt((int)id);
    if (!p) return ST_BADSTREAMID;
    if (!times || times->type != VT_ARRAY || times->u.a->n < 2) return ST_BADARG;
    if (filter && filter_true(filter, (int)id, now_ticks()) < 0) return ST_CALCFAILED;
    int numeric = is_numeric(store_point_type(p));

    /* the sub-intervals, in the order asked for */
    int n = 0, cap = 16;
    i64 (*iv)[2] = xmalloc(sizeof(i64[2]) * (size_t)cap);
    varr *ta = times->u.a;
    for (int k = 0; k + 1 < ta->n; k++) {
        i64 s, e, cnt = 1;
        var_as_int(ta->items[k], &s);
        var_as_int(ta->items[k + 1], &e);
        if (intervals && intervals->type == VT_ARRAY && k < intervals->u.a->n) var_as_int(intervals->u.a->items[k], &cnt);
        if (cnt < 1) cnt = 1;
        for (i64 j = 0; j < cnt; j++) {
            if (n == cap) { cap *= 2; iv = realloc(iv, sizeof(i64[2]) * (size_t)cap); }
            iv[n][0] = s + (e - s) * j / cnt;
            iv[n][1] = s + (e - s) * (j + 1) / cnt;
            n++;
        }
    }
    if (rev) for (int i = 0; i < n / 2; i++) { i64 a = iv[i][0], b = iv[i][1]; iv[i][0] = iv[n - 1 - i][0]; iv[i][1] = iv[n - 1 - i][1]; iv[n - 1 - i][0] = a; iv[n - 1 - i][1] = b; }

    vtab *results = vt_new();
    static const int types[] = { SUM_TOTAL, SUM_AVERAGE, SUM_MINIMUM, SUM_MAXIMUM, SUM_RANGE, SUM_STDDEV, SUM_POPSTDDEV, SUM_COUNT, SUM_PCTGOOD };
    for (size_t k = 0; k < sizeof types / sizeof *types; k++) {
        if (!(type & types[k])) continue;
        vtab *t = vt_new();
        vt_put(t, "pointid", v_int32((int)id));
        vt_put(t, "type", v_int32(types[k]));
        for (int i = 0; i < n; i++) {
            i64 s = iv[i][0] < iv[i][1] ? iv[i][0] : iv[i][1], e = iv[i][0] < iv[i][1] ? iv[i][1] : iv[i][0];
            summary r;
            memset(&r, 0, sizeof r);
            if (basis == 1) event_weighted((int)id, s, e, i == n - 1 || rev, filter, &r);
            else time_weighted((int)id, s, e, filter, &r);
            double value = 0;
            int ok = r.good > 0 && numeric;
            i64 t1 = s, t2 = s;
            switch (types[k]) {
            case SUM_TOTAL: value = r.total; break;
            case SUM_AVERAGE: value = r.avg; break;
            case SUM_MINIMUM: value = r.min; t1 = r.tmin; break;
            case SUM_MAXIMUM: value = r.max; t1 = r.tmax; break;
            case SUM_RANGE: value = r.max - r.min; t1 = r.tmin; t2 = r.tmax; break;
            case SUM_STDDEV: value = r.std; break;
            case SUM_POPSTDDEV: value = r.popstd; break;
            case SUM_COUNT: value = r.count; ok = 1; break;
            case SUM_PCTGOOD: value = r.pctgood; ok = 1; break;
            }
            va_add(array_of(t, "starttime")->u.a, v_ts(iv[i][0]));
            va_add(array_of(t, "endtime")->u.a, v_ts(iv[i][1]));
            va_add(array_of(t, "value")->u.a, ok ? v_double(value) : v_status(ST_CALCFAILED));
            va_add(array_of(t, "percentgood")->u.a, v_double(r.pctgood));
            va_add(array_of(t, "time1")->u.a, v_ts(t1));
            va_add(array_of(t, "time2")->u.a, v_ts(t2));
        }
        char key[16];
        snprintf(key, sizeof key, "%d", types[k]);
        vt_put(results, key, v_vt(t));
    }
    free(iv);
    var *rv = v_vt(results);
    rv->type = VT_VTT;
    vt_put(q, "results", rv);
    return 0;
}

/* ---------------------------------------------------------------- writes */

/* converts a written value to the point's type */
static int to_point_value(point *p, const var *v, pvalue *out)
{
    int ptype = store_point_type(p);
    memset(out, 0, sizeof *out);
    out->type = ptype;
    if (!v || v->type == VT_NULL) { out->isstate = 1; out->state = SS_NODATA; return 0; }
    if (v->type == VT_STATE) {
        out->isstate = 1; out->set = v->u.ds.set; out->state = v->u.ds.state;
        return 0;
    }
    double d; i64 i;
    switch (ptype) {
    case PT_INT16: case PT_INT32:
        if (!var_as_double(v, &d)) return ST_WRONGTYPE;
        out->i = llround(d);
        if (ptype == PT_INT16 && (out->i < -32768 || out->i > 32767)) return ST_BADARG;
        out->d = (double)out->i;
        return 0;
    case PT_FLOAT16: case PT_FLOAT32: case PT_FLOAT64:
        if (!var_as_double(v, &d)) return ST_WRONGTYPE;
        out->d = ptype == PT_FLOAT64 ? d : (float)d;
        return 0;
    case PT_TIMESTAMP:
        if (!var_as_int(v, &i)) return ST_WRONGTYPE;
        out->i = i;
        return 0;
    case PT_STRING: {
        char buf[64];
        if (v->type == VT_STRING || v->type == VT_BYTES) { out->s.p = xstrndup(v->u.s.p, v->u.s.n); out->s.n = v->u.s.n; return 0; }
        if (v->type == VT_SINGLE || v->type == VT_DOUBLE) snprintf(buf, sizeof buf, "%.15g", v->u.d);
        else if (var_as_int(v, &i)) snprintf(buf, sizeof buf, "%lld", (long long)i);
        else return ST_WRONGTYPE;
        out->s.p = xstrdup(buf); out->s.n = (int)strlen(buf);
        return 0;
    }
    case PT_BLOB:
        if (v->type != VT_BYTES && v->type != VT_STRING) return ST_WRONGTYPE;
        out->s.p = xstrndup(v->u.s.p, v->u.s.n); out->s.n = v->u.s.n;
        return 0;
    case PT_DIGITAL: {
        const char *setname = var_as_cstr(vt_get(p->attrs, "digitalset"));
        out->isstate = 1;
        out->set = store_stateset_id(setname);
        if (out->set < 0) out->set = 0;
        if (var_as_int(v, &i) && v->type != VT_STRING) { out->state = (int)i; return 0; }
        const char *name = var_as_cstr(v);
        vtab *sets = vt_new();
        int found = -1;
        if (name && setname && store_statesets(sets, setname, 0) == 0 && sets->n) {
            vtab *states = sets->vals[0]->u.t;
            for (int k = 0; k < states->n; k++) if (strcasecmp(var_as_cstr(states->vals[k]) ? var_as_cstr(states->vals[k]) : "", name) == 0) found = k;
        }
        vt_free(sets);
        if (found < 0) return ST_WRONGTYPE;
        out->state = found;
        return 0;
    }
    }
    return ST_WRONGTYPE;
}

static void insert_at(evlist *l, int at, const pevent *e)
{
    ev_add(l, e);
    pevent last = l->e[l->n - 1];
    memmove(l->e + at + 1, l->e + at, sizeof(pevent) * (size_t)(l->n - 1 - at));
    l->e[at] = last;
}

static void remove_at(evlist *l, int at)
{
    pvalue_clear(&l->e[at].v);
    memmove(l->e + at, l->e + at + 1, sizeof(pevent) * (size_t)(l->n - at - 1));
    l->n--;
}

/* applies one write (060's EventWriteMode) to a point's events; *op tells the update signups
   what happened: "append" (after every other event), "insert", "replace" or "remove" */
static int write_event(evlist *l, pevent *e, int mode, i64 lo, i64 hi, const char **op)
{
    int b = idx_before(l, e->t, 0), exists = b >= 0 && l->e[b].t == e->t;
    *op = exists ? "replace" : b + 1 == l->n ? "append" : "insert";
    switch (mode) {
    case 0:                                             /* NoReplace: keep what is there */
        insert_at(l, b + 1, e);
        if (exists) *op = b + 2 == l->n ? "append" : "insert";
        return 0;
    case 1:                                             /* Append: move past an occupied time */
        while (exists) { e->t += 10000000LL; b = idx_before(l, e->t, 0); exists = b >= 0 && l->e[b].t == e->t; }
        *op = b + 1 == l->n ? "append" : "insert";
        insert_at(l, b + 1, e);
        return 0;
    case 3: case 5:                                     /* ReplaceX, AppendX: clear the span written */
        for (int i = idx_after(l, lo, 0); i < l->n && l->e[i].t <= hi; ) remove_at(l, i);
        b = idx_before(l, e->t, 0);
        insert_at(l, b + 1, e);
        return 0;
    case 4:                                             /* Remove: every event of the span written */
        *op = "remove";
        if (!exists) return ST_EVENTNOTFOUND;
        for (int i = idx_after(l, lo, 0); i < l->n && l->e[i].t <= hi; ) remove_at(l, i);
        return 0;
    default:                                            /* Replace */
        if (exists) {
            pvalue_clear(&l->e[b].v);
            pvalue_copy(&l->e[b].v, &e->v);
            if (b == l->n - 1) *op = "replacelast";    /* the snapshot itself */
            return 0;
        }
        insert_at(l, b + 1, e);
        return 0;
    }
}

static int add_snapshots(varr *events, u32arr *statuses)
{
    int n = events ? events->n : 0, bad = 0;
    int *st = xmalloc(sizeof(int) * (size_t)(n ? n : 1));
    pevent *ev = xmalloc(sizeof(pevent) * (size_t)(n ? n : 1));
    int *ids = xmalloc(sizeof(int) * (size_t)(n ? n : 1)), nids = 0;
    for (int i = 0; i < n; i++) {
        var *item = events->items[i];
        vtab *t = item->type == VT_VT ? item->u.t : NULL;
        i64 id = 0, ts = 0, mode = 2, q = 0, s = 0;
        if (!t || !var_as_int(vt_get(t, "pointid"), &id) || !var_as_int(vt_get(t, "time"), &ts)) { st[i] = ST_BADARG; continue; }
        var_as_int(vt_get(t, "mode"), &mode);
        var_as_int(vt_get(t, "questionable"), &q);
        var_as_int(vt_get(t, "substituted"), &s);
        point *p = pt((int)id);
        memset(&ev[i], 0, sizeof ev[i]);
        if (!p) { st[i] = ST_BADSTREAMID; continue; }
        st[i] = mode == 4 ? 0 : to_point_value(p, vt_get(t, "value"), &ev[i].v);
        ev[i].t = ts; ev[i].pointid = (int)id; ev[i].mode = (int)mode;
        ev[i].v.questionable = q != 0; ev[i].v.substituted = s != 0;
        var *ann = vt_get(t, "annotation");
        if (ann && ann->type != VT_NULL) ev[i].v.annotation = var_copy(ann);
        if (st[i] == 0) {
            int seen = 0;
            for (int k = 0; k < nids; k++) seen |= ids[k] == (int)id;
            if (!seen) ids[nids++] = (int)id;
        }
    }
    for (int k = 0; k < nids; k++) {
        evlist *l = events_of(ids[k]);
        /* the span of this point's events in the batch, for ReplaceX and AppendX */
        i64 lo = 0, hi = 0;
        int first = 1;
        for (int i = 0; i < n; i++)
            if (!st[i] && ev[i].pointid == ids[k]) {
                if (first || ev[i].t < lo) lo = ev[i].t;
                if (first || ev[i].t > hi) hi = ev[i].t;
                first = 0;
            }
        /* removals are checked against the archive as it was before the batch */
        for (int i = 0; i < n; i++)
            if (!st[i] && ev[i].pointid == ids[k] && ev[i].mode == 4) {
                int b = idx_before(l, ev[i].t, 0);
                if (b < 0 || l->e[b].t != ev[i].t) st[i] = ST_EVENTNOTFOUND;
            }
        int removed = 0;
        for (int i = 0; i < n; i++)
            if (!st[i] && ev[i].pointid == ids[k]) {
                if (ev[i].mode == 4 && removed) { store_journal(ids[k], "remove", &ev[i]); continue; }
                const char *op;
                st[i] = write_event(l, &ev[i], ev[i].mode, lo, hi, &op);
                if (ev[i].mode == 4) removed = 1;
                if (!st[i]) store_journal(ids[k], op, &ev[i]);
            }
        int r = store_write_events(ids[k], l);
        forget_events(ids[k]);
        if (r) for (int i = 0; i < n; i++) if (ev[i].pointid == ids[k] && !st[i]) st[i] = r;
    }
    for (int i = 0; i < n; i++) {
        if (statuses) { PIuint32array_AddValue(statuses, (u32)st[i]); }
        if (st[i]) bad = 1;
        pvalue_clear(&ev[i].v);
    }
    free(st); free(ev); free(ids);
    return bad ? ST_POINTFAILED : 0;
}

/* replaces the event that matches the old one in time and value with the new one */
static int replace_specific(replacepkg *r, u32arr *statuses)
{
    point *p = pt(r->streamid);
    int status = 0;
    if (!p) status = ST_BADSTREAMID;
    else if (r->events.n < 2) status = ST_BADARG;
    else {
        evlist *l = events_of(r->streamid);
        pevent *o = &r->events.e[0], *nw = &r->events.e[1];
        int found = -1;
        for (int i = idx_after(l, o->t, 0); i < l->n && l->e[i].t == o->t && found < 0; i++) {
            pvalue *x = &l->e[i].v, *y = &o->v;
            if (x->isstate != y->isstate) continue;
            if (x->isstate ? x->state == y->state : (is_numeric(x->type) ? num(x) == (is_numeric(y->type) ? num(y) : y->d)
                                                     : (x->s.n == y->s.n && (!x->s.n || memcmp(x->s.p, y->s.p, (size_t)x->s.n) == 0))))
                found = i;
        }
        if (found < 0) status = ST_EVENTNOTFOUND;
        else {
            pevent e = *nw;
            pvalue v;
            var tmp;
            memset(&tmp, 0, sizeof tmp);
            /* the new value is kept in the point's own type */
            if (nw->v.isstate) { tmp.type = VT_STATE; tmp.u.ds.set = nw->v.set; tmp.u.ds.state = nw->v.state; }
            else if (nw->v.type == PT_STRING || nw->v.type == PT_BLOB) { tmp.type = VT_BYTES; tmp.u.s = nw->v.s; }
            else if (nw->v.type == PT_TIMESTAMP) { tmp.type = VT_TIMESTAMP; tmp.u.i = nw->v.i; }
            else { tmp.type = VT_DOUBLE; tmp.u.d = num(&nw->v); }
            status = to_point_value(p, &tmp, &v);
            if (!status) {
                v.questionable = nw->v.questionable; v.substituted = nw->v.substituted;
                v.annotation = var_copy(nw->v.annotation);
                remove_at(l, found);
                e.v = v;
                const char *op;
                write_event(l, &e, 0, 0, 0, &op);
                store_journal(r->streamid, "replace", &e);
                pvalue_clear(&v);
                status = store_write_events(r->streamid, l);
                forget_events(r->streamid);
            }
        }
    }
    if (statuses) PIuint32array_AddValue(statuses, (u32)status);
    return status;
}

/* ---------------------------------------------------------------- the point table */

static int compare_num(double a, double b, int op)
{
    switch (op) {
    case 0: return a < b;
    case 1: return a <= b;
    case 3: return a >= b;
    case 4: return a > b;
    case 5: return a != b;
    default: return a == b;
    }
}

static int condition_holds(point *p, const char *attr, const pquery *q)
{
    var *have = vt_get(p->attrs, attr);
    if (!have) return q->op == 5;
    if (have->type == VT_STRING || q->v.type == VT_STRING) {
        const char *want = var_as_cstr(&q->v), *is = var_as_cstr(have);
        char buf[64];
        if (!is) { double d; if (var_as_double(have, &d)) { snprintf(buf, sizeof buf, "%.15g", d); is = buf; } else is = ""; }
        if (!want) want = "";
        if (q->op == 2) return wildmatch(want, is);
        if (q->op == 5) return !wildmatch(want, is);
        int c = strcasecmp(is, want);
        return compare_num(c, 0, q->op);
    }
    double a, b;
    if (!var_as_double(have, &a) || !var_as_double(&q->v, &b)) return 0;
    return compare_num(a, b, q->op);
}

static int point_matches(point *p, vtab *queries)
{
    for (int k = 0; k < queries->n; k++) {
        var *qv = queries->vals[k];
        if (qv->type != VT_VT) continue;
        vtab *conds = qv->u.t;
        int ok = 1;
        for (int c = 0; c < conds->n && ok; c++) {
            var *cond = conds->vals[c];
            if (cond->type == VT_QUERY) ok = condition_holds(p, conds->keys[c], cond->u.q);
            else if (cond->type != VT_NULL) { pquery eq = { *cond, 2 }; ok = condition_holds(p, conds->keys[c], &eq); }
        }
        if (ok) return 1;
    }
    return 0;
}

static int get_points(vtab *queries, vtab *attrs, int *all, vtab *results, int *blocksize, bookmark *bm)
{
    pointlist *l = all_points();
    int skip = bm ? bm->pos : 0, size = blocksize && *blocksize > 0 ? *blocksize : 1000, matched = 0, taken = 0;
    for (int i = 0; i < l->n; i++) {
        point *p = &l->p[i];
        if (!point_matches(p, queries)) continue;
        if (matched++ < skip) continue;
        if (taken == size) { matched++; break; }
        vtab *row = vt_new();
        if (all && *all) for (int a = 0; a < p->attrs->n; a++) vt_put(row, p->attrs->keys[a], var_copy(p->attrs->vals[a]));
        else for (int a = 0; attrs && a < attrs->n; a++) {
            var *v = vt_get(p->attrs, attrs->keys[a]);
            if (v) vt_put(row, attrs->keys[a], var_copy(v));
        }
        const char *tag = var_as_cstr(vt_get(p->attrs, "tag"));
        vt_put(results, tag ? tag : "", v_vt(row));
        taken++;
    }
    if (bm) { bm->pos = skip + taken; bm->more = matched > skip + taken; }
    return taken == 0 && skip == 0 ? ST_NOMATCH : 0;
}

static int create_points(vtab *defs, vtab *results, int checkonly)
{
    int bad = 0;
    for (int i = 0; i < defs->n; i++) {
        if (defs->vals[i]->type != VT_VT) continue;
        int r;
        if (checkonly) {
            r = store_find_name(all_points(), defs->keys[i]) ? ST_TAGEXISTS : 0;
            if (r) { vtab *e = vt_new(); vt_put(e, "tag", v_status(r)); vt_put(results, defs->keys[i], v_vt(e)); }
        } else {
            if (points_loaded) { pointlist_free(&points); points_loaded = 0; }
            r = store_create_point(defs->vals[i]->u.t, defs->keys[i], results, NULL);
        }
        if (r) bad = 1;
    }
    if (points_loaded) { pointlist_free(&points); points_loaded = 0; }
    return bad ? ST_POINTFAILED : 0;
}

static int edit_points(vtab *defs, vtab *results, int checkonly)
{
    int bad = 0;
    for (int i = 0; i < defs->n; i++) {
        if (defs->vals[i]->type != VT_VT) continue;
        point *p = store_find_name(all_points(), defs->keys[i]);
        if (!p) {
            vtab *e = vt_new();
            vt_put(e, "tag", v_status(ST_BADSTREAMNAME));
            vt_put(results, defs->keys[i], v_vt(e));
            bad = 1;
            continue;
        }
        if (checkonly) continue;
        if (store_edit_point(p, defs->vals[i]->u.t, results)) bad = 1;
    }
    if (points_loaded) { pointlist_free(&points); points_loaded = 0; }
    return bad ? ST_POINTFAILED : 0;
}

static int delete_points(vtab *tags, vtab *results)
{
    int bad = 0;
    for (int i = 0; i < tags->n; i++) {
        const char *name = var_as_cstr(tags->vals[i]);
        point *p = store_find_name(all_points(), name ? name : tags->keys[i]);
        int r = p ? store_delete_point(p->id) : ST_BADSTREAMNAME;
        if (p && !r) forget_events(p->id);
        if (r) { vt_put(results, tags->keys[i], v_status(r)); bad = 1; }
    }
    if (points_loaded) { pointlist_free(&points); points_loaded = 0; }
    return bad ? ST_POINTFAILED : 0;
}

static int point_classes(const char *mask, int flags, vtab *results)
{
    if (!wildmatch(mask && *mask ? mask : "*", "classic")) return ST_NOTFOUND;
    /* the class's attributes and their defaults, without the ones each point has for itself */
    vtab *defaults = store_class_defaults("", 0), *def = vt_new();
    static const char *own[] = { "pointid", "recno", "tag", "creationdate", "changedate", "creator", "changer" };
    for (int i = 0; i < defaults->n; i++) {
        int skip = 0;
        for (size_t k = 0; k < sizeof own / sizeof *own; k++) skip |= !strcmp(defaults->keys[i], own[k]);
        if (!skip) vt_put(def, defaults->keys[i], (flags & 1) ? var_new(VT_NULL) : var_copy(defaults->vals[i]));
    }
    vt_free(defaults);
    vt_put(results, "classic", v_vt(def));
    return 0;
}

/* point sources: every source a point uses, with its count; descriptions kept in "pointsources" */
static int point_sources(int action, vtab *t)
{
    char *path = store_path("pointsources");
    vtab *desc = vt_new();
    FILE *f = fopen(path, "r");
    char line[1024];
    while (f && fgets(line, sizeof line, f)) {
        char *tab = strchr(line, '\t');
        if (!tab) continue;
        *tab = 0;
        tab[strcspn(tab + 1, "\r\n") + 1] = 0;
        vt_put(desc, line, v_str(tab + 1));
    }
    if (f) fclose(f);
    int r = 0;
    if (action == 3 || action == 2 || action == 6) {            /* Edit, Add, AddOrEdit */
        for (int i = 0; i < t->n; i++) {
            var *d = t->vals[i]->type == VT_VT ? vt_get(t->vals[i]->u.t, "Desc") : NULL;
            vt_put(desc, t->keys[i], v_str(var_as_cstr(d) ? var_as_cstr(d) : ""));
        }
        f = fopen(path, "w");
        for (int i = 0; f && i < desc->n; i++) fprintf(f, "%s\t%s\n", desc->keys[i], desc->vals[i]->u.s.p);
        if (f) fclose(f); else r = ST_ERROR;
    } else {
        pointlist *l = all_points();
        vtab *counts = vt_new();
        for (int i = 0; i < l->n; i++) {
            const char *ps = var_as_cstr(vt_get(l->p[i].attrs, "pointsource"));
            if (!ps) continue;
            var *c = vt_get(counts, ps);
            if (c) c->u.i++; else vt_put(counts, ps, v_uint32(1));
        }
        for (int i = 0; i < desc->n; i++) if (!vt_get(counts, desc->keys[i])) vt_put(counts, desc->keys[i], v_uint32(0));
        for (int i = 0; i < counts->n; i++) {
            vtab *row = vt_new();
            const char *d = var_as_cstr(vt_get(desc, counts->keys[i]));
            vt_put(row, "Desc", v_str(d ? d : ""));
            vt_put(row, "Count", v_uint32((u32)counts->vals[i]->u.i));
            vt_put(row, "Code", v_uint32((u32)(i + 1)));
            vt_put(t, counts->keys[i], v_vt(row));
        }
        vt_free(counts);
    }
    vt_free(desc);
    free(path);
    return r;
}

static int change_sets(vtab *defs, int edit, vtab *results)
{
    int bad = 0;
    for (int i = 0; i < defs->n; i++) {
        if (defs->vals[i]->type != VT_VT) continue;
        vtab *d = defs->vals[i]->u.t;
        varr *states = va_new();
        var *arr = vt_get(d, "states");
        if (arr && arr->type == VT_ARRAY) { va_free(states); states = va_copy(arr->u.a); }
        else for (int k = 0; k < d->n; k++) {
            /* state names keyed by their index */
            i64 at = -1;
            char *end;
            at = strtoll(d->keys[k], &end, 10);
            if (*end || at < 0) continue;
            while (states->n <= at) va_add(states, v_str(""));
            var_free(states->items[at]);
            states->items[at] = var_copy(d->vals[k]);
        }
        int r = store_set_stateset(defs->keys[i], states, edit);
        va_free(states);
        vtab *row = vt_new();
        vt_put(row, defs->keys[i], r ? v_status(r) : v_int32(store_stateset_id(defs->keys[i])));
        vt_put(results, defs->keys[i], v_vt(row));
        if (r) bad = 1;
    }
    return bad ? ST_POINTFAILED : 0;
}

/* ---------------------------------------------------------------- update signups */

/* a consumer's signups live in this process; the changes come from the store's journal, so writes
   by any process are seen */
typedef struct { char *name; unsigned char uid[16]; u32 id; } regkey;
typedef struct { u32 id; int used; int nsign; int *points; int *producers; int lastseq; } consumer;
static consumer consumers[64];

typedef struct { int producer; regkey *key; int clear, maxcount; evlist res; } upquery;

API regkey *Update_ConstructRegistrationKey(const char *name, int n, const unsigned char *uid, u32 id)
{
    regkey *k = xmalloc(sizeof *k);
    k->name = xstrndup(name, n);
    if (uid) memcpy(k->uid, uid, 16);
    k->id = id;
    return k;
}
API unsigned char *Update_GetConsumerUid(regkey *k) { return k ? k->uid : NULL; }
API u32 Update_GetConsumerId(regkey *k) { return k ? k->id : 0; }
API void Update_DestructRegistrationKey(regkey *k) { if (k) { free(k->name); free(k); } }
API void Update_ResetRegistrationKey(regkey *k) { if (k) k->id = 0; }
/* the update producers (060's UpdateProducer numbers) and their names */
static const char *producer_names[] = { "", "Snapshot", "Archive", "Point", "ModuleDatabase", "BatchDatabase", "Campaign", "Batch",
                                        "TransferRecord", "UnitBatch", "UnitBatchOnUnit", "ChangeRecord", "DigitalSet",
                                        "MDBUpdatesForAF", "BDBUpdatesForAF", "TimeSeries" };
#define NPRODUCERS ((int)(sizeof producer_names / sizeof *producer_names))

API int Update_GetProducerName(u32 producer, void *name)
{
    if (producer == 0 || producer >= (u32)NPRODUCERS) return ST_BADARG;
    pistr_set(name, producer_names[producer]);
    return 0;
}

/* a producer travels as its name */
static int producer_of(void *name)
{
    const char *n = pistr_cstr(name);
    for (int i = 1; n && i < NPRODUCERS; i++) if (strcasecmp(n, producer_names[i]) == 0) return i;
    return 1;
}

static consumer *find_consumer(regkey *k)
{
    for (int i = 0; k && i < 64; i++) if (consumers[i].used && consumers[i].id == k->id) return &consumers[i];
    return NULL;
}

static int last_seq(void)
{
    char *path = store_path("seq");
    FILE *f = fopen(path, "r");
    int v = 1;
    if (f) { if (fscanf(f, "%d", &v) != 1) v = 1; fclose(f); }
    free(path);
    return v - 1;
}

static int register_consumer(regkey *k)
{
    if (!k) return ST_BADARG;
    if (find_consumer(k)) return 0;
    for (int i = 0; i < 64; i++)
        if (!consumers[i].used) {
            memset(&consumers[i], 0, sizeof consumers[i]);
            consumers[i].used = 1;
            consumers[i].id = (u32)(i + 1);
            consumers[i].lastseq = last_seq();
            k->id = consumers[i].id;
            return 0;
        }
    return ST_ERROR;
}

static int unregister_consumer(regkey *k)
{
    consumer *c = find_consumer(k);
    if (!c) return ST_NOTFOUND;
    free(c->points); free(c->producers);
    memset(c, 0, sizeof *c);
    return 0;
}

static int request_updates(int producer, regkey *k, u32arr *points, u32arr *errors, int cancel, varr *initial)
{
    consumer *c = find_consumer(k);
    if (!c) return ST_NOTFOUND;
    int bad = 0;
    for (int i = 0; points && i < points->n; i++) {
        int id = (int)points->v[i], st = 0, at = -1;
        for (int j = 0; j < c->nsign; j++) if (c->points[j] == id && c->producers[j] == producer) at = j;
        if (cancel) {
            if (at >= 0) { c->points[at] = c->points[--c->nsign]; c->producers[at] = c->producers[c->nsign]; }
            else st = ST_NOTFOUND;
        } else if (!pt(id)) st = ST_BADSTREAMID;
        else if (at < 0) {
            c->points = realloc(c->points, sizeof(int) * (size_t)(c->nsign + 1));
            c->producers = realloc(c->producers, sizeof(int) * (size_t)(c->nsign + 1));
            c->points[c->nsign] = id; c->producers[c->nsign] = producer; c->nsign++;
        }
        if (errors) PIuint32array_AddValue(errors, (u32)st);
        if (initial) {
            /* the snapshot of each point signed up, as "type TAB event line" */
            pevent e;
            char *text = NULL;
            if (!st && snapshot(id, &e) == 0) {
                char *line = event_to_line(&e);
                text = xmalloc(strlen(line) + 16);
                sprintf(text, "%d\t%s", store_point_type(pt(id)), line);
                free(line);
                pvalue_clear(&e.v);
            }
            var *v = v_str(text ? text : "");
            v->type = VT_BYTES;
            va_add(initial, v);
            free(text);
        }
        if (st) bad = 1;
    }
    return bad ? ST_POINTFAILED : 0;
}

/* the journal entries after the consumer's last one, for the points it signed up for */
static int get_updates(upquery *q)
{
    ev_free(&q->res);
    consumer *c = find_consumer(q->key);
    if (!c) return ST_NOTFOUND;
    char *path = store_path("journal");
    FILE *f = fopen(path, "r");
    free(path);
    char *line = NULL;
    size_t cap = 0;
    int last = c->lastseq;
    while (f && getline(&line, &cap, f) > 0) {
        int seq, id, off = 0;
        char op[16];
        if (sscanf(line, "%d\t%d\t%15s\t%n", &seq, &id, op, &off) < 3 || seq <= c->lastseq) continue;
        if (q->maxcount > 0 && q->res.n >= q->maxcount) break;
        last = seq;
        int wanted = 0;
        for (int j = 0; j < c->nsign; j++) wanted |= c->points[j] == id && (c->producers[j] == q->producer || q->producer == 0);
        if (!wanted) continue;
        point *p = pt(id);
        /* the rest of the line is an event in the archive's format */
        pevent e;
        if (event_from_line(line + off, p ? store_point_type(p) : PT_FLOAT32, &e)) {
            e.pointid = id;
            e.mode = !strcmp(op, "append") ? 0 : !strcmp(op, "insert") ? 1 : !strncmp(op, "replace", 7) ? 2 : 3;
            /* the snapshot changes only with a new latest event or a replaced one */
            int snapshot_change = e.mode == 0 || !strcmp(op, "replacelast");
            if (q->producer != 1 || snapshot_change) ev_add(&q->res, &e);
            pvalue_clear(&e.v);
        }
    }
    free(line);
    if (f) fclose(f);
    c->lastseq = last;
    return 0;
}

API upquery *Update_ConstructQuery(void *producer, regkey *consumer, int clear, int maxcount)
{
    upquery *q = xmalloc(sizeof *q);
    q->producer = producer_of(producer);
    q->key = consumer; q->clear = clear; q->maxcount = maxcount;
    return q;
}
API upquery *Update_ConstructQuery2(void *producer, regkey *consumer, int clear, int maxcount, int maxremove)
{
    (void)maxremove;
    return Update_ConstructQuery(producer, consumer, clear, maxcount);
}
API upquery *Update_ConstructQuery3(void *producer, regkey *consumer, int clear, int qualifier, int flag, int pending)
{
    (void)qualifier; (void)flag; (void)pending;
    return Update_ConstructQuery(producer, consumer, clear, 0);
}
API void Update_DestructQuery(upquery *q) { if (q) { ev_free(&q->res); free(q); } }
/* a new package each time: the caller owns it and frees it with OperationPackage_Destruct */
API pkg *Update_GetOperationPackage(upquery *q) { return q ? package(K_GETUPDATES, q, NULL, NULL, NULL, NULL, NULL) : NULL; }
API int Update_GetResultCount(upquery *q) { return q ? q->res.n : 0; }
/* the kind of change as each producer numbers it (060's EventUpdateTypes): append, insert,
   replace, remove */
API int Update_GetDatabaseFlagAt(upquery *q, int i)
{
    static const int archive[] = { 4, 1, 2, 8 }, timeseries[] = { 2, 16, 32, 64 };
    if (!q || i < 0 || i >= q->res.n) return 0;
    int kind = q->res.e[i].mode;
    return q->producer == 15 ? timeseries[kind] : q->producer == 2 ? archive[kind] : 0;
}
/* each event handed out is the caller's, freed with PIevent_Destruct */
API void Update_GetEventAt(upquery *q, int i, int *id, pevent **e, unsigned char *type)
{
    if (!q || i < 0 || i >= q->res.n) { *id = 0; *e = NULL; *type = 0; return; }
    *id = q->res.e[i].pointid;
    *e = pevent_new();
    copy_event(*e, &q->res.e[i], q->res.e[i].t);
    *type = (unsigned char)q->res.e[i].v.type;
}
API void Update_GetRangeDeleteEventAt(upquery *q, int i, int *id, i64 *start, i64 *end)
{
    int ok = q && i >= 0 && i < q->res.n;
    *id = ok ? q->res.e[i].pointid : 0;
    *start = *end = ok ? q->res.e[i].t : 0;
}
API void Update_GetUpdateSpecifiedEventsAt(upquery *q, int i, int *id, pevent **old, unsigned char *oldtype, pevent **nw, unsigned char *newtype)
{
    Update_GetEventAt(q, i, id, old, oldtype);
    Update_GetEventAt(q, i, id, nw, newtype);
}

/* ---------------------------------------------------------------- packages */

API void OperationPackage_Destruct(pkg *p)
{
    if (!p) return;
    if (p->a[7]) { u32arr *ids = p->a[7]; free(ids->v); free(ids); }
    free(p);
}
API const char *OperationPackage_GetRPCTitle(pkg *p) { (void)p; return "PIInterop stand-in"; }
API const char *OperationPackage_GetRPCMethod(pkg *p)
{
    static char buf[32];
    snprintf(buf, sizeof buf, "op%d", p ? p->kind : 0);
    return buf;
}
API unsigned short OperationPackage_GetRPCMajorVersion(pkg *p) { (void)p; return 1; }

API pkg *OperationPackage_GetTime(vtab *q, vtab *r) { return package(K_TIME, q, r, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPoints(vtab *q, vtab *attrs, int *all, vtab *res, int *blocksize, bookmark *bm)
{
    return package(K_GETPOINTS, q, attrs, all, res, blocksize, bm);
}
API pkg *OperationPackage_CreatePoints(vtab *defs, vtab *res) { return package(K_CREATE, defs, res, 0, 0, 0, 0); }
API pkg *OperationPackage_CreatePoints2(vtab *defs, vtab *res, unsigned char *check) { return package(K_CREATE2, defs, res, check, 0, 0, 0); }
API pkg *OperationPackage_EditPoints(vtab *defs, vtab *res) { return package(K_EDIT, defs, res, 0, 0, 0, 0); }
API pkg *OperationPackage_EditPoints2(vtab *defs, vtab *res, int *check) { return package(K_EDIT2, defs, res, check, 0, 0, 0); }
API pkg *OperationPackage_DeletePoints(vtab *tags, vtab *res) { return package(K_DELETE, tags, res, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPointClasses(void *mask, int *flags, vtab *res) { return package(K_CLASSES, mask, flags, res, 0, 0, 0); }
API pkg *OperationPackage_GetPointSourceTable(int *action, vtab *t) { return package(K_SOURCES, action, t, 0, 0, 0, 0); }
API pkg *OperationPackage_GetStateSets(void *mask, vtab *res, unsigned char *info) { return package(K_GETSETS, mask, res, info, 0, 0, 0); }
API pkg *OperationPackage_CreateOrEditStateSets(vtab *defs, unsigned char *edit, vtab *res) { return package(K_CHSETS, defs, edit, res, 0, 0, 0); }
API pkg *OperationPackage_DeleteStateSet(void *name) { return package(K_DELSET, name, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_RenameStateSet(void *newname, void *oldname) { return package(K_RENSET, newname, oldname, 0, 0, 0, 0); }
API pkg *OperationPackage_GetSnapshotEvents(mquery *q) { return package(K_SNAPSHOTS, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetEndOfStreamEvents(mquery *q) { return package(K_ENDOFSTREAM, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPointsEvent(mquery *q) { return package(K_POINTSEVENT, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPointEvents(aquery *q) { return package(K_POINTEVENTS, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetFilteredEvents(aquery *q) { return package(K_FILTERED, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPlotValues(aquery *q) { return package(K_PLOT, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetArchiveSummaries(vtab *q) { return package(K_SUMMARIES, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetFilteredSummaries(vtab *q) { return package(K_FSUMMARIES, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetSnapshotEvent(lquery *q) { return package(K_SNAPSHOT1, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_GetPointEvent(lquery *q) { return package(K_POINT1, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_DatabaseQuery(vtab *query, vtab *result) { return package(K_DBQUERY, query, result, 0, 0, 0, 0); }

/* annotations travel with their events, so the annotation query already holds its answers */
API pkg *OperationPackage_GetAnnotations(void *q) { return package(K_ANNOTATIONS, q, 0, 0, 0, 0, 0); }
API pkg *OperationPackage_AddSnapshots(varr *events, u32arr *statuses) { return package(K_ADDSNAPSHOTS, events, statuses, 0, 0, 0, 0); }
API pkg *OperationPackage_ReplaceSpecificEvent(int *id, int *mode, evlist *events, u32arr *statuses)
{
    /* the three pointers come from one ReplaceSpecificEventPackage; the first leads to it */
    return package(K_REPLACE, (char *)id - offsetof(replacepkg, streamid), mode, events, statuses, 0, 0);
}
API pkg *OperationPackage_RegisterConsumer(regkey *k, unsigned short *timeout) { return package(K_REGISTER, k, timeout, 0, 0, 0, 0); }
API pkg *OperationPackage_RegisterConsumer2(regkey *k, unsigned short *timeout, unsigned short *flags) { return package(K_REGISTER, k, timeout, flags, 0, 0, 0); }
API pkg *OperationPackage_RegisterConsumerUid(regkey *k, u32 *timeout, unsigned short *persist) { return package(K_REGISTER, k, timeout, persist, 0, 0, 0); }
API pkg *OperationPackage_UnregisterConsumer(regkey *k, unsigned short *type) { return package(K_UNREGISTER, k, type, 0, 0, 0, 0); }
API pkg *OperationPackage_UnregisterConsumer2(regkey *k, unsigned short *type, unsigned short *persist) { return package(K_UNREGISTER, k, type, persist, 0, 0, 0); }
API pkg *OperationPackage_UnregisterConsumerUid(regkey *k, unsigned short *persist) { return package(K_UNREGISTER, k, persist, 0, 0, 0, 0); }
API pkg *OperationPackage_RequestUpdates(void *producer, regkey *k, u32arr *ids, u32arr *flags, unsigned short *flag)
{
    (void)flag;
    return package(K_REQUEST, producer, k, ids, flags, NULL, 0);
}
API pkg *OperationPackage_RequestUpdates2(void *producer, regkey *k, u32arr *ids, u32arr *flags, u32arr *errors, unsigned short *flag)
{
    (void)flag;
    return package(K_REQUEST, producer, k, ids, flags, errors, 0);
}
API pkg *OperationPackage_RequestUpdates3(void *producer, regkey *k, u32arr *ids, u32arr *flags, vtab *options, u32arr *errors, varr *data)
{
    pkg *p = package(K_REQUEST, producer, k, ids, flags, errors, options);
    p->a[6] = data;
    return p;
}

API u32 Update_GetInitialEventsGroupCount(varr *groups) { return groups ? (u32)groups->n : 0; }
API int Update_GetInitialEventsGroupAt(u32arr *ids, u32arr *errors, varr *groups, u32 i, int *id, evlist **group, u32 *size)
{
    *id = ids && i < (u32)ids->n ? (int)ids->v[i] : 0;
    *group = NULL; *size = 0;
    int st = errors && i < (u32)errors->n ? (int)errors->v[i] : 0;
    if (st || !groups || i >= (u32)groups->n || !groups->items[i]->u.s.n) return st ? st : ST_NODATA;
    char *text = xstrdup(groups->items[i]->u.s.p), *tab = strchr(text, '\t');
    evlist *l = xmalloc(sizeof *l);
    pevent e;
    if (tab && event_from_line(tab + 1, atoi(text), &e)) { e.pointid = *id; ev_add(l, &e); pvalue_clear(&e.v); }
    free(text);
    *group = l;
    *size = (u32)l->n;
    return 0;
}
API void Update_GetInitialEventAt(evlist *group, u32 i, pevent **e, unsigned char *type)
{
    if (!group || i >= (u32)group->n) { *e = NULL; *type = 0; return; }
    *e = &group->e[i];
    *type = (unsigned char)group->e[i].v.type;
}
API pkg *OperationPackage_RequestUpdate(void *producer, regkey *k, int *qualifier, int *flag, unsigned short *f)
{
    (void)f;
    u32arr *ids = xmalloc(sizeof *ids);
    PIuint32array_AddValue(ids, (u32)*qualifier);
    pkg *p = package(K_REQUEST, producer, k, ids, flag, NULL, NULL);
    p->a[7] = ids;   /* owned by the package */
    return p;
}
API pkg *OperationPackage_CancelUpdate(void *producer, regkey *k, int *qualifier, int *flag)
{
    u32arr *ids = xmalloc(sizeof *ids);
    PIuint32array_AddValue(ids, (u32)*qualifier);
    pkg *p = package(K_CANCEL, producer, k, ids, flag, NULL, NULL);
    p->a[7] = ids;
    return p;
}
API int SessionManager_FinalizeUpdateConsumer(int session, int context, u32 id, int tid)
{
    (void)session; (void)context; (void)tid;
    regkey k = { NULL, { 0 }, id };
    return unregister_consumer(&k);
}
API int SessionManager_FinalizeUpdateConsumer2(int session, int context, void *name, void *uid, int tid)
{
    (void)session; (void)context; (void)name; (void)uid; (void)tid;
    return 0;
}
API pkg *OperationPackage_CancelUpdates(void *producer, regkey *k, u32arr *ids, u32arr *flags) { return package(K_CANCEL, producer, k, ids, flags, 0, 0); }
API pkg *OperationPackage_GetConsumerSignups(void *producer, regkey *k, u32arr *ids, u32arr *flags) { return package(K_SIGNUPS, producer, k, ids, flags, 0, 0); }


int ops_execute(void *package_ptr, int session)
{
    pkg *p = package_ptr;
    if (!p) return ST_BADARG;
    int writes = p->kind == K_CREATE || p->kind == K_CREATE2 || p->kind == K_EDIT || p->kind == K_EDIT2 ||
                 p->kind == K_DELETE || p->kind == K_CHSETS || p->kind == K_DELSET || p->kind == K_RENSET ||
                 p->kind == K_ADDSNAPSHOTS || p->kind == K_REPLACE || p->kind == K_SOURCES;
    store_lock(writes);
    cache_reset();
    int r = ST_NOTSUPPORTED;
    switch (p->kind) {
    case K_TIME: r = time_op(p->a[0], p->a[1]); break;
    case K_GETPOINTS: r = get_points(p->a[0], p->a[1], p->a[2], p->a[3], p->a[4], p->a[5]); break;
    case K_CREATE: r = create_points(p->a[0], p->a[1], 0); break;
    case K_CREATE2: r = create_points(p->a[0], p->a[1], p->a[2] && *(unsigned char *)p->a[2]); break;
    case K_EDIT: r = edit_points(p->a[0], p->a[1], 0); break;
    case K_EDIT2: r = edit_points(p->a[0], p->a[1], p->a[2] && *(int *)p->a[2]); break;
    case K_DELETE: r = delete_points(p->a[0], p->a[1]); break;
    case K_CLASSES: r = point_classes(pistr_cstr(p->a[0]), p->a[1] ? *(int *)p->a[1] : 0, p->a[2]); break;
    case K_SOURCES: r = point_sources(p->a[0] ? *(int *)p->a[0] : 1, p->a[1]); break;
    case K_GETSETS: r = store_statesets(p->a[1], pistr_cstr(p->a[0]), p->a[2] && *(unsigned char *)p->a[2]); break;
    case K_CHSETS: r = change_sets(p->a[0], p->a[1] && *(unsigned char *)p->a[1], p->a[2]); break;
    case K_DELSET: r = store_delete_stateset(pistr_cstr(p->a[0])); break;
    case K_RENSET: r = store_rename_stateset(pistr_cstr(p->a[0]), pistr_cstr(p->a[1])); break;
    case K_SNAPSHOTS: case K_ENDOFSTREAM: case K_POINTSEVENT: r = multi_query(p->a[0], p->kind); break;
    case K_POINTEVENTS: case K_FILTERED: case K_PLOT: r = archive_query(p->a[0], p->kind); break;
    case K_SUMMARIES: r = summaries(p->a[0], 0); break;
    case K_FSUMMARIES: r = summaries(p->a[0], 1); break;
    case K_SNAPSHOT1: case K_POINT1: r = legacy_query(p->a[0]); break;
    case K_ADDSNAPSHOTS: r = add_snapshots(p->a[0], p->a[1]); break;
    case K_REPLACE: r = replace_specific(p->a[0], p->a[3]); break;
    case K_REGISTER: r = register_consumer(p->a[0]); break;
    case K_UNREGISTER: r = unregister_consumer(p->a[0]); break;
    case K_REQUEST: {
        vtab *options = p->a[5];
        i64 initial = 0;
        var_as_int(vt_get(options, "bInitEv"), &initial);
        r = request_updates(producer_of(p->a[0]), p->a[1], p->a[2], p->a[4], 0, initial ? p->a[6] : NULL);
        break;
    }
    case K_CANCEL: r = request_updates(producer_of(p->a[0]), p->a[1], p->a[2], NULL, 1, NULL); break;
    case K_SIGNUPS: {
            consumer *c = find_consumer(p->a[1]);
        r = c ? 0 : ST_NOTFOUND;
        for (int i = 0; c && i < c->nsign; i++) {
            if (p->a[2]) PIuint32array_AddValue(p->a[2], (u32)c->points[i]);
            if (p->a[3]) PIuint32array_AddValue(p->a[3], (u32)c->producers[i]);
        }
        break;
    }
    case K_GETUPDATES: r = get_updates(p->a[0]); break;
    case K_ANNOTATIONS: r = 0; break;
    case K_DBQUERY:
        /* the one database query answered: the server schema (see session.c) */
        if (vt_get(p->a[0], "schema") && p->a[1]) {
            vtab *schema = session_schema(session), *result = p->a[1];
            for (int i = 0; i < schema->n; i++) vt_put(result, schema->keys[i], var_copy(schema->vals[i]));
            vt_free(schema);
            r = 0;
        }
        break;
    }
    cache_reset();
    store_unlock();
    return r;
}
