/*
 * Stand-in for the native data-archive client library "PIInterop" that 060 (OSIsoft.PI.Net) reaches
 * through [DllImport("PIInterop")]. There is no data-archive server here: this library answers the
 * entry points the jobs call by itself, over a store of points and values on this machine
 * (see store.c). Built as libPIInterop.so by stubs/PIInterop/PIInterop.Native.csproj (cmake + gcc).
 *
 * Contract with the managed wrappers (numbers the native side and 060 must agree on):
 *
 *  PIVariantType (byte "valueType" of variants, table values, array items): see enum vtype below.
 *  PointType ("pointtype" attribute, byte) and PIValueType (byte "valueType" of events/values) share
 *  the point type codes: Null 0, Int16 6, Int32 8, Float16 11, Float32 12, Float64 13, Digital 101,
 *  Blob 102, Timestamp 104, String 105.
 *  StreamAttribute (PIvarianttable_GetStreamAttributeKeyByIndex): 1-based position of the native
 *  attribute name in 060's StreamAttributes list (pointid = 1 ... future = 59), 0 for any other key.
 *  PIStatusType (PIstatus_GetPIStatusType): 061 Enums.cs order (Information 1, Warning 2, Error 3, ...).
 *  Authentication type out of SessionManager_CreateSession: 1 trust, 2 explicit login, 3 Windows (SSPI).
 *  SummariesType flags: Total 1, Average 2, Minimum 4, Maximum 8, Range 16, StdDev 32,
 *  PopulationStdDev 64, Count 128, PercentGood 8192. CalculationBasis: TimeWeighted 0, EventWeighted 1.
 *  Time zone (PItzinfo_GetDetails / GetChangeRuleInfo): offset and times in minutes; the zone offset
 *  is minutes west of UTC; a rule's difference from standard time is negative when clocks go forward
 *  (daylight offset = -difference); week 1..5 (5 = last) with day 1..7 = Sunday..Saturday, week 0 =
 *  fixed day of month.
 *
 *  Containers 060 builds without a dedicated constructor:
 *   - Int32Array: a PIuint32array (values are the int's bits).
 *   - Events to write (OperationPackage_AddSnapshots/BufferData): a PIvariantarray whose items are
 *     variants holding a PIvarianttable each, keys: "pointid" Int32, "time" Timestamp, "value" (Int16,
 *     Int32, Single, Double, String, ByteArray, Timestamp or EventState; absent for no value),
 *     "mode" Int32 (EventWriteMode, default Replace), optional "questionable"/"substituted" Bool and
 *     "annotation" (any variant).
 *   - Summaries query (OperationPackage_GetArchiveSummaries/GetFilteredSummaries): a PIvarianttable
 *     with "pointid" Int32, "times" VariantArray of Timestamp (interval boundaries), "intervals"
 *     VariantArray of Int32 (sub-intervals between consecutive times), "reverse" Bool, "type" Int32
 *     (SummariesType flags), "basis" Int32, and for filtered summaries "expression" String, "mode"
 *     Int32 (0 recorded values, 1 interval, 2 minimum sample time), "sampletimes", "sampleintervals",
 *     "minsampletime" (Int64 ticks). The call adds "results": a variant table table keyed by the
 *     summary type number, each table holding VariantArrays "starttime", "endtime" (Timestamp),
 *     "value" (Double, or Status for a failed interval), "percentgood" (Double), "time1", "time2"
 *     (Timestamp of the minimum/maximum).
 *   - Archive event queries: a count of 0 means no limit; call mode 64 = events of a range (+1 with one
 *     event outside each end; start after end reads backwards), 8 = count interpolated events,
 *     4 = at the given times, +16 leave out / +32 mark ("Filtered", state 255 of set 0) what fails the
 *     filter. For OperationPackage_GetPlotValues the count is the interval count and the call mode
 *     the most events returned (as 060's ServiceOperation.GetPlotValues packs them).
 *   - Digital state sets: GetStateSets answers { name: { name: id } } with info only, else
 *     { name: { "0": state, "1": state, ... } }; CreateOrEditStateSets takes the same state tables
 *     (or a "states" VariantArray) and answers { name: { name: id or Status } }. System states
 *     (set 0): 211 Bad Input, 246 Calc Failed, 248 No Data, 251 Pt Created, 254 Shutdown, 255 Filtered.
 *   - Update signups: producers travel as their names (Update_GetProducerName fills a PIstring);
 *     consumers live in the process that registered them and read the store's journal, so writes
 *     by any process reach them. A Snapshot signup sees new latest events and replaced latest ones;
 *     Update_GetDatabaseFlagAt numbers the change as the producer does (060's EventUpdateTypes), and
 *     Update_GetEventAt hands out a new event the caller frees. RequestUpdates3 with
 *     { "bInitEv": true } answers one snapshot event per point as the initial events.
 *   - The server schema (SessionManager_CreateSession, and OperationPackage_DatabaseQuery for the
 *     table of tables SessionManager_CreateServerSchemaQuery makes): "serverinfo", "collectivestructure"
 *     and "collectivestatus", one standalone member named as the server was asked for.
 *   - Time queries (TimeQuery_*): "query" String "time", "coarsetime" or "timezone"; the answer is the
 *     first entry of the result table (Timestamp), or for "timezone" the entries PItzinfo_GetFromVT reads.
 */
#ifndef PIINTEROP_H
#define PIINTEROP_H

#include <stdint.h>
#include <stddef.h>

#define API __attribute__((visibility("default")))

typedef int64_t i64;
typedef uint32_t u32;

/* PIVariantType */
enum vtype {
    VT_NULL = 0, VT_BOOL = 1, VT_INT8 = 2, VT_UINT8 = 3, VT_INT16 = 4, VT_UINT16 = 5, VT_INT32 = 6,
    VT_UINT32 = 7, VT_INT64 = 8, VT_UINT64 = 9, VT_SINGLE = 10, VT_DOUBLE = 11, VT_STRING = 12,
    VT_TIMESTAMP = 13, VT_BYTES = 14, VT_GUID = 15, VT_ARRAY = 16, VT_VT = 17, VT_VTT = 18,
    VT_STATE = 19, VT_STATUS = 20, VT_VERSION = 21, VT_QUERY = 22
};

/* point types and value types */
enum ptype {
    PT_NULL = 0, PT_INT16 = 6, PT_INT32 = 8, PT_FLOAT16 = 11, PT_FLOAT32 = 12, PT_FLOAT64 = 13,
    PT_DIGITAL = 101, PT_BLOB = 102, PT_TIMESTAMP = 104, PT_STRING = 105
};

/* status codes the stand-in reports */
enum {
    ST_OK = 0, ST_ERROR = -1, ST_NOTSUPPORTED = -10008, ST_NOMATCH = -10568, ST_NOCONNECTION = -10723,
    ST_BADLOGIN = -10413, ST_BADSTREAMID = -12002, ST_BADSTREAMNAME = -12011, ST_NOTFOUND = -15003,
    ST_TAGEXISTS = -10550, ST_POINTFAILED = -30101, ST_NODATA = -30200, ST_EVENTNOTFOUND = -11057,
    ST_BADARG = -10401, ST_BADTIMERANGE = -11049, ST_WRONGTYPE = -10027, ST_SETEXISTS = -10553,
    ST_SETNOTFOUND = -10554, ST_CALCFAILED = -11101, ST_NOUPDATES = -15011
};

typedef struct var var;
typedef struct vtab vtab;
typedef struct varr varr;

typedef struct { char *p; int n; } str;

struct var {
    int type;
    union {
        i64 i;
        uint64_t u;
        double d;
        str s;                      /* STRING, BYTES, GUID (16 bytes) */
        struct { int set, state; } ds;
        struct { int v[4]; } ver;
        vtab *t;                    /* VT, VTT */
        varr *a;                    /* ARRAY */
        struct pquery *q;           /* QUERY */
    } u;
};

struct vtab { int n, cap; char **keys; var **vals; };
struct varr { int n, cap; var **items; };

typedef struct pquery { var v; int op; } pquery;

/* a value (PIvalue) and an event (PIevent = timestamp + value) */
typedef struct pvalue {
    int type;              /* point type code of the typed value */
    int isstate;           /* 1: holds a digital state instead of the typed value */
    int set, state;
    i64 i;                 /* INT16, INT32, TIMESTAMP ticks */
    double d;              /* FLOAT16/32/64 */
    str s;                 /* STRING, BLOB */
    int questionable, substituted;
    u32 annhandle;
    var *annotation;
} pvalue;

typedef struct pevent { i64 t; pvalue v; int pointid; int mode; } pevent;

typedef struct { int n, cap; pevent *e; } evlist;

/* core.c helpers shared by the other files */
void *xmalloc(size_t n);
char *xstrndup(const char *p, int n);
char *xstrdup(const char *p);
var *var_new(int type);
void var_free(var *v);
var *var_copy(const var *v);
void var_clear(var *v);
vtab *vt_new(void);
void vt_free(vtab *t);
vtab *vt_copy(const vtab *t);
void vt_put(vtab *t, const char *key, var *v);      /* takes v */
var *vt_get(const vtab *t, const char *key);
int vt_index(const vtab *t, const char *key);
void vt_remove(vtab *t, const char *key);
varr *va_new(void);
void va_free(varr *a);
varr *va_copy(const varr *a);
void va_add(varr *a, var *v);                        /* takes v */
var *v_int32(int x);
var *v_uint32(u32 x);
var *v_int64(i64 x);
var *v_double(double x);
var *v_bool(int x);
var *v_uint8(int x);
var *v_int8(int x);
var *v_ts(i64 ticks);
var *v_status(int code);
var *v_str(const char *s);
var *v_strn(const char *s, int n);
var *v_vt(vtab *t);                                   /* takes t */
var *v_array(varr *a);                                /* takes a */
int var_as_int(const var *v, i64 *out);
int var_as_double(const var *v, double *out);
const char *var_as_cstr(const var *v);
char *pistr_cstr(void *pistring);                     /* the text of a PIstring handle */
void pistr_set(void *pistring, const char *text);
void pvalue_clear(pvalue *v);
void pvalue_copy(pvalue *dst, const pvalue *src);
pvalue *pvalue_new(void);
void ev_add(evlist *l, const pevent *e);             /* copies */
void ev_free(evlist *l);
pevent *pevent_new(void);
void pevent_free(pevent *e);
i64 now_ticks(void);
const char *status_text(int code);

/* store.c */
#define NATTR 59
extern const char *attr_names[NATTR];
extern const int attr_types[NATTR];
int attr_index(const char *name);

typedef struct point { int id; vtab *attrs; } point;
typedef struct { int n; point *p; } pointlist;

void store_lock(int exclusive);
void store_unlock(void);
void store_set_server(const char *server);
pointlist store_points(void);
void pointlist_free(pointlist *l);
point *store_find_id(pointlist *l, int id);
point *store_find_name(pointlist *l, const char *name);
int store_point_type(const point *p);
int store_step(const point *p);
int store_create_point(vtab *def, const char *name, vtab *errors, int *newid);
vtab *store_class_defaults(const char *name, int id);
int store_edit_point(point *p, vtab *def, vtab *errors);
int store_delete_point(int id);
int store_save_point(point *p);
evlist store_events(int id);
int store_write_events(int id, evlist *l);
int store_next_seq(void);
char *event_to_line(const pevent *e);
int event_from_line(char *line, int ptype, pevent *e);
void store_journal(int id, const char *op, const pevent *e);
char *store_path(const char *sub);
int store_statesets(vtab *out, const char *mask, int infoonly);
int store_set_stateset(const char *name, varr *states, int edit);
int store_delete_stateset(const char *name);
int store_rename_stateset(const char *newname, const char *oldname);
int store_stateset_id(const char *name);
int store_check_login(const char *user, const char *password);
int wildmatch(const char *pat, const char *s);

/* entry points used inside the library */
typedef struct { int n, cap; u32 *v; } u32arr;
int PIuint32array_AddValue(u32arr *a, u32 x);
int PIevent_GetCurrentValueMode(void);

/* ops.c */
int ops_execute(void *package, int session);

/* session.c */
int session_valid(int id);
const char *session_server(int id);
const char *session_user(int id);
vtab *session_schema(int id);

#endif
