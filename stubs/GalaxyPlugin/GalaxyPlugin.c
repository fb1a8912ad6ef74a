/* Stands in for the native GalaxyPlugin library: sign-in, lobbies and P2P packets shared through a folder by the game processes of this machine. */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <fcntl.h>
#include <dirent.h>
#include <signal.h>
#include <errno.h>
#include <time.h>
#include <pwd.h>
#include <sys/file.h>
#include <sys/mman.h>
#include <sys/stat.h>

#define API __attribute__((visibility("default")))
typedef void (*GalaxyCallback)(void);
typedef void (*GalaxyAuthFailureCallback)(int32_t reason);
typedef void (*GalaxyLobbyListCallback)(int32_t lobbyCount);
typedef void (*GalaxyLobbyCallback)(int64_t lobbyId);
typedef void (*GalaxyMemberCallback)(int64_t lobbyId, int64_t memberId);
typedef void (*GalaxyMessageCallback)(int64_t lobbyId, int64_t senderId, int32_t messageId, int32_t messageLength);
typedef void (*GalaxyP2PPacketCallback)(int32_t msgSize, uint8_t channel);

/* ---- state shared by the processes: one mapped file, changed under flock ---- */
#define ML 32
#define MM 8
#define MD 16
typedef struct { char k[32], v[224]; } KV;
typedef struct { int64_t id; int32_t pid; KV d[MD / 2]; } Member;
typedef struct { int64_t id, owner; int32_t max, n; KV d[MD]; Member m[MM]; } Lobby;
typedef struct { int64_t seq, lobbies; Lobby l[ML]; } State;

enum { AUTH_OK, AUTH_FAIL, AUTH_LOST, LIST_OK, LIST_NONE, LIST_FAIL, ENTER_OK, ENTER_FULL, ENTER_FAIL, LEFT,
       CREATED_OK, CREATED_FAIL, MEM_JOIN, MEM_LEFT, MEM_DATA, LOBBY_DATA, OWNER_CHANGED, BECAME_OWNER, P2P };
typedef struct Ev { int32_t kind, n; int64_t a, b; uint8_t ch; struct Ev *next; char data[]; } Ev;
#define EVHEAD offsetof(Ev, next)

static char dir[1024], dbg[512], name[128], buf[2][256];
static int fd = -1, signedIn;
static int64_t me, list[ML];
static State *st;
static Ev *qh, *qt, *pkts;
static KV filters[MD];
static int nfilters, nlist;
static double lastReap;
static struct {
    GalaxyCallback authOk, authLost, listNone, listFail; GalaxyAuthFailureCallback authFail; GalaxyLobbyListCallback listOk;
    GalaxyMemberCallback join, left, memData, ownerChanged; GalaxyLobbyCallback enterOk, enterFull, enterFail, lobbyLeft,
    createdOk, createdFail, lobbyData, becameOwner; GalaxyP2PPacketCallback p2p;
} cb;

static void lock(void) { flock(fd, LOCK_EX); }
static void unlock(void) { flock(fd, LOCK_UN); }
static double now(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return t.tv_sec + t.tv_nsec / 1e9; }
static const char *ret(int slot, const char *s) { snprintf(buf[slot], sizeof buf[slot], "%s", s ? s : ""); return buf[slot]; }

static Ev *ev(int kind, int64_t a, int64_t b, const void *data, int32_t n) {
    Ev *e = calloc(1, sizeof(Ev) + (n > 0 ? n : 0));
    e->kind = kind; e->a = a; e->b = b; e->n = n;
    if (n > 0) memcpy(e->data, data, n);
    return e;
}
static void enqueue(Ev *e) { e->next = NULL; if (qt) qt->next = e; else qh = e; qt = e; }
static void local(int kind, int64_t a, int64_t b) { enqueue(ev(kind, a, b, NULL, 0)); }

/* Sends an event to a user: straight into our queue, or as a file in its inbox (named by a global sequence). */
static void post(int64_t to, Ev *e) {
    if (to == me) { enqueue(e); return; }
    char path[1200], tmp[1300];
    snprintf(path, sizeof path, "%s/inbox/%llx", dir, (long long)to);
    mkdir(path, 0755);
    int64_t seq = ++st->seq;
    snprintf(path, sizeof path, "%s/inbox/%llx/%020lld", dir, (long long)to, (long long)seq);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "wb");
    if (f) { fwrite(e, 1, EVHEAD, f); fwrite(e->data, 1, e->n > 0 ? e->n : 0, f); fclose(f); rename(tmp, path); }
    free(e);
}
static void postAll(Lobby *l, int kind, int64_t a, int64_t b, int others) {
    for (int i = 0; i < l->n; i++)
        if (!others || l->m[i].id != me) post(l->m[i].id, ev(kind, a, b, NULL, 0));
}

static Lobby *lobby(int64_t id) {
    for (int i = 0; id && st && i < ML; i++) if (st->l[i].id == id) return &st->l[i];
    return NULL;
}
static Member *member(Lobby *l, int64_t id) {
    for (int i = 0; l && i < l->n; i++) if (l->m[i].id == id) return &l->m[i];
    return NULL;
}
static KV *find(KV *d, int n, const char *k, int add) {
    for (int i = 0; i < n; i++) if (d[i].k[0] && strncmp(d[i].k, k, sizeof d[i].k - 1) == 0) return &d[i];
    for (int i = 0; add && i < n; i++) if (!d[i].k[0]) { snprintf(d[i].k, sizeof d[i].k, "%s", k); return &d[i]; }
    return NULL;
}
static const char *get(KV *d, int n, const char *k) { KV *kv = k ? find(d, n, k, 0) : NULL; return kv ? kv->v : ""; }
static int set(KV *d, int n, const char *k, const char *v) {
    KV *kv = k ? find(d, n, k, 1) : NULL;
    if (kv) snprintf(kv->v, sizeof kv->v, "%s", v ? v : "");
    return kv != NULL;
}

/* Removes a member; the others learn it, and a new owner (earliest joiner) is picked if needed. */
static void removeMember(Lobby *l, int index, int notifySelf) {
    int64_t id = l->m[index].id;
    memmove(&l->m[index], &l->m[index + 1], (l->n - index - 1) * sizeof(Member));
    l->n--;
    if (notifySelf && id == me) local(LEFT, l->id, 0);
    if (l->n == 0) { memset(l, 0, sizeof *l); return; }
    postAll(l, MEM_LEFT, l->id, id, 0);
    if (l->owner == id) {
        l->owner = l->m[0].id;
        postAll(l, OWNER_CHANGED, l->id, l->owner, 0);
        post(l->owner, ev(BECAME_OWNER, l->id, 0, NULL, 0));
    }
}
static void leaveAll(int notifySelf) {
    for (int i = 0; st && me && i < ML; i++)
        for (int j = st->l[i].n - 1; j >= 0; j--)
            if (st->l[i].m[j].id == me) removeMember(&st->l[i], j, notifySelf);
}
static void reapDead(void) {
    for (int i = 0; i < ML; i++)
        for (int j = st->l[i].n - 1; j >= 0; j--)
            if (kill(st->l[i].m[j].pid, 0) == -1 && errno == ESRCH) removeMember(&st->l[i], j, 0);
}

static int init(const char *path) {
    if (st) return 1;
    snprintf(dir, sizeof dir, "%s", path);
    char p[1100];
    mkdir(dir, 0755);
    snprintf(p, sizeof p, "%s/inbox", dir); mkdir(p, 0755);
    snprintf(p, sizeof p, "%s/users", dir); mkdir(p, 0755);
    snprintf(p, sizeof p, "%s/state", dir);
    fd = open(p, O_RDWR | O_CREAT, 0644);
    struct stat s;
    if (fd < 0 || fstat(fd, &s) || (s.st_size < (off_t)sizeof(State) && ftruncate(fd, sizeof(State)))) {
        snprintf(dbg, sizeof dbg, "Galaxy stand-in: cannot use folder %s: %s", dir, strerror(errno));
        if (fd >= 0) close(fd);
        fd = -1;
        return 0;
    }
    void *m = mmap(NULL, sizeof(State), PROT_READ | PROT_WRITE, MAP_SHARED, fd, 0);
    if (m == MAP_FAILED) { snprintf(dbg, sizeof dbg, "Galaxy stand-in: mmap failed"); close(fd); fd = -1; return 0; }
    st = m;
    dbg[0] = 0;
    return 1;
}
static const char *defaultDir(void) { const char *d = getenv("GALAXY_DIR"); return d && *d ? d : "/tmp/galaxy-standin"; }

/* ---- Api ---- */
API const char *GetDebugMessage(void) { return dbg; }
API int32_t TWAGInit(void) { return init(defaultDir()); }

static void readInbox(void) {
    char path[1200];
    snprintf(path, sizeof path, "%s/inbox/%llx", dir, (long long)me);
    struct dirent **names;
    int n = scandir(path, &names, NULL, alphasort);
    for (int i = 0; i < n; i++) {
        char file[1500];
        snprintf(file, sizeof file, "%s/%s", path, names[i]->d_name);
        Ev head;
        FILE *f = names[i]->d_name[0] != '.' && !strstr(names[i]->d_name, ".tmp") ? fopen(file, "rb") : NULL;
        if (f && fread(&head, 1, EVHEAD, f) == EVHEAD) {
            Ev *e = ev(head.kind, head.a, head.b, NULL, 0);
            e = realloc(e, sizeof(Ev) + (head.n > 0 ? head.n : 0));
            memcpy(e, &head, EVHEAD);
            if (head.n <= 0 || fread(e->data, 1, head.n, f) == (size_t)head.n) enqueue(e); else free(e);
        }
        if (f) { fclose(f); unlink(file); }
        free(names[i]);
    }
    if (n >= 0) free(names);
}

static int64_t idOf(const char *user) {
    uint64_t h = 1469598103934665603ULL;
    for (const char *c = user; *c; c++) h = (h ^ (uint8_t)*c) * 1099511628211ULL;
    return (int64_t)(0x0100000000000000ULL | (h & 0xFFFFFFFFFFFFULL));
}
static void userFile(char *path, size_t n, int64_t id, const char *ext) { snprintf(path, n, "%s/users/%llx%s", dir, (long long)id, ext); }

static void dispatch(Ev *e) {
    switch (e->kind) {
    case AUTH_OK: signedIn = 1; if (cb.authOk) cb.authOk(); break;
    case AUTH_FAIL: if (cb.authFail) cb.authFail((int32_t)e->a); break;
    case AUTH_LOST: signedIn = 0; if (cb.authLost) cb.authLost(); break;
    case LIST_OK: if (cb.listOk) cb.listOk((int32_t)e->a); break;
    case LIST_NONE: if (cb.listNone) cb.listNone(); break;
    case LIST_FAIL: if (cb.listFail) cb.listFail(); break;
    case ENTER_OK: if (cb.enterOk) cb.enterOk(e->a); break;
    case ENTER_FULL: if (cb.enterFull) cb.enterFull(e->a); break;
    case ENTER_FAIL: if (cb.enterFail) cb.enterFail(e->a); break;
    case LEFT: if (cb.lobbyLeft) cb.lobbyLeft(e->a); break;
    case CREATED_OK: if (cb.createdOk) cb.createdOk(e->a); break;
    case CREATED_FAIL: if (cb.createdFail) cb.createdFail(e->a); break;
    case MEM_JOIN: if (cb.join) cb.join(e->a, e->b); break;
    case MEM_LEFT: if (cb.left) cb.left(e->a, e->b); break;
    case MEM_DATA: if (cb.memData) cb.memData(e->a, e->b); break;
    case LOBBY_DATA: if (cb.lobbyData) cb.lobbyData(e->a); break;
    case OWNER_CHANGED: if (cb.ownerChanged) cb.ownerChanged(e->a, e->b); break;
    case BECAME_OWNER: if (cb.becameOwner) cb.becameOwner(e->a); break;
    }
}

/* Pulls the inbox, drops members whose process has ended (about once a second), then fires the events
   queued before this call, oldest first. A packet waits while no listener is bound. */
API void ProcessData(void) {
    if (!st) return;
    if (now() - lastReap > 1) { lastReap = now(); lock(); reapDead(); unlock(); }
    if (me) readInbox();
    int n = 0;
    for (Ev *e = qh; e; e = e->next) n++;
    Ev *held = NULL, **heldTail = &held;
    while (n-- > 0 && qh) {
        Ev *e = qh;
        qh = e->next;
        if (!qh) qt = NULL;
        if (e->kind != P2P) { dispatch(e); free(e); continue; }
        if (!cb.p2p) { e->next = NULL; *heldTail = e; heldTail = &e->next; continue; }
        e->next = NULL;
        Ev **t = &pkts;
        while (*t) t = &(*t)->next;
        *t = e;
        cb.p2p(e->n, e->ch);
    }
    if (held) { *heldTail = qh; qh = held; if (!qt) for (qt = qh; qt->next; qt = qt->next); }
}

API void Shutdown(void) {
    if (!st) return;
    char path[1200];
    userFile(path, sizeof path, me, "");
    lock(); leaveAll(0); if (me) unlink(path); unlock();
    for (Ev *e; (e = qh); ) { qh = e->next; free(e); }
    for (Ev *e; (e = pkts); ) { pkts = e->next; free(e); }
    qt = NULL;
    memset(&cb, 0, sizeof cb);
    signedIn = 0; me = 0; name[0] = 0;
    munmap(st, sizeof(State)); st = NULL;
    close(fd); fd = -1;
}

/* ---- User ---- */
API void BindAuthListener(GalaxyCallback ok, GalaxyAuthFailureCallback fail, GalaxyCallback lost) {
    cb.authOk = ok; cb.authFail = fail; cb.authLost = lost;
}

/* Signs in a user of this machine (a name in use by another live process gets its pid appended); a first
   password is kept (hashed) and later ones must match; stale lobby places and inbox of the user are dropped. */
static void signIn(const char *user, const char *password) {
    if (!init(defaultDir())) return;
    if (!user || !*user) { local(AUTH_FAIL, password ? 5 : 2, 0); return; }
    char path[1200], who[128];
    snprintf(who, sizeof who, "%s", user);
    userFile(path, sizeof path, idOf(who), "");
    FILE *f = fopen(path, "r");
    int pid = 0;
    if (f && fscanf(f, "%d", &pid) == 1 && pid != getpid() && kill(pid, 0) == 0) snprintf(who, sizeof who, "%s-%d", user, (int)getpid());
    if (f) fclose(f);
    if (password) {
        unsigned long h = 5381, stored = 0;
        for (const char *c = password; *c; c++) h = h * 33 + (uint8_t)*c;
        userFile(path, sizeof path, idOf(user), ".pw");
        int known = (f = fopen(path, "r")) && fscanf(f, "%lu", &stored) == 1;
        if (f) fclose(f);
        if (known && stored != h) { local(AUTH_FAIL, 5, 0); return; }
        if (!known && (f = fopen(path, "w"))) { fprintf(f, "%lu\n", h); fclose(f); }
    }
    lock();
    leaveAll(0);
    signedIn = 0;
    me = idOf(who);
    snprintf(name, sizeof name, "%s", who);
    leaveAll(0);
    snprintf(path, sizeof path, "%s/inbox/%llx", dir, (long long)me);
    struct dirent **names;
    int n = scandir(path, &names, NULL, NULL);
    for (int i = 0; i < n; i++) {
        char file[1500];
        snprintf(file, sizeof file, "%s/%s", path, names[i]->d_name);
        if (names[i]->d_name[0] != '.') unlink(file);
        free(names[i]);
    }
    if (n >= 0) free(names);
    userFile(path, sizeof path, me, "");
    if ((f = fopen(path, "w"))) { fprintf(f, "%d\n", (int)getpid()); fclose(f); }
    unlock();
    local(AUTH_OK, 0, 0);
}
API void UserSignIn(const char *username, const char *password) { signIn(username, password ? password : ""); }
API void UserSignInGog(void) {
    const char *user = getenv("GALAXY_USER");
    struct passwd *pw = getpwuid(getuid());
    if (!user || !*user) user = getlogin();
    if (!user || !*user) user = pw ? pw->pw_name : NULL;
    signIn(user, NULL);
}
API int32_t UserSignedIn(void) { return signedIn; }
API int64_t UserGetGalaxyID(void) { return signedIn ? me : 0; }

/* ---- Friends ---- */
API const char *FriendsGetPersonaName(void) { return signedIn ? name : ""; }

/* ---- Networking ---- */
API void BindNetworkingListener(GalaxyP2PPacketCallback f) { cb.p2p = f; }
API int32_t NetworkingSendP2PPacket(int64_t to, const void *data, int32_t len, int32_t sendType, uint8_t channel) {
    if (!st || !me || !to || len <= 0) return 0;
    Ev *e = ev(P2P, 0, me, data, len);
    e->ch = channel;
    lock(); post(to, e); unlock();
    return 1;
}
API int32_t NetworkingPeekP2PPacket(void *dest, int32_t destSize, int32_t *outSize, int64_t *sender, uint8_t channel) {
    Ev **p = &pkts;
    while (*p && (*p)->ch != channel) p = &(*p)->next;
    if (!*p || (*p)->n > destSize) { if (outSize) *outSize = 0; return 0; }
    Ev *e = *p;
    *p = e->next;
    memcpy(dest, e->data, e->n);
    if (outSize) *outSize = e->n;
    if (sender) *sender = e->b;
    free(e);
    return 1;
}

/* ---- Matchmaking listeners ---- */
API void BindLobbyListListener(GalaxyLobbyListCallback ok, GalaxyCallback none, GalaxyCallback fail) { cb.listOk = ok; cb.listNone = none; cb.listFail = fail; }
API void BindLobbyMemberStateListener(GalaxyMemberCallback join, GalaxyMemberCallback left) { cb.join = join; cb.left = left; }
API void BindLobbyEnteredListener(GalaxyLobbyCallback ok, GalaxyLobbyCallback full, GalaxyLobbyCallback fail) { cb.enterOk = ok; cb.enterFull = full; cb.enterFail = fail; }
API void BindLobbyLeftListener(GalaxyLobbyCallback left) { cb.lobbyLeft = left; }
API void BindLobbyCreatedListener(GalaxyLobbyCallback ok, GalaxyLobbyCallback fail) { cb.createdOk = ok; cb.createdFail = fail; }
API void BindLobbyMessageListener(GalaxyMessageCallback f) { (void)f; } /* the game sends no lobby messages */
API void BindLobbyDataListener(GalaxyMemberCallback memberData, GalaxyLobbyCallback lobbyData) { cb.memData = memberData; cb.lobbyData = lobbyData; }
API void BindLobbyOwnerChangeListener(GalaxyMemberCallback changed, GalaxyLobbyCallback became) { cb.ownerChanged = changed; cb.becameOwner = became; }

/* ---- Matchmaking ---- */
API void MatchmakingAddRequestLobbyListStringFilter(const char *key, const char *value) {
    if (nfilters < MD && key) { snprintf(filters[nfilters].k, sizeof filters[0].k, "%s", key); snprintf(filters[nfilters].v, sizeof filters[0].v, "%s", value ? value : ""); nfilters++; }
}
/* Lists the lobbies with members whose data match every filter, oldest first; the filters are then cleared. */
API void MatchmakingRequestLobbyList(void) {
    if (!st || !signedIn) { local(LIST_FAIL, 0, 0); nfilters = 0; return; }
    lock();
    nlist = 0;
    for (int i = 0; i < ML; i++) {
        Lobby *l = &st->l[i];
        int ok = l->id && l->n > 0;
        for (int f = 0; ok && f < nfilters; f++) { KV *kv = find(l->d, MD, filters[f].k, 0); ok = kv && strcmp(kv->v, filters[f].v) == 0; }
        if (ok) { int j = nlist++; while (j > 0 && list[j - 1] > l->id) { list[j] = list[j - 1]; j--; } list[j] = l->id; }
    }
    unlock();
    nfilters = 0;
    local(nlist ? LIST_OK : LIST_NONE, nlist, 0);
}
API int64_t MatchmakingGetLobbyByIndex(int32_t i) { return i >= 0 && i < nlist ? list[i] : 0; }
API void MatchmakingJoinLobby(int64_t id) {
    if (!st || !signedIn) { local(ENTER_FAIL, id, 0); return; }
    lock();
    Lobby *l = lobby(id);
    if (!l) local(ENTER_FAIL, id, 0);
    else if (member(l, me)) local(ENTER_OK, id, 0);
    else if (l->n >= l->max) local(ENTER_FULL, id, 0);
    else {
        postAll(l, MEM_JOIN, id, me, 1);
        Member *m = &l->m[l->n++];
        memset(m, 0, sizeof *m); m->id = me; m->pid = getpid();
        local(ENTER_OK, id, 0);
    }
    unlock();
}
API void MatchmakingCreateLobby(int32_t maxMembers) {
    if (!st || !signedIn) { local(CREATED_FAIL, 0, 0); return; }
    lock();
    Lobby *l = lobby(0);
    for (int i = 0; !l && i < ML; i++) if (!st->l[i].id) l = &st->l[i];
    if (!l) { unlock(); local(CREATED_FAIL, 0, 0); return; }
    memset(l, 0, sizeof *l);
    l->id = (int64_t)(0x0200000000000000ULL | (uint64_t)++st->lobbies);
    l->owner = me; l->max = maxMembers > 0 && maxMembers < MM ? maxMembers : MM;
    l->n = 1; l->m[0].id = me; l->m[0].pid = getpid();
    unlock();
    local(CREATED_OK, l->id, 0);
    local(ENTER_OK, l->id, 0);
}
API void MatchmakingLeaveLobby(int64_t id) {
    if (!st) return;
    lock();
    Lobby *l = lobby(id);
    for (int i = 0; l && i < l->n; i++) if (l->m[i].id == me) { removeMember(l, i, 1); break; }
    unlock();
}
API int32_t MatchmakingGetNumLobbyMembers(int64_t id) {
    if (!st) return 0;
    lock(); Lobby *l = lobby(id); int r = l ? l->n : 0; unlock(); return r;
}
API int64_t MatchmakingGetLobbyMemberByIndex(int64_t id, int32_t i) {
    if (!st) return 0;
    lock(); Lobby *l = lobby(id); int64_t r = l && i >= 0 && i < l->n ? l->m[i].id : 0; unlock(); return r;
}
API const char *MatchmakingGetLobbyData(int64_t id, const char *key) {
    if (!st) return "";
    lock(); Lobby *l = lobby(id); const char *r = ret(0, l ? get(l->d, MD, key) : ""); unlock(); return r;
}
API int32_t MatchmakingSetLobbyData(int64_t id, const char *key, const char *value) {
    if (!st) return 0;
    lock();
    Lobby *l = lobby(id);
    int r = l && set(l->d, MD, key, value);
    if (r) postAll(l, LOBBY_DATA, id, 0, 0);
    unlock();
    return r;
}
API const char *MatchmakingGetLobbyMemberData(int64_t id, int64_t memberId, const char *key) {
    if (!st) return "";
    lock(); Member *m = member(lobby(id), memberId); const char *r = ret(1, m ? get(m->d, MD / 2, key) : ""); unlock(); return r;
}
API void MatchmakingSetLobbyMemberData(int64_t id, const char *key, const char *value) {
    if (!st) return;
    lock();
    Lobby *l = lobby(id);
    Member *m = member(l, me);
    if (m && set(m->d, MD / 2, key, value)) postAll(l, MEM_DATA, id, me, 0);
    unlock();
}
