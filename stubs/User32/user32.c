/* Stand-in for the Windows user32 calls that 002's Win32Helper declares (SetProp, GetProp, RemoveProp,
 * EnumWindows, SendMessage), which don't exist off Windows. Built as libuser32.so, where Mono looks for
 * [DllImport("user32")]. Window properties are kept for this process's own windows only, and EnumWindows
 * lists no window of another process, so AFCopyData finds no running explorer to message and starts a new
 * one with the command line. Strings arrive as UTF-16 (CharSet.Unicode). */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

typedef struct prop { void *hwnd; uint16_t *name; void *data; struct prop *next; } prop;
static prop *props;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static size_t wlen(const uint16_t *s) { size_t n = 0; while (s[n]) n++; return n; }

static prop **find(void *hwnd, const uint16_t *name)
{
    size_t n = wlen(name);
    for (prop **p = &props; *p; p = &(*p)->next)
        if ((*p)->hwnd == hwnd && wlen((*p)->name) == n && memcmp((*p)->name, name, n * 2) == 0)
            return p;
    return NULL;
}

void *GetProp(void *hwnd, const uint16_t *name)
{
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name);
    void *data = p ? (*p)->data : NULL;
    pthread_mutex_unlock(&lock);
    return data;
}

int SetProp(void *hwnd, const uint16_t *name, void *data)
{
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name);
    if (p)
        (*p)->data = data;
    else
    {
        size_t n = wlen(name);
        prop *e = malloc(sizeof *e);
        e->hwnd = hwnd; e->data = data; e->next = props;
        e->name = malloc((n + 1) * 2); memcpy(e->name, name, (n + 1) * 2);
        props = e;
    }
    pthread_mutex_unlock(&lock);
    return 1;
}

void *RemoveProp(void *hwnd, const uint16_t *name)
{
    pthread_mutex_lock(&lock);
    prop **p = find(hwnd, name), *e = p ? *p : NULL;
    void *data = NULL;
    if (e) { data = e->data; *p = e->next; free(e->name); free(e); }
    pthread_mutex_unlock(&lock);
    return data;
}

/* No window of another process is listed; non-zero is user32's success. */
int EnumWindows(void *callback, intptr_t lparam) { (void)callback; (void)lparam; return 1; }

/* No window of another process is ever found, so no message is delivered. */
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, void *lparam) { (void)hwnd; (void)msg; (void)wparam; (void)lparam; return 0; }
