/* Stand-in for the iOS ad library (GDT) that src/GDT/IOS imports through "__Internal" (plain C; not the SDK's code). */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

/* Callbacks arrive in order on one library thread, as from the phone's ad SDK; a load's ready after a fetch delay. */
typedef void (*cb0)(void *);
typedef void (*cb1)(void *, int);
enum { BANNER, INTERSTITIAL, NATIVE, REWARD };
enum { EV_READY, EV_SHOW, EV_CLOSE, EV_REWARD, EV_ERROR };
#define FETCH_MS 100
#define ERR_NOT_READY 1
static const char *kinds[] = { "banner", "interstitial", "native", "reward video" };

typedef struct Ad { int kind, ready, count; char pos[64]; cb0 onReady, onShow, onClose, onReward; cb1 onReadyN, onError; } Ad;
typedef struct Ev { Ad *ad; int what, arg; struct timespec due; struct Ev *next; } Ev;

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv = PTHREAD_COND_INITIALIZER;
static Ev *head, *tail;
static pthread_t worker;
static int started;

static void *run(void *unused) {
    pthread_mutex_lock(&mu);
    for (;;) {
        while (!head) pthread_cond_wait(&cv, &mu);
        Ev *e = head;
        if (pthread_cond_timedwait(&cv, &mu, &e->due) == 0) continue;
        head = e->next;
        if (!head) tail = NULL;
        Ad *a = e->ad;
        if (e->what == EV_READY) a->ready = 1;
        pthread_mutex_unlock(&mu);
        switch (e->what) {
        case EV_READY: if (a->kind == NATIVE) a->onReadyN(a, e->arg); else a->onReady(a); break;
        case EV_SHOW: a->onShow(a); break;
        case EV_CLOSE: a->onClose(a); break;
        case EV_REWARD: a->onReward(a); break;
        case EV_ERROR: a->onError(a, e->arg); break;
        }
        free(e);
        pthread_mutex_lock(&mu);
    }
    return unused;
}

static void post(Ad *a, int what, int arg, int delayMs) {
    Ev *e = calloc(1, sizeof(Ev));
    e->ad = a; e->what = what; e->arg = arg;
    clock_gettime(CLOCK_REALTIME, &e->due);
    e->due.tv_nsec += delayMs * 1000000L;
    e->due.tv_sec += e->due.tv_nsec / 1000000000L;
    e->due.tv_nsec %= 1000000000L;
    pthread_mutex_lock(&mu);
    if (!started) { started = 1; pthread_create(&worker, NULL, run, NULL); pthread_detach(worker); }
    if (tail) tail->next = e; else head = e;
    tail = e;
    pthread_cond_signal(&cv);
    pthread_mutex_unlock(&mu);
}

static void say(Ad *a, const char *what) { fprintf(stderr, "GDT %s %s: %s\n", kinds[a->kind], a->pos, what); }

static Ad *load(int kind, const char *posId, int count) {
    Ad *a = calloc(1, sizeof(Ad));
    a->kind = kind; a->count = count;
    snprintf(a->pos, sizeof a->pos, "%s", posId ? posId : "");
    say(a, "load");
    return a;
}

static void reload(Ad *a) { pthread_mutex_lock(&mu); a->ready = 0; pthread_mutex_unlock(&mu); say(a, "reload"); post(a, EV_READY, a->count, FETCH_MS); }

/* Takes the loaded ad for showing; an ad not loaded yet reports an error instead. */
static int take(Ad *a, int consume) {
    pthread_mutex_lock(&mu);
    int ok = a->ready;
    if (ok && consume) a->ready = 0;
    pthread_mutex_unlock(&mu);
    say(a, ok ? "show" : "show, not ready");
    if (!ok) post(a, EV_ERROR, ERR_NOT_READY, 0);
    return ok;
}

void *GDT_LoadBanner(const char *posId, const char *appId, int posX, int posY, int width, int height, cb0 onReady, cb0 onShow, cb1 onError) {
    Ad *a = load(BANNER, posId, 0);
    a->onReady = onReady; a->onShow = onShow; a->onError = onError;
    post(a, EV_READY, 0, FETCH_MS);
    return a;
}
void GDT_ShowBanner(Ad *a) { if (take(a, 0)) post(a, EV_SHOW, 0, 0); }
void GDT_HideBanner(Ad *a) { say(a, "hide"); }
void GDT_ReloadBanner(Ad *a) { reload(a); }

void *GDT_LoadInterstitial(const char *posId, const char *appId, cb0 onReady, cb0 onClose, cb1 onError) {
    Ad *a = load(INTERSTITIAL, posId, 0);
    a->onReady = onReady; a->onClose = onClose; a->onError = onError;
    post(a, EV_READY, 0, FETCH_MS);
    return a;
}
int GDT_ShowInterstitial(Ad *a) { if (!take(a, 1)) return 0; post(a, EV_CLOSE, 0, 0); return 1; }
void GDT_ReloadInterstitial(Ad *a) { reload(a); }

void *GDT_LoadNative(const char *posId, const char *appId, int posX, int posY, int width, int height, int count, cb1 onReady, cb1 onError) {
    Ad *a = load(NATIVE, posId, count);
    a->onReadyN = onReady; a->onError = onError;
    post(a, EV_READY, count, FETCH_MS);
    return a;
}
void GDT_ShowNative(Ad *a, int index) {
    if (index < 0 || index >= a->count) { say(a, "show, no such ad"); post(a, EV_ERROR, ERR_NOT_READY, 0); return; }
    take(a, 0);
}
void GDT_HideNative(Ad *a) { say(a, "hide"); }
void GDT_ReloadNative(Ad *a, int count) { a->count = count; reload(a); }

void *GDT_LoadRewardVideo(const char *posId, const char *appId, cb0 onReady, cb0 onClose, cb0 onReward, cb1 onError) {
    Ad *a = load(REWARD, posId, 0);
    a->onReady = onReady; a->onClose = onClose; a->onReward = onReward; a->onError = onError;
    post(a, EV_READY, 0, FETCH_MS);
    return a;
}
int GDT_ShowRewardVideo(Ad *a) { if (!take(a, 1)) return 0; post(a, EV_REWARD, 0, 0); post(a, EV_CLOSE, 0, 0); return 1; }
void GDT_ReloadRewardVideo(Ad *a) { reload(a); }
