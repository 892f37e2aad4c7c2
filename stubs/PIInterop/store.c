/*
 * Stand-in for the data-archive server's point table and archive behind "PIInterop": a store of
 * plain text files on this machine, shared by every process that loads the library.
 *
 *   $PIINTEROP_STORE (default: $XDG_DATA_HOME or ~/.local/share, then /PIInterop)
 *     <server>/points/<id>.pt    one attribute a line: name TAB type TAB value
 *     <server>/points/<id>.dat   one event a line, in time order: ticks TAB flags TAB kind TAB value [TAB annotation]
 *     <server>/digitalsets       one state set a line: id TAB name TAB state TAB state ...
 *     <server>/users             explicit logins, one "name:password" a line (piadmin with no password at first)
 *     <server>/nextid, seq       counters; journal: one line per written event, read by update signups
 *     <server>/.lock             flock'ed around every operation (shared to read, exclusive to write)
 */
#include "PIInterop.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <ctype.h>
#include <errno.h>
#include <unistd.h>
#include <fcntl.h>
#include <dirent.h>
#include <pthread.h>
#include <sys/file.h>
#include <sys/stat.h>

/* the attributes of the classic point class, in 060's StreamAttributes order */
const char *attr_names[NATTR] = {
    "pointid", "recno", "ptclassid", "ptclassrev", "ptclassname", "tag", "newtag", "ptowner", "ptgroup",
    "ptaccess", "ptsecurity", "dataowner", "datagroup", "dataaccess", "datasecurity", "digitalset",
    "excdevpercent", "compdevpercent", "sourcetag", "descriptor", "exdesc", "typicalvalue", "engunits",
    "zero", "span", "pointtype", "pointsource", "scan", "excmin", "excmax", "excdev", "shutdown",
    "archiving", "compressing", "step", "compmin", "compmax", "compdev", "creationdate", "creator",
    "changedate", "changer", "displaydigits", "location1", "location2", "location3", "location4",
    "location5", "filtercode", "squareroot", "totalcode", "convers", "srcptid", "instrumenttag",
    "userint1", "userint2", "userreal1", "userreal2", "future"
};
const int attr_types[NATTR] = {
    VT_UINT32, VT_UINT32, VT_UINT32, VT_UINT32, VT_STRING, VT_STRING, VT_STRING, VT_STRING, VT_STRING,
    VT_STRING, VT_STRING, VT_STRING, VT_STRING, VT_STRING, VT_STRING, VT_STRING,
    VT_SINGLE, VT_SINGLE, VT_STRING, VT_STRING, VT_STRING, VT_SINGLE, VT_STRING,
    VT_SINGLE, VT_SINGLE, VT_UINT8, VT_STRING, VT_INT8, VT_UINT16, VT_UINT32, VT_SINGLE, VT_INT8,
    VT_INT8, VT_INT8, VT_INT8, VT_UINT16, VT_UINT32, VT_SINGLE, VT_TIMESTAMP, VT_STRING,
    VT_TIMESTAMP, VT_STRING, VT_INT8, VT_INT32, VT_INT32, VT_INT32, VT_INT32,
    VT_INT32, VT_INT16, VT_INT16, VT_INT16, VT_SINGLE, VT_INT32, VT_STRING,
    VT_INT32, VT_INT32, VT_SINGLE, VT_SINGLE, VT_UINT8
};

int attr_index(const char *name)
{
    if (!name) return -1;
    for (int i = 0; i < NATTR; i++) if (strcasecmp(attr_names[i], name) == 0) return i;
    return -1;
}

/* ---------------------------------------------------------------- paths and locking */

static pthread_mutex_t store_mutex = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static char server_dir[4096 + 520];
static int lock_fd = -1, lock_depth;

static void mkdirs(const char *path)
{
    char tmp[4096];
    snprintf(tmp, sizeof tmp, "%s", path);
    for (char *p = tmp + 1; *p; p++)
        if (*p == '/') { *p = 0; mkdir(tmp, 0755); *p = '/'; }
    mkdir(tmp, 0755);
}

static const char *store_root(void)
{
    static char root[4096];
    const char *env = getenv("PIINTEROP_STORE");
    if (env && *env) snprintf(root, sizeof root, "%s", env);
    else {
        const char *xdg = getenv("XDG_DATA_HOME"), *home = getenv("HOME");
        if (xdg && *xdg) snprintf(root, sizeof root, "%s/PIInterop", xdg);
        else snprintf(root, sizeof root, "%s/.local/share/PIInterop", home && *home ? home : "/tmp");
    }
    return root;
}

char *store_path(const char *sub)
{
    char *p = xmalloc(strlen(server_dir) + strlen(sub) + 2);
    sprintf(p, "%s/%s", server_dir, sub);
    return p;
}

/* the server's folder: its name in lower case, with path separators replaced */
void store_set_server(const char *server)
{
    char name[512];
    int j = 0;
    for (int i = 0; server && server[i] && j < (int)sizeof name - 1; i++) {
        char c = (char)tolower((unsigned char)server[i]);
        name[j++] = (c == '/' || c == '\\' || c == ':') ? '_' : c;
    }
    name[j] = 0;
    if (!j || strcmp(name, ".") == 0 || strcmp(name, "..") == 0) strcpy(name, "localhost");
    snprintf(server_dir, sizeof server_dir, "%s/%s", store_root(), name);
    char *points = store_path("points");
    mkdirs(points);
    free(points);
    char *users = store_path("users");
    if (access(users, F_OK) != 0) {
        FILE *f = fopen(users, "w");
        if (f) { fputs("piadmin:\n", f); fclose(f); }
    }
    free(users);
}

void store_lock(int exclusive)
{
    pthread_mutex_lock(&store_mutex);
    if (lock_depth++ == 0) {
        char *p = store_path(".lock");
        lock_fd = open(p, O_RDWR | O_CREAT, 0644);
        free(p);
        if (lock_fd >= 0) while (flock(lock_fd, exclusive ? LOCK_EX : LOCK_SH) != 0 && errno == EINTR) {}
    }
}

void store_unlock(void)
{
    if (--lock_depth == 0 && lock_fd >= 0) { flock(lock_fd, LOCK_UN); close(lock_fd); lock_fd = -1; }
    pthread_mutex_unlock(&store_mutex);
}

/* ---------------------------------------------------------------- text encoding */

static void put_escaped(FILE *f, const char *s, int n)
{
    for (int i = 0; i < n; i++) {
        unsigned char c = (unsigned char)s[i];
        if (c == '\\') fputs("\\\\", f);
        else if (c == '\t') fputs("\\t", f);
        else if (c == '\n') fputs("\\n", f);
        else if (c == '\r') fputs("\\r", f);
        else if (c == 0) fputs("\\0", f);
        else fputc(c, f);
    }
}

static char *unescape(const char *s, int *len)
{
    char *r = xmalloc(strlen(s) + 1);
    int j = 0;
    for (int i = 0; s[i]; i++) {
        if (s[i] == '\\' && s[i + 1]) {
            i++;
            r[j++] = s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i] == '0' ? 0 : s[i];
        } else r[j++] = s[i];
    }
    r[j] = 0;
    if (len) *len = j;
    return r;
}

static void put_hex(FILE *f, const char *s, int n)
{
    for (int i = 0; i < n; i++) fprintf(f, "%02x", (unsigned char)s[i]);
}

static char *unhex(const char *s, int *len)
{
    int n = (int)strlen(s) / 2;
    char *r = xmalloc((size_t)n + 1);
    for (int i = 0; i < n; i++) { unsigned x; sscanf(s + 2 * i, "%2x", &x); r[i] = (char)x; }
    *len = n;
    return r;
}

/* splits a line at tabs in place */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    char *p = line;
    size_t l = strlen(p);
    while (l && (p[l - 1] == '\n' || p[l - 1] == '\r')) p[--l] = 0;
    fields[n++] = p;
    while (n < max && (p = strchr(p, '\t'))) { *p++ = 0; fields[n++] = p; }
    return n;
}

static void put_var(FILE *f, const var *v)
{
    fprintf(f, "%d\t", v->type);
    switch (v->type) {
    case VT_SINGLE: case VT_DOUBLE: fprintf(f, "%.17g", v->u.d); break;
    case VT_UINT64: fprintf(f, "%llu", (unsigned long long)v->u.u); break;
    case VT_STRING: put_escaped(f, v->u.s.p, v->u.s.n); break;
    case VT_BYTES: case VT_GUID: put_hex(f, v->u.s.p, v->u.s.n); break;
    case VT_STATE: fprintf(f, "%d,%d", v->u.ds.set, v->u.ds.state); break;
    case VT_NULL: case VT_ARRAY: case VT_VT: case VT_VTT: case VT_QUERY: case VT_VERSION: break;
    default: fprintf(f, "%lld", (long long)v->u.i); break;
    }
}

static var *get_var(const char *type, const char *text)
{
    var *v = var_new(atoi(type));
    switch (v->type) {
    case VT_SINGLE: case VT_DOUBLE: v->u.d = strtod(text, NULL); break;
    case VT_UINT64: v->u.u = strtoull(text, NULL, 10); break;
    case VT_STRING: v->u.s.p = unescape(text, &v->u.s.n); break;
    case VT_BYTES: case VT_GUID: v->u.s.p = unhex(text, &v->u.s.n); break;
    case VT_STATE: sscanf(text, "%d,%d", &v->u.ds.set, &v->u.ds.state); break;
    case VT_NULL: case VT_ARRAY: case VT_VT: case VT_VTT: case VT_QUERY: case VT_VERSION: v->type = VT_NULL; break;
    default: v->u.i = strtoll(text, NULL, 10); break;
    }
    return v;
}

static char *read_line(FILE *f)
{
    size_t cap = 0;
    char *line = NULL;
    if (getline(&line, &cap, f) < 0) { free(line); return NULL; }
    return line;
}

/* writes a file through a temporary, so readers never see half of it */
static FILE *open_tmp(const char *path, char **tmp)
{
    *tmp = xmalloc(strlen(path) + 32);
    sprintf(*tmp, "%s.%d.tmp", path, (int)getpid());
    return fopen(*tmp, "w");
}

static int close_tmp(FILE *f, const char *path, char *tmp)
{
    int ok = fflush(f) == 0 && fsync(fileno(f)) == 0;
    fclose(f);
    ok = ok && rename(tmp, path) == 0;
    if (!ok) unlink(tmp);
    free(tmp);
    return ok ? 0 : ST_ERROR;
}

static int read_counter(const char *name, int first)
{
    char *p = store_path(name);
    FILE *f = fopen(p, "r");
    int v = first;
    if (f) { if (fscanf(f, "%d", &v) != 1) v = first; fclose(f); }
    f = fopen(p, "w");
    if (f) { fprintf(f, "%d\n", v + 1); fclose(f); }
    free(p);
    return v;
}

/* ---------------------------------------------------------------- points */

static void load_point(point *p, const char *path)
{
    FILE *f = fopen(path, "r");
    p->attrs = vt_new();
    if (!f) return;
    char *line, *fld[3];
    while ((line = read_line(f))) {
        if (split(line, fld, 3) == 3) vt_put(p->attrs, fld[0], get_var(fld[1], fld[2]));
        free(line);
    }
    fclose(f);
}

pointlist store_points(void)
{
    pointlist l = { 0, NULL };
    char *dir = store_path("points");
    DIR *d = opendir(dir);
    struct dirent *e;
    int cap = 0;
    while (d && (e = readdir(d))) {
        int id;
        char rest[16];
        if (sscanf(e->d_name, "%d.%15s", &id, rest) != 2 || strcmp(rest, "pt") != 0) continue;
        if (l.n == cap) { cap = cap ? cap * 2 : 32; l.p = realloc(l.p, sizeof(point) * (size_t)cap); }
        char *path = xmalloc(strlen(dir) + 64);
        sprintf(path, "%s/%s", dir, e->d_name);
        l.p[l.n].id = id;
        load_point(&l.p[l.n], path);
        free(path);
        l.n++;
    }
    if (d) closedir(d);
    free(dir);
    /* in point id order */
    for (int i = 1; i < l.n; i++)
        for (int j = i; j > 0 && l.p[j - 1].id > l.p[j].id; j--) { point t = l.p[j]; l.p[j] = l.p[j - 1]; l.p[j - 1] = t; }
    return l;
}

void pointlist_free(pointlist *l)
{
    for (int i = 0; i < l->n; i++) vt_free(l->p[i].attrs);
    free(l->p);
    l->p = NULL; l->n = 0;
}

point *store_find_id(pointlist *l, int id)
{
    for (int i = 0; i < l->n; i++) if (l->p[i].id == id) return &l->p[i];
    return NULL;
}

point *store_find_name(pointlist *l, const char *name)
{
    for (int i = 0; i < l->n; i++) {
        const char *tag = var_as_cstr(vt_get(l->p[i].attrs, "tag"));
        if (tag && name && strcasecmp(tag, name) == 0) return &l->p[i];
    }
    return NULL;
}

int store_point_type(const point *p)
{
    i64 t = PT_FLOAT32;
    var_as_int(vt_get(p->attrs, "pointtype"), &t);
    return (int)t;
}

int store_step(const point *p)
{
    i64 s = 0;
    var_as_int(vt_get(p->attrs, "step"), &s);
    return s != 0;
}

int store_save_point(point *p)
{
    char name[64];
    snprintf(name, sizeof name, "points/%d.pt", p->id);
    char *path = store_path(name), *tmp;
    FILE *f = open_tmp(path, &tmp);
    if (!f) { free(path); free(tmp); return ST_ERROR; }
    for (int i = 0; i < p->attrs->n; i++) {
        put_escaped(f, p->attrs->keys[i], (int)strlen(p->attrs->keys[i]));
        fputc('\t', f);
        put_var(f, p->attrs->vals[i]);
        fputc('\n', f);
    }
    int r = close_tmp(f, path, tmp);
    free(path);
    return r;
}

/* a value of the attribute's own type, or NULL when it cannot be converted */
static var *coerce_attr(int type, const var *v)
{
    i64 i; double d;
    if (type == VT_STRING) {
        if (v->type == VT_STRING) return var_copy(v);
        char buf[64];
        if (var_as_double(v, &d)) { snprintf(buf, sizeof buf, "%.15g", d); return v_str(buf); }
        return NULL;
    }
    if (type == VT_SINGLE || type == VT_DOUBLE) {
        if (!var_as_double(v, &d)) return NULL;
        var *r = var_new(type); r->u.d = type == VT_SINGLE ? (float)d : d; return r;
    }
    if (!var_as_int(v, &i)) return NULL;
    var *r = var_new(type);
    r->u.i = i;
    return r;
}

static int set_attrs(point *p, vtab *def, vtab *errors, const char *name)
{
    int bad = 0;
    vtab *perr = vt_new();
    for (int i = 0; i < def->n; i++) {
        const char *key = def->keys[i];
        int a = attr_index(key);
        const char *an = a >= 0 ? attr_names[a] : "";
        if (!strcmp(an, "pointid") || !strcmp(an, "recno") || !strcmp(an, "creationdate") || !strcmp(an, "creator") ||
            !strcmp(an, "changedate") || !strcmp(an, "changer")) continue;            /* kept by the server */
        if (!strcmp(an, "newtag")) {                                                   /* renames the point */
            const char *nt = var_as_cstr(def->vals[i]);
            if (!nt || !*nt) { vt_put(perr, key, v_status(ST_BADARG)); bad = 1; continue; }
            pointlist all = store_points();
            point *other = store_find_name(&all, nt);
            int clash = other && other->id != p->id;
            pointlist_free(&all);
            if (clash) { vt_put(perr, key, v_status(ST_TAGEXISTS)); bad = 1; continue; }
            vt_put(p->attrs, "tag", v_str(nt));
            continue;
        }
        var *v = a >= 0 ? coerce_attr(attr_types[a], def->vals[i]) : var_copy(def->vals[i]);
        if (!v) { vt_put(perr, key, v_status(ST_WRONGTYPE)); bad = 1; continue; }
        if (!strcmp(an, "digitalset") && v->u.s.n && store_stateset_id(v->u.s.p) < 0) {   /* the set must exist */
            var_free(v); vt_put(perr, key, v_status(ST_SETNOTFOUND)); bad = 1; continue;
        }
        vt_put(p->attrs, a >= 0 ? attr_names[a] : key, v);
    }
    if (bad && errors) vt_put(errors, name, v_vt(perr)); else vt_free(perr);
    return bad;
}

static const char *os_user(void)
{
    const char *u = getenv("USER");
    return u && *u ? u : "piadmin";
}

/* the classic point class: every attribute with its default (the point's own ones included) */
vtab *store_class_defaults(const char *name, int id)
{
    vtab *attrs = vt_new();
    i64 now = now_ticks();
    const char *sec = "piadmin: A(r,w) | piadmins: A(r,w) | PIWorld: A(r)";
    struct { const char *n; var *v; } defaults[] = {
        { "pointid", v_uint32((u32)id) }, { "recno", v_uint32((u32)id) }, { "ptclassid", v_uint32(1) },
        { "ptclassrev", v_uint32(1) }, { "ptclassname", v_str("classic") }, { "tag", v_str(name) },
        { "ptowner", v_str("piadmin") }, { "ptgroup", v_str("piadmins") }, { "ptaccess", v_str("o:rw g:rw w:r") },
        { "ptsecurity", v_str(sec) }, { "dataowner", v_str("piadmin") }, { "datagroup", v_str("piadmins") },
        { "dataaccess", v_str("o:rw g:rw w:r") }, { "datasecurity", v_str(sec) }, { "digitalset", v_str("") },
        { "excdevpercent", v_double(0) }, { "compdevpercent", v_double(0) }, { "sourcetag", v_str("") },
        { "descriptor", v_str("") }, { "exdesc", v_str("") }, { "typicalvalue", v_double(50) },
        { "engunits", v_str("") }, { "zero", v_double(0) }, { "span", v_double(100) },
        { "pointtype", v_uint8(PT_FLOAT32) }, { "pointsource", v_str("L") }, { "scan", v_int8(1) },
        { "excmin", v_int32(0) }, { "excmax", v_uint32(600) }, { "excdev", v_double(0) }, { "shutdown", v_int8(1) },
        { "archiving", v_int8(1) }, { "compressing", v_int8(1) }, { "step", v_int8(0) }, { "compmin", v_int32(0) },
        { "compmax", v_uint32(28800) }, { "compdev", v_double(0) }, { "creationdate", v_ts(now) },
        { "creator", v_str(os_user()) }, { "changedate", v_ts(now) }, { "changer", v_str(os_user()) },
        { "displaydigits", v_int8(-5) }, { "location1", v_int32(0) }, { "location2", v_int32(0) },
        { "location3", v_int32(0) }, { "location4", v_int32(0) }, { "location5", v_int32(0) },
        { "filtercode", v_int32(0) }, { "squareroot", v_int32(0) }, { "totalcode", v_int32(0) },
        { "convers", v_double(1) }, { "srcptid", v_int32(0) }, { "instrumenttag", v_str("") },
        { "userint1", v_int32(0) }, { "userint2", v_int32(0) }, { "userreal1", v_double(0) },
        { "userreal2", v_double(0) }, { "future", v_uint8(0) },
    };
    for (size_t i = 0; i < sizeof defaults / sizeof *defaults; i++) {
        int a = attr_index(defaults[i].n);
        vt_put(attrs, defaults[i].n, coerce_attr(attr_types[a], defaults[i].v));
        var_free(defaults[i].v);
    }
    return attrs;
}

int store_create_point(vtab *def, const char *name, vtab *errors, int *newid)
{
    pointlist all = store_points();
    int exists = store_find_name(&all, name) != NULL;
    pointlist_free(&all);
    if (exists) {
        vtab *perr = vt_new();
        vt_put(perr, "tag", v_status(ST_TAGEXISTS));
        vt_put(errors, name, v_vt(perr));
        return ST_TAGEXISTS;
    }
    point p;
    p.id = read_counter("nextid", 1);
    p.attrs = store_class_defaults(name, p.id);
    int bad = set_attrs(&p, def, errors, name);
    int r = bad ? ST_POINTFAILED : store_save_point(&p);
    vt_free(p.attrs);
    if (r == 0 && newid) *newid = p.id;
    return r;
}

int store_edit_point(point *p, vtab *def, vtab *errors)
{
    const char *tag = var_as_cstr(vt_get(p->attrs, "tag"));
    char *name = xstrdup(tag ? tag : "");
    int bad = set_attrs(p, def, errors, name);
    free(name);
    if (bad) return ST_POINTFAILED;
    vt_put(p->attrs, "changedate", v_ts(now_ticks()));
    vt_put(p->attrs, "changer", v_str(os_user()));
    return store_save_point(p);
}

int store_delete_point(int id)
{
    char name[64];
    snprintf(name, sizeof name, "points/%d.pt", id);
    char *p = store_path(name);
    int r = unlink(p) == 0 ? 0 : ST_BADSTREAMID;
    free(p);
    snprintf(name, sizeof name, "points/%d.dat", id);
    p = store_path(name);
    unlink(p);
    free(p);
    return r;
}

/* ---------------------------------------------------------------- events */

static void put_event(FILE *f, const pevent *e)
{
    const pvalue *v = &e->v;
    fprintf(f, "%lld\t%d%d\t", (long long)e->t, v->questionable, v->substituted);
    if (v->isstate) fprintf(f, "d\t%d,%d", v->set, v->state);
    else switch (v->type) {
    case PT_INT16: case PT_INT32: fprintf(f, "i\t%lld", (long long)v->i); break;
    case PT_TIMESTAMP: fprintf(f, "t\t%lld", (long long)v->i); break;
    case PT_FLOAT16: case PT_FLOAT32: case PT_FLOAT64: fprintf(f, "f\t%.17g", v->d); break;
    case PT_STRING: fputs("s\t", f); put_escaped(f, v->s.p ? v->s.p : "", v->s.n); break;
    case PT_BLOB: fputs("b\t", f); put_hex(f, v->s.p, v->s.n); break;
    default: fputs("n\t", f); break;
    }
    if (v->annotation) { fputc('\t', f); put_var(f, v->annotation); }
    fputc('\n', f);
}

int event_from_line(char *line, int ptype, pevent *e)
{
    char *fld[6];
    int n = split(line, fld, 6);
    if (n < 4) return 0;
    memset(e, 0, sizeof *e);
    e->t = strtoll(fld[0], NULL, 10);
    pvalue *v = &e->v;
    v->type = ptype;
    v->questionable = fld[1][0] == '1';
    v->substituted = fld[1][1] == '1';
    switch (fld[2][0]) {
    case 'd': v->isstate = 1; sscanf(fld[3], "%d,%d", &v->set, &v->state); break;
    case 'i': case 't': v->i = strtoll(fld[3], NULL, 10); v->d = (double)v->i; break;
    case 'f': v->d = strtod(fld[3], NULL); v->i = (i64)v->d; break;
    case 's': v->s.p = unescape(fld[3], &v->s.n); break;
    case 'b': v->s.p = unhex(fld[3], &v->s.n); break;
    }
    if (n >= 6) v->annotation = get_var(fld[4], fld[5]);
    return 1;
}

/* one event in the archive's line format, as a new string */
char *event_to_line(const pevent *e)
{
    char *buf = NULL;
    size_t n = 0;
    FILE *f = open_memstream(&buf, &n);
    if (!f) return xstrdup("");
    put_event(f, e);
    fclose(f);
    return buf;
}

static int point_type_of(int id)
{
    char name[64];
    snprintf(name, sizeof name, "points/%d.pt", id);
    char *path = store_path(name);
    point p = { id, NULL };
    load_point(&p, path);
    int t = vt_index(p.attrs, "pointtype") >= 0 ? store_point_type(&p) : PT_FLOAT32;
    vt_free(p.attrs);
    free(path);
    return t;
}

evlist store_events(int id)
{
    evlist l = { 0, 0, NULL };
    char name[64];
    snprintf(name, sizeof name, "points/%d.dat", id);
    char *path = store_path(name);
    FILE *f = fopen(path, "r");
    free(path);
    if (!f) return l;
    int ptype = point_type_of(id);
    char *line;
    pevent e;
    while ((line = read_line(f))) {
        if (event_from_line(line, ptype, &e)) {
            if (l.n == l.cap) { l.cap = l.cap ? l.cap * 2 : 64; l.e = realloc(l.e, sizeof(pevent) * (size_t)l.cap); }
            e.pointid = id;
            l.e[l.n++] = e;
        }
        free(line);
    }
    fclose(f);
    return l;
}

int store_write_events(int id, evlist *l)
{
    char name[64];
    snprintf(name, sizeof name, "points/%d.dat", id);
    char *path = store_path(name), *tmp;
    FILE *f = open_tmp(path, &tmp);
    if (!f) { free(path); free(tmp); return ST_ERROR; }
    for (int i = 0; i < l->n; i++) put_event(f, &l->e[i]);
    int r = close_tmp(f, path, tmp);
    free(path);
    return r;
}

int store_next_seq(void) { return read_counter("seq", 1); }

/* one line per change: seq TAB point id TAB operation TAB event */
void store_journal(int id, const char *op, const pevent *e)
{
    int seq = store_next_seq();
    char *path = store_path("journal");
    FILE *f = fopen(path, "a");
    free(path);
    if (!f) return;
    fprintf(f, "%d\t%d\t%s\t", seq, id, op);
    put_event(f, e);
    fclose(f);
}

/* ---------------------------------------------------------------- digital state sets */

typedef struct { int id; char *name; varr *states; } sset;

static int load_sets(sset **out)
{
    char *path = store_path("digitalsets");
    FILE *f = fopen(path, "r");
    free(path);
    int n = 0, cap = 0;
    sset *s = NULL;
    char *line;
    while (f && (line = read_line(f))) {
        char *fld[1024];
        int k = split(line, fld, 1024);
        if (k >= 2) {
            if (n == cap) { cap = cap ? cap * 2 : 8; s = realloc(s, sizeof(sset) * (size_t)cap); }
            s[n].id = atoi(fld[0]);
            s[n].name = unescape(fld[1], NULL);
            s[n].states = va_new();
            for (int i = 2; i < k; i++) { int len; char *t = unescape(fld[i], &len); va_add(s[n].states, v_strn(t, len)); free(t); }
            n++;
        }
        free(line);
    }
    if (f) fclose(f);
    *out = s;
    return n;
}

static int save_sets(sset *s, int n)
{
    char *path = store_path("digitalsets"), *tmp;
    FILE *f = open_tmp(path, &tmp);
    if (!f) { free(path); free(tmp); return ST_ERROR; }
    for (int i = 0; i < n; i++) {
        fprintf(f, "%d\t", s[i].id);
        put_escaped(f, s[i].name, (int)strlen(s[i].name));
        for (int j = 0; j < s[i].states->n; j++) { fputc('\t', f); put_escaped(f, s[i].states->items[j]->u.s.p, s[i].states->items[j]->u.s.n); }
        fputc('\n', f);
    }
    int r = close_tmp(f, path, tmp);
    free(path);
    return r;
}

static void free_sets(sset *s, int n)
{
    for (int i = 0; i < n; i++) { free(s[i].name); va_free(s[i].states); }
    free(s);
}

/* the system set (id 0) holds the states the archive itself reports */
static const char *system_states[] = { "Bad Input", "Calc Failed", "No Data", "Pt Created", "Shutdown", "Filtered" };
static const int system_codes[] = { 211, 246, 248, 251, 254, 255 };

/* a set's names only: { name: id }; with its states: { "0": state, "1": state, ... } */
static vtab *set_table(int id, const char *name, varr *states, int infoonly)
{
    vtab *t = vt_new();
    if (infoonly) { vt_put(t, name, v_int32(id)); return t; }
    for (int i = 0; states && i < states->n; i++) {
        char key[16];
        snprintf(key, sizeof key, "%d", i);
        vt_put(t, key, var_copy(states->items[i]));
    }
    return t;
}

int store_statesets(vtab *out, const char *mask, int infoonly)
{
    if (wildmatch(mask && *mask ? mask : "*", "SYSTEM")) {
        varr *sys = va_new();
        int max = 0;
        for (size_t i = 0; i < sizeof system_codes / sizeof *system_codes; i++) if (system_codes[i] > max) max = system_codes[i];
        for (int c = 0; c <= max; c++) {
            const char *nm = "";
            for (size_t i = 0; i < sizeof system_codes / sizeof *system_codes; i++) if (system_codes[i] == c) nm = system_states[i];
            va_add(sys, v_str(nm));
        }
        vt_put(out, "SYSTEM", v_vt(set_table(0, "SYSTEM", sys, infoonly)));
        va_free(sys);
    }
    sset *s;
    int n = load_sets(&s);
    for (int i = 0; i < n; i++)
        if (wildmatch(mask && *mask ? mask : "*", s[i].name))
            vt_put(out, s[i].name, v_vt(set_table(s[i].id, s[i].name, s[i].states, infoonly)));
    free_sets(s, n);
    return out->n ? 0 : ST_SETNOTFOUND;
}

int store_stateset_id(const char *name)
{
    if (!name) return -1;
    if (strcasecmp(name, "SYSTEM") == 0) return 0;
    sset *s;
    int n = load_sets(&s), id = -1;
    for (int i = 0; i < n; i++) if (strcasecmp(s[i].name, name) == 0) id = s[i].id;
    free_sets(s, n);
    return id;
}

int store_set_stateset(const char *name, varr *states, int edit)
{
    sset *s;
    int n = load_sets(&s), found = -1, maxid = 0;
    for (int i = 0; i < n; i++) {
        if (strcasecmp(s[i].name, name) == 0) found = i;
        if (s[i].id > maxid) maxid = s[i].id;
    }
    int r = 0;
    if (strcasecmp(name, "SYSTEM") == 0 || (edit && found < 0)) r = edit ? ST_SETNOTFOUND : ST_SETEXISTS;
    else if (!edit && found >= 0) r = ST_SETEXISTS;
    else {
        varr *copy = va_new();
        for (int i = 0; states && i < states->n; i++) {
            const char *t = var_as_cstr(states->items[i]);
            va_add(copy, v_str(t ? t : ""));
        }
        if (found >= 0) { va_free(s[found].states); s[found].states = copy; }
        else {
            s = realloc(s, sizeof(sset) * (size_t)(n + 1));
            s[n].id = maxid + 1; s[n].name = xstrdup(name); s[n].states = copy;
            n++;
        }
        r = save_sets(s, n);
    }
    free_sets(s, n);
    return r;
}

int store_delete_stateset(const char *name)
{
    sset *s;
    int n = load_sets(&s), r = ST_SETNOTFOUND;
    for (int i = 0; i < n; i++)
        if (strcasecmp(s[i].name, name) == 0) {
            free(s[i].name); va_free(s[i].states);
            memmove(s + i, s + i + 1, sizeof(sset) * (size_t)(n - i - 1));
            n--;
            r = save_sets(s, n);
            break;
        }
    free_sets(s, n);
    return r;
}

int store_rename_stateset(const char *newname, const char *oldname)
{
    sset *s;
    int n = load_sets(&s), r = ST_SETNOTFOUND;
    for (int i = 0; i < n; i++) if (strcasecmp(s[i].name, newname) == 0) r = ST_SETEXISTS;
    if (r != ST_SETEXISTS)
        for (int i = 0; i < n; i++)
            if (strcasecmp(s[i].name, oldname) == 0) { free(s[i].name); s[i].name = xstrdup(newname); r = save_sets(s, n); break; }
    free_sets(s, n);
    return r;
}

/* ---------------------------------------------------------------- logins */

int store_check_login(const char *user, const char *password)
{
    char *path = store_path("users");
    FILE *f = fopen(path, "r");
    free(path);
    int ok = 0;
    char *line;
    while (f && !ok && (line = read_line(f))) {
        char *colon = strchr(line, ':');
        if (colon) {
            *colon = 0;
            char *pw = colon + 1;
            size_t l = strlen(pw);
            while (l && (pw[l - 1] == '\n' || pw[l - 1] == '\r')) pw[--l] = 0;
            ok = strcasecmp(line, user ? user : "") == 0 && strcmp(pw, password ? password : "") == 0;
        }
        free(line);
    }
    if (f) fclose(f);
    return ok ? 0 : ST_BADLOGIN;
}

/* "*" matches any run, "?" one character, without regard to case */
int wildmatch(const char *pat, const char *s)
{
    if (!pat || !s) return 0;
    if (!*pat) return !*s;
    if (*pat == '*') return wildmatch(pat + 1, s) || (*s && wildmatch(pat, s + 1));
    if (!*s) return 0;
    if (*pat == '?' || tolower((unsigned char)*pat) == tolower((unsigned char)*s)) return wildmatch(pat + 1, s + 1);
    return 0;
}
