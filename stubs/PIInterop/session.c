/*
 * Stand-in for the session layer of the native data-archive client library "PIInterop" (see
 * PIInterop.h): the session manager, credentials and login, the server schema (ID, version,
 * collective members), I/O blocks, time and time-zone queries and the small request packages.
 * A session is opened with the store of the named server on this machine (store.c); nothing goes
 * over the network. A server answers only at the hosts it is set to serve: $PIINTEROP_SERVERS lists
 * their names (separated by commas or spaces; empty: no server runs); unset, one server runs on this
 * machine and answers at every name that resolves to it. Any other host gets "no connection", as
 * when nothing listens there.
 */
#include "PIInterop.h"
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <time.h>
#include <unistd.h>
#include <pwd.h>
#include <pthread.h>
#include <strings.h>
#include <netdb.h>
#include <ifaddrs.h>
#include <netinet/in.h>
#include <sys/socket.h>

/* the server version reported: below 3.4.390.16, so 060 keeps the bulk entry points off */
#define SERVER_VERSION "3.4.385.77"

void *PIstring_Null(void);
void *marshal_as_PIstring(const char *b, int n);

/* ---------------------------------------------------------------- credentials */

typedef struct { int trust, sspi, explicit_login; char *user, *password, *domain; } cred;

API cred *Credential_Construct(void) { return xmalloc(sizeof(cred)); }
API void Credential_Destruct(cred *c) { if (c) { free(c->user); free(c->password); free(c->domain); free(c); } }
API void Credential_AddTrust(cred *c) { if (c) c->trust = 1; }
API void Credential_AddSSPI(cred *c, const char *server, int n) { (void)server; (void)n; if (c) c->sspi = 1; }
API void Credential_SetLegacyExplicitLogin(cred *c, const char *user, int un, const char *pw, int pn)
{
    if (!c) return;
    c->explicit_login = 1;
    free(c->user); free(c->password);
    c->user = xstrndup(user, un); c->password = xstrndup(pw, pn);
}
API void Credential_SetSSPILogin(cred *c, const char *server, int sn, const char *user, int un, const char *domain, int dn,
                                 const char *pw, int pn)
{
    (void)server; (void)sn;
    if (!c) return;
    c->sspi = 1;
    free(c->user); free(c->password); free(c->domain);
    c->user = xstrndup(user, un); c->password = xstrndup(pw, pn); c->domain = xstrndup(domain, dn);
}

/* one result per security protocol tried */
typedef struct { int n; struct { unsigned short type; int status; } r[4]; } protores;

API u32 ProtocolResults_GetSize(protores *p) { return p ? (u32)p->n : 0; }
API void ProtocolResults_GetResultAt(protores *p, u32 i, unsigned short *type, int *status, unsigned char *pstatus,
                                     void **credResult, void **details)
{
    int ok = p && i < (u32)p->n;
    *type = ok ? p->r[i].type : 0;
    *status = ok ? p->r[i].status : 0;
    *pstatus = ok && p->r[i].status == 0;
    *credResult = NULL;
    *details = NULL;
}
API void ProtocolResults_Destruct(protores *p) { free(p); }

/* ---------------------------------------------------------------- sessions */

#define MAXSESS 256
typedef struct { int used; char *server; char *user; int port; } session;
static session sessions[MAXSESS];
static pthread_mutex_t sess_mutex = PTHREAD_MUTEX_INITIALIZER;

typedef void (*shutdown_cb)(int session, int producer);
typedef void (*collective_cb)(int session);
typedef struct { int refs; void *callbacks[64]; int ncb; } manager;
static manager the_manager;

int session_valid(int id) { return id > 0 && id < MAXSESS && sessions[id].used; }
const char *session_server(int id) { return session_valid(id) ? sessions[id].server : "localhost"; }
const char *session_user(int id) { return session_valid(id) ? sessions[id].user : "piadmin"; }

static const char *os_user(void)
{
    struct passwd *pw = getpwuid(getuid());
    const char *u = getenv("USER");
    return u && *u ? u : pw ? pw->pw_name : "piadmin";
}

API manager *SessionManager_GetReference(int tid, const char *id, int n)
{
    (void)tid; (void)id; (void)n;
    the_manager.refs++;
    return &the_manager;
}
API int SessionManager_AddApplicationUid(manager *m, const char *id, int n) { (void)m; (void)id; (void)n; return 0; }
static int add_callback(manager *m, void *fn)
{
    if (!m || m->ncb >= 64) return 0;
    m->callbacks[m->ncb++] = fn;
    return m->ncb;
}
API int SessionManager_AddShutdownCallback(manager *m, void *fn, int tid) { (void)tid; return add_callback(m, fn); }
API int SessionManager_AddCollectiveAvailabilityChangeCallback(manager *m, void *fn, int tid) { (void)tid; return add_callback(m, fn); }
API int SessionManager_AddCollectiveStructureChangeCallback(manager *m, void *fn, int tid) { (void)tid; return add_callback(m, fn); }
API void SessionManager_ReleaseReference(manager *m, int tid, int a, int b, int c)
{
    (void)tid;
    if (!m) return;
    int h[3] = { a, b, c };
    for (int i = 0; i < 3; i++) if (h[i] > 0 && h[i] <= m->ncb) m->callbacks[h[i] - 1] = NULL;
    m->refs--;
}

/* a stable ID per server, kept in its store */
static char *server_id(void)
{
    char *path = store_path("serverid");
    FILE *f = fopen(path, "r");
    char buf[64] = { 0 };
    if (f) { if (!fgets(buf, sizeof buf, f)) buf[0] = 0; fclose(f); }
    buf[strcspn(buf, "\r\n")] = 0;
    if (!buf[0]) {
        unsigned char r[16];
        FILE *u = fopen("/dev/urandom", "r");
        if (!u || fread(r, 1, 16, u) != 16) for (int i = 0; i < 16; i++) r[i] = (unsigned char)(rand() ^ time(NULL));
        if (u) fclose(u);
        r[6] = (r[6] & 0x0f) | 0x40; r[8] = (r[8] & 0x3f) | 0x80;
        snprintf(buf, sizeof buf, "%02x%02x%02x%02x-%02x%02x-%02x%02x-%02x%02x-%02x%02x%02x%02x%02x%02x",
                 r[0], r[1], r[2], r[3], r[4], r[5], r[6], r[7], r[8], r[9], r[10], r[11], r[12], r[13], r[14], r[15]);
        f = fopen(path, "w");
        if (f) { fprintf(f, "%s\n", buf); fclose(f); }
    }
    free(path);
    return xstrdup(buf);
}

/* the schema 060 reads the service entity from: one standalone member named as connected */
static vtab *make_schema(const char *server, int port)
{
    char *id = server_id();
    vtab *schema = vt_new();

    vtab *info = vt_new();
    vt_put(info, "serverid", v_str(id));
    vt_put(info, "iscollective", v_bool(0));
    char *install = store_path("");
    vt_put(info, "installpath", v_str(install));
    free(install);
    vt_put(info, "enablewritevalues", v_bool(1));
    vt_put(info, "lastconfigchange", v_ts(now_ticks()));
    vt_put(schema, "serverinfo", v_vt(info));

    vtab *member = vt_new();
    vt_put(member, "serverid", v_str(id));
    vt_put(member, "fqdn", v_str(server));
    vt_put(member, "port", v_int32(port));
    vt_put(member, "role", v_int32(0));
    vt_put(member, "description", v_str("Data archive stand-in on this machine"));
    vtab *members = vt_new();
    vt_put(members, server, v_vt(member));
    vtab *structure = vt_new();
    vt_put(structure, "collectiveid", v_str(id));
    vt_put(structure, "collectivename", v_str(server));
    vt_put(structure, "currentrole", v_str(server));
    vt_put(structure, "description", v_str(""));
    var *mv = v_vt(members); mv->type = VT_VTT;
    vt_put(structure, "members", mv);
    vt_put(schema, "collectivestructure", v_vt(structure));

    vtab *mstatus = vt_new();
    vt_put(mstatus, "version", v_str(SERVER_VERSION));
    vt_put(mstatus, "loadlevel", v_int32(0));
    vtab *statuses = vt_new();
    vt_put(statuses, server, v_vt(mstatus));
    vtab *status = vt_new();
    var *sv = v_vt(statuses); sv->type = VT_VTT;
    vt_put(status, "members", sv);
    vt_put(schema, "collectivestatus", v_vt(status));
    free(id);
    return schema;
}

/* whether an address is one of this machine's: a loopback address or one of its interfaces' */
static int local_address(const struct sockaddr *a, struct ifaddrs *ifs)
{
    if (a->sa_family == AF_INET) {
        const struct in_addr *v4 = &((const struct sockaddr_in *)a)->sin_addr;
        if ((ntohl(v4->s_addr) >> IN_CLASSA_NSHIFT) == IN_LOOPBACKNET) return 1;
        for (struct ifaddrs *i = ifs; i; i = i->ifa_next)
            if (i->ifa_addr && i->ifa_addr->sa_family == AF_INET &&
                ((struct sockaddr_in *)i->ifa_addr)->sin_addr.s_addr == v4->s_addr) return 1;
    } else if (a->sa_family == AF_INET6) {
        const struct in6_addr *v6 = &((const struct sockaddr_in6 *)a)->sin6_addr;
        if (IN6_IS_ADDR_LOOPBACK(v6)) return 1;
        for (struct ifaddrs *i = ifs; i; i = i->ifa_next)
            if (i->ifa_addr && i->ifa_addr->sa_family == AF_INET6 &&
                memcmp(&((struct sockaddr_in6 *)i->ifa_addr)->sin6_addr, v6, sizeof *v6) == 0) return 1;
    }
    return 0;
}

/* whether a server answers at this host name (see the top of this file) */
static int host_served(const char *name)
{
    const char *list = getenv("PIINTEROP_SERVERS");
    if (list) {
        size_t n = strlen(name);
        for (const char *p = list; *p; ) {
            size_t len = strcspn(p, ", \t");
            if (len == n && n && strncasecmp(p, name, n) == 0) return 1;
            p += len;
            p += strspn(p, ", \t");
        }
        return 0;
    }
    char host[256] = { 0 };
    if (gethostname(host, sizeof host - 1) == 0 && strcasecmp(host, name) == 0) return 1;
    struct addrinfo hints = { 0 }, *res = NULL;
    hints.ai_socktype = SOCK_STREAM;
    if (!*name || getaddrinfo(name, NULL, &hints, &res) != 0) return 0;
    struct ifaddrs *ifs = NULL;
    if (getifaddrs(&ifs) != 0) ifs = NULL;
    int local = 0;
    for (struct addrinfo *r = res; r && !local; r = r->ai_next) local = local_address(r->ai_addr, ifs);
    if (ifs) freeifaddrs(ifs);
    freeaddrinfo(res);
    return local;
}

API int SessionManager_CreateSession(manager *m, const char *server, int n, int port, cred *c, int tid, int timeout,
                                     protores **results, int *sessionId, int *contextId, int *isProtected,
                                     int **userToken, void **identities, void **principal, int *authType,
                                     vtab **schema, int *isPre375)
{
    (void)m; (void)tid; (void)timeout;
    char *name = xstrndup(server, n);
    protores *pr = xmalloc(sizeof *pr);
    *results = pr;
    *sessionId = 0; *contextId = 0; *isProtected = 0; *userToken = NULL; *identities = NULL; *principal = NULL;
    *authType = 0; *schema = NULL; *isPre375 = 0;
    if (!host_served(name)) {
        free(name);
        return ST_NOCONNECTION;
    }

    pthread_mutex_lock(&sess_mutex);
    store_set_server(name);
    const char *user = NULL;
    int status = ST_BADLOGIN;
    if (c && c->explicit_login) {
        status = store_check_login(c->user, c->password);
        pr->r[pr->n].type = 3; pr->r[pr->n++].status = status;
        if (status == 0) { user = c->user; *authType = 2; }
    }
    if (status != 0 && c && c->sspi) {
        /* Windows logins map to the account running this process */
        status = 0; user = c->user && *c->user ? c->user : os_user(); *authType = 3;
        pr->r[pr->n].type = 1; pr->r[pr->n++].status = 0;
    }
    if (status != 0 && (!c || c->trust || (!c->explicit_login && !c->sspi))) {
        status = 0; user = os_user(); *authType = 1;
        pr->r[pr->n].type = 2; pr->r[pr->n++].status = 0;
    }
    int id = 0;
    if (status == 0) {
        for (int i = 1; i < MAXSESS; i++) if (!sessions[i].used) { id = i; break; }
        if (!id) status = ST_ERROR;
    }
    if (status == 0) {
        sessions[id].used = 1;
        sessions[id].server = xstrdup(name);
        sessions[id].user = xstrdup(user);
        sessions[id].port = port;
        *sessionId = id;
        *contextId = id;
        *userToken = xmalloc(sizeof(int));
        **userToken = id;
        *identities = marshal_as_PIstring("piadmins|PIWorld", 16);
        *principal = marshal_as_PIstring(user, (int)strlen(user));
        *schema = make_schema(name, port);
    }
    pthread_mutex_unlock(&sess_mutex);
    free(name);
    return status;
}

static int close_session(int id)
{
    pthread_mutex_lock(&sess_mutex);
    int r = ST_NOCONNECTION;
    if (session_valid(id)) {
        free(sessions[id].server); free(sessions[id].user);
        memset(&sessions[id], 0, sizeof sessions[id]);
        r = 0;
    }
    pthread_mutex_unlock(&sess_mutex);
    return r;
}

API int SessionManager_CloseSession(manager *m, int id, int tid) { (void)m; (void)tid; return close_session(id); }
API int SessionManager_CloseContext(manager *m, int id, int ctx, int tid) { (void)m; (void)ctx; (void)tid; return close_session(id); }
API void SessionManager_FinalizeContext(int id, int ctx, int tid) { (void)ctx; (void)tid; close_session(id); }
API int SessionManager_ValidateSession(manager *m, int id, int timeout, int tid)
{
    (void)m; (void)timeout; (void)tid;
    return session_valid(id) ? 0 : ST_NOCONNECTION;
}
API int SessionManager_CheckHealth(manager *m) { (void)m; return 0; }
API int SessionManager_IsConnected(manager *m)
{
    (void)m;
    for (int i = 1; i < MAXSESS; i++) if (sessions[i].used) return 1;
    return 0;
}
API void SessionManager_DestructUserToken(int *token) { free(token); }
API int SessionManager_GetLocalPIMsgSSVersion(manager *m, int *a, int *b, int *c, int *d)
{
    (void)m;
    sscanf(SERVER_VERSION, "%d.%d.%d.%d", a, b, c, d);
    return 0;
}
/* a table of tables asking OperationPackage_DatabaseQuery for the server schema */
API int SessionManager_CreateServerSchemaQuery(vtab **q) { *q = vt_new(); vt_put(*q, "schema", v_vt(vt_new())); return 0; }

vtab *session_schema(int id) { return make_schema(session_server(id), session_valid(id) ? sessions[id].port : 5450); }

/* I/O blocks: an asynchronous block's callback is told the result before the call returns */
typedef void (*iob_cb)(int bypassed, int status);
typedef struct { int async, timeout; iob_cb cb; } iob;
API iob *PIiob_ConstructSync(int timeout) { iob *b = xmalloc(sizeof *b); b->timeout = timeout; return b; }
API iob *PIiob_ConstructAsync(int timeout) { iob *b = PIiob_ConstructSync(timeout); b->async = 1; return b; }
API void PIiob_SetCallback(iob *b, iob_cb cb) { if (b) b->cb = cb; }
API void PIiob_Destruct(iob *b) { free(b); }

static int execute(int id, void *package, iob *b)
{
    int status;
    pthread_mutex_lock(&sess_mutex);
    if (id && !session_valid(id)) status = ST_NOCONNECTION;
    else {
        store_set_server(session_server(id));
        status = ops_execute(package, id);
    }
    pthread_mutex_unlock(&sess_mutex);
    if (b && b->async && b->cb) b->cb(0, status);
    return status;
}

API int SessionManager_RPCSetupAndExecute(manager *m, int id, void *package, iob *b, int *token)
{
    (void)m; (void)token;
    return execute(id, package, b);
}
API int SessionManager_LocalRPCSetupAndExecute(manager *m, void *package, iob *b) { (void)m; return execute(0, package, b); }

/* ---------------------------------------------------------------- server schema */

#define ENTRY(name, table, key) \
    do { var *v_ = vt_get((table), (key)); \
         if (!v_ || (v_->type != VT_VT && v_->type != VT_VTT)) { *entry = NULL; *errkey = (key); return 0; } \
         *entry = v_->u.t; return 1; } while (0)

API int ServerInfo_GetServerInfoPointer(vtab *schema, vtab **entry, const char **errkey) { ENTRY("", schema, "serverinfo"); }
API int ServerInfo_GetCollectiveStructure(vtab *schema, vtab **entry, const char **errkey) { ENTRY("", schema, "collectivestructure"); }
API int ServerInfo_GetCollectiveStatus(vtab *schema, vtab **entry, const char **errkey) { ENTRY("", schema, "collectivestatus"); }
API int ServerInfo_GetCollectiveMemberConfigurations(vtab *t, vtab **entry, const char **errkey) { ENTRY("", t, "members"); }
API int ServerInfo_GetCollectiveMemberStatuses(vtab *t, vtab **entry, const char **errkey) { ENTRY("", t, "members"); }
API vtab *ServerInfo_Get370(vtab *schema) { var *v = vt_get(schema, "serverinfo"); return v ? v->u.t : NULL; }

#define STR(table, key, out) do { var *v_ = vt_get((table), (key)); if (!v_ || v_->type != VT_STRING) { *errkey = (key); return 0; } *(out) = v_->u.s.p; } while (0)
#define INT(table, key, out) do { i64 x_; if (!var_as_int(vt_get((table), (key)), &x_)) { *errkey = (key); return 0; } *(out) = (int)x_; } while (0)

API int ServerInfo_GetServerInfo(vtab *t, const char **id, int *collective, const char **path, int *write, const char **errkey)
{
    *errkey = NULL;
    STR(t, "serverid", id);
    INT(t, "iscollective", collective);
    STR(t, "installpath", path);
    INT(t, "enablewritevalues", write);
    return 1;
}
API int ServerInfo_GetServerInfoPre375(vtab *t, const char **id, const char **path, const char **errkey)
{
    *errkey = NULL;
    STR(t, "serverid", id);
    STR(t, "installpath", path);
    return 1;
}
API int ServerInfo_GetCollectiveConfiguration(vtab *t, const char **id, const char **name, const char **role, const char **errkey)
{
    *errkey = NULL;
    STR(t, "collectiveid", id);
    STR(t, "collectivename", name);
    STR(t, "currentrole", role);
    return 1;
}
API int ServerInfo_GetCollectiveMemberConfiguration(vtab *t, const char **id, const char **fqdn, int *port, int *role,
                                                    const char **description, const char **errkey)
{
    *errkey = NULL;
    STR(t, "serverid", id);
    STR(t, "fqdn", fqdn);
    INT(t, "port", port);
    INT(t, "role", role);
    STR(t, "description", description);
    return 1;
}
API int ServerInfo_GetVersion(vtab *t, const char **version)
{
    var *v = vt_get(t, "version");
    *version = v && v->type == VT_STRING ? v->u.s.p : SERVER_VERSION;
    return v != NULL || vt_get(t, "serverid") != NULL;
}
API int ServerInfo_GetLoadLevel(vtab *t, int *level)
{
    i64 x = 0;
    int ok = var_as_int(vt_get(t, "loadlevel"), &x);
    *level = (int)x;
    return ok;
}
API const char *ServerInfo_GetCollectiveDescription(vtab *t) { return var_as_cstr(vt_get(t, "description")); }
API i64 ServerInfo_GetLastConfigChangeTime(vtab *t, const char **errkey)
{
    var *v = vt_get(t, "lastconfigchange");
    *errkey = v ? NULL : "lastconfigchange";
    return v ? v->u.i : -1;
}

/* ---------------------------------------------------------------- time and time zone */

static int time_query(vtab **q, const char *kind) { *q = vt_new(); vt_put(*q, "query", v_str(kind)); return 0; }
API int TimeQuery_GetTimeQuery(vtab **q) { return time_query(q, "time"); }
API int TimeQuery_GetCoarseTimeQuery(vtab **q) { return time_query(q, "coarsetime"); }
API int TimeQuery_GetTimeZoneQuery(vtab **q) { return time_query(q, "timezone"); }

static long gmtoff_at(time_t t) { struct tm tm; localtime_r(&t, &tm); return tm.tm_gmtoff; }

static void add_rule(varr *rules, time_t t, long before, long stdoff)
{
    /* the wall-clock time the change happens at, in the time before it */
    time_t wall = t + before;
    struct tm tm;
    gmtime_r(&wall, &tm);
    static const int mdays[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    int dim = mdays[tm.tm_mon] + (tm.tm_mon == 1 && (tm.tm_year % 4 == 0));
    int week = tm.tm_mday + 7 > dim ? 5 : (tm.tm_mday - 1) / 7 + 1;
    vtab *r = vt_new();
    vt_put(r, "startyear", v_int32(1970));
    vt_put(r, "endyear", v_int32(2037));
    vt_put(r, "month", v_int32(tm.tm_mon + 1));
    vt_put(r, "week", v_int32(week));
    vt_put(r, "day", v_int32(tm.tm_wday + 1));
    vt_put(r, "minutes", v_int32(tm.tm_hour * 60 + tm.tm_min));
    vt_put(r, "difference", v_int32((int)(-(gmtoff_at(t) - stdoff) / 60)));
    va_add(rules, v_vt(r));
}

/* the zone of this machine, with this year's changes as rules for every year */
static void fill_timezone(vtab *result)
{
    tzset();
    time_t now = time(NULL);
    struct tm tm;
    gmtime_r(&now, &tm);
    tm.tm_mon = 0; tm.tm_mday = 1; tm.tm_hour = 12; tm.tm_min = tm.tm_sec = 0;
    time_t jan = timegm(&tm);
    tm.tm_mon = 6;
    time_t jul = timegm(&tm);
    long ojan = gmtoff_at(jan), ojul = gmtoff_at(jul), stdoff = ojan < ojul ? ojan : ojul;
    varr *rules = va_new();
    if (ojan != ojul) {
        time_t end = jan + 366 * 86400L;
        for (time_t t = jan; t < end; t += 3600) {
            long a = gmtoff_at(t), b = gmtoff_at(t + 3600);
            if (a == b) continue;
            time_t lo = t, hi = t + 3600;
            while (hi - lo > 1) { time_t mid = lo + (hi - lo) / 2; if (gmtoff_at(mid) == a) lo = mid; else hi = mid; }
            add_rule(rules, hi, a, stdoff);
        }
    }
    const char *tz = getenv("TZ");
    vt_put(result, "zonename", v_str(tz && *tz ? tz : tzname[0]));
    vt_put(result, "stdname", v_str(tzname[0]));
    vt_put(result, "dstname", v_str(tzname[1]));
    vt_put(result, "offset", v_int32((int)(-stdoff / 60)));
    vt_put(result, "janstd", v_bool(ojan == stdoff));
    vt_put(result, "rules", v_array(rules));
}

int time_op(vtab *query, vtab *result)
{
    const char *kind = var_as_cstr(vt_get(query, "query"));
    if (!kind || !result) return ST_BADARG;
    if (strcmp(kind, "timezone") == 0) { fill_timezone(result); return 0; }
    i64 t = now_ticks();
    if (strcmp(kind, "coarsetime") == 0) t -= t % 10000000LL;
    else t -= t % 10000LL;
    vt_put(result, "time", v_ts(t));
    return 0;
}

typedef struct { int nrules, janstd, offset; char *zone, *std, *dst; short (*rules)[7]; } tzinfo;

API int PItzinfo_GetFromVT(vtab *t, tzinfo **out)
{
    *out = NULL;
    var *rules = vt_get(t, "rules");
    if (!t || !vt_get(t, "offset")) return ST_BADARG;
    tzinfo *z = xmalloc(sizeof *z);
    i64 x = 0;
    var_as_int(vt_get(t, "offset"), &x); z->offset = (int)x;
    x = 1; var_as_int(vt_get(t, "janstd"), &x); z->janstd = (int)x;
    z->zone = xstrdup(var_as_cstr(vt_get(t, "zonename")));
    z->std = xstrdup(var_as_cstr(vt_get(t, "stdname")));
    z->dst = xstrdup(var_as_cstr(vt_get(t, "dstname")));
    int n = rules && rules->type == VT_ARRAY ? rules->u.a->n : 0;
    z->rules = xmalloc(sizeof(short[7]) * (size_t)(n ? n : 1));
    static const char *keys[7] = { "startyear", "endyear", "month", "week", "day", "minutes", "difference" };
    for (int i = 0; i < n; i++) {
        var *r = rules->u.a->items[i];
        for (int k = 0; k < 7; k++) { x = 0; if (r->type == VT_VT) var_as_int(vt_get(r->u.t, keys[k]), &x); z->rules[i][k] = (short)x; }
    }
    z->nrules = n;
    *out = z;
    return 0;
}
API int PItzinfo_LoadFromFile(const char *path, int n, tzinfo **out) { (void)path; (void)n; *out = NULL; return ST_NOTSUPPORTED; }
API int PItzinfo_GetFromBlob(vtab *t, tzinfo **out) { return PItzinfo_GetFromVT(t, out); }
API void PItzinfo_GetDetails(tzinfo *z, unsigned short *count, int *janstd, const char **zone, const char **std,
                             const char **dst, int *offset)
{
    *count = z ? (unsigned short)z->nrules : 0;
    *janstd = z ? z->janstd : 1;
    *zone = z ? z->zone : ""; *std = z ? z->std : ""; *dst = z ? z->dst : "";
    *offset = z ? z->offset : 0;
}
API int PItzinfo_GetChangeRuleInfo(tzinfo *z, unsigned short i, short *sy, short *ey, short *month, short *week, short *day,
                                   short *minutes, short *diff)
{
    if (!z || i >= z->nrules) return ST_BADARG;
    short *r = z->rules[i];
    *sy = r[0]; *ey = r[1]; *month = r[2]; *week = r[3]; *day = r[4]; *minutes = r[5]; *diff = r[6];
    return 0;
}
API void PItzinfo_Delete(tzinfo *z) { if (z) { free(z->zone); free(z->std); free(z->dst); free(z->rules); free(z); } }

/* ---------------------------------------------------------------- small request packages */

typedef struct { int blocksize; int all; } searchpkg;
API searchpkg *StreamSearchPackage_Create(int blocksize, int all) { searchpkg *p = xmalloc(sizeof *p); p->blocksize = blocksize; p->all = all != 0; return p; }
API void StreamSearchPackage_Delete(searchpkg *p) { free(p); }
API int *StreamSearchPackage_GetBlockSizePointer(searchpkg *p) { return &p->blocksize; }
API int *StreamSearchPackage_GetAllAttributesPointer(searchpkg *p) { return &p->all; }

typedef struct { int streamid; int mode; evlist events; } replacepkg;
API replacepkg *ReplaceSpecificEventPackage_Create(int streamid, pevent *oldev, pevent *newev)
{
    replacepkg *p = xmalloc(sizeof *p);
    p->streamid = streamid;
    p->mode = 2;
    if (oldev) ev_add(&p->events, oldev);
    if (newev) ev_add(&p->events, newev);
    return p;
}
API void ReplaceSpecificEventPackage_Delete(replacepkg *p) { if (p) { ev_free(&p->events); free(p); } }
API int *ReplaceSpecificEventPackage_GetModePointer(replacepkg *p) { return &p->mode; }
API int *ReplaceSpecificEventPackage_GetStreamIdPointer(replacepkg *p) { return &p->streamid; }
API evlist *ReplaceSpecificEventPackage_GetEventsPointer(replacepkg *p) { return &p->events; }

API vtab *PIvaluetable_Construct(void) { return vt_new(); }
API void PIvaluetable_Delete(vtab *t) { vt_free(t); }
API int PIvaluetable_ToVariantTable(vtab *t, vtab **out) { *out = vt_copy(t); return 0; }

API void Security_GetClientInformation(void **domain, void **user, void **ip, void **machine)
{
    char host[256] = "localhost";
    gethostname(host, sizeof host - 1);
    const char *u = os_user();
    *domain = marshal_as_PIstring(host, (int)strlen(host));
    *user = marshal_as_PIstring(u, (int)strlen(u));
    *ip = marshal_as_PIstring("127.0.0.1", 9);
    *machine = marshal_as_PIstring(host, (int)strlen(host));
}
