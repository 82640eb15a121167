/* Stand-in for MalLgcy.dll, the sound card driver's native audio-endpoint library (P/Invoke class
   MalcolmLegacy, src/MalcolmLegacy.cs), with only the entry points the program calls.
   One adapter "Sound Blaster Stand-in" (USB VID 041E PID 3EB0) with a playback endpoint (Speakers), a recording
   endpoint (Microphone), an S/PDIF output and the card's "What U Hear" recording endpoint (the mix being played,
   the encoders' source; disabled, as Windows installs it), held in memory: states, Windows default endpoints,
   last selections per application, volumes, mutes, channel volumes, KS-node volume (boost) and AGC, the
   listen-to-device and monitoring controls, audio-engine formats, encoders and global monitoring. A value that
   is set is what is read back, and the callbacks registered for it are called. The selection "dialogs" take the first device
   that fits, as if the user pressed OK. Strings are UTF-16, handed out malloc'ed (the marshaller frees them
   with CoTaskMemFree); BOOL is 4 bytes. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <sys/mman.h>

typedef uint16_t W;
typedef uint32_t R;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
enum { OK = 0, OPFAILED = 2, BADPARAM = 3, NOTFOUND = 7, INUSE = 100, BADFORMAT = 101 };
enum { RENDER = 1, CAPTURE = 2, ACTIVE = 1, DISABLED = 2, UNKNOWNTYPE = 1, SPEAKER = 2, SPDIF = 8, MICROPHONE = 0x10 };
enum { NOTIFY = 1, VOLUME, CONTROL, KSVOL, KSAGC, MONCTRL, MONCHANGE, MONITOR, GLOBALIN, GLOBALOUT };

typedef struct { uint32_t dwSize; W *id, *manuf, *friendly, *desc, *adapter; uint32_t flow, type; W *dsguid, *friendlymkt, *adaptermkt;
	const GUID *clsid; W *r2, *r3, *r4; void *pv; uint32_t res1, res2, flagmask, e1, e2, state; } ENDPOINT;
typedef struct { uint32_t dwSize; W *name, *namemkt, *r1, *r2, *r3; void *pv; W *customid; uint32_t d1, d2, d3, e1, e2, e3; } ADAPTER;
typedef struct { uint32_t res, count; void *arr; uint32_t size; } COLLECTION;
typedef struct { uint32_t res, count; void **arr; } HANDLES;
typedef struct { uint32_t dwSize, chmap, colour, conntype, geoloc, genloc, portconn; int32_t connected; uint32_t e3, e2, e1, d3, d2, d1; } JACKINFO;
typedef struct { uint32_t type, vid, pid, d2, d3; } PRODUCTINFO;
typedef struct { uint32_t dwSize; GUID guid; uint8_t param[32]; } ENCODING;
typedef struct { uint32_t count; GUID arr[64]; } EFFECTS;
typedef struct { uint32_t count; GUID arr[32]; } ENCODERS;
typedef struct { uint32_t dwSize; W *id; uint32_t flow, role, state, propkey; } NOTIFYDATA;
typedef struct { uint32_t dwSize; W *id; GUID ctx; int32_t muted; float master; uint32_t channels; float *chvol; } VOLUMEDATA;
typedef struct { uint32_t dwSize; W *id; int32_t sub; GUID ctx; } CONTROLDATA;
typedef struct { uint32_t dwSize; int32_t output; GUID ctx; void *hwnd; } MONCHANGEDATA;
typedef R (*NOTIFYPROC)(uint32_t, int32_t, int32_t);
typedef R (*DATAPROC)(void *, intptr_t);
typedef R (*DATAPROC32)(void *, int32_t);

static const char *ADAPTERNAME = "Sound Blaster Stand-in";
static const GUID SOUNDCORE = {0x98FA7FFD, 0x0EAA, 0x4B49, {0x9B, 0xD9, 0xDB, 0xC2, 0xA4, 0xA6, 0x15, 0x02}};
static const GUID ENC_DEFAULT = {0xd61422d0, 0x3a96, 0x11dc, {0x90, 0x57, 0x00, 0x14, 0x22, 0x40, 0xd3, 0xb6}};
static const GUID ENCODERS_OF_EP[2] = {{0xd61422d2, 0x3a96, 0x11dc, {0x90, 0x57, 0x00, 0x14, 0x22, 0x40, 0xd3, 0xb6}}, /* Dolby Digital Live */
	{0xd61422d3, 0x3a96, 0x11dc, {0x90, 0x57, 0x00, 0x14, 0x22, 0x40, 0xd3, 0xb6}}}; /* DTS Interactive */
static const GUID NOGUID;

static struct {
	const char *id, *desc, *dsguid; uint32_t flow, type, state, channels, geoloc, colour;
	float vol, chvol[8], ksvol[2], outvol, monvol[2]; int32_t mute, agc, outmute, monmute;
	uint32_t rate, chmask; uint16_t bits, ch; GUID subformat;
} eps[4] = {
	{"{0.0.0.00000000}.{5be0a001-0000-4000-8000-0000000003eb}", "Speakers", "{5be0a001-0000-4000-8000-000000000001}", RENDER, SPEAKER, ACTIVE, 2, 1, 0x00ff00,
	 0.5f, {1, 1, 1, 1, 1, 1, 1, 1}, {0, 0}, 0, {0.5f, 0.5f}, 0, 0, 0, 1, 48000, 3, 16, 2,
	 {0x00000001, 0x0000, 0x0010, {0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71}} /* PCM */},
	{"{0.0.1.00000000}.{5be0a002-0000-4000-8000-0000000003eb}", "Microphone", "{5be0a002-0000-4000-8000-000000000002}", CAPTURE, MICROPHONE, ACTIVE, 2, 2, 0xff8080,
	 0.75f, {1, 1, 1, 1, 1, 1, 1, 1}, {0, 10}, 0.5f, {0, 0}, 0, 0, 1, 0, 44100, 3, 16, 2, {0}},
	{"{0.0.0.00000000}.{5be0a003-0000-4000-8000-0000000003eb}", "SPDIF Out", "{5be0a003-0000-4000-8000-000000000003}", RENDER, SPDIF, ACTIVE, 2, 1, 0,
	 0.5f, {1, 1, 1, 1, 1, 1, 1, 1}, {0, 0}, 0, {0.5f, 0.5f}, 0, 0, 0, 1, 48000, 3, 16, 2,
	 {0x00000001, 0x0000, 0x0010, {0x80, 0x00, 0x00, 0xaa, 0x00, 0x38, 0x9b, 0x71}} /* PCM */},
	{"{0.0.1.00000000}.{5be0a004-0000-4000-8000-0000000003eb}", "What U Hear", "{5be0a004-0000-4000-8000-000000000004}", CAPTURE, UNKNOWNTYPE, DISABLED, 2, 0, 0,
	 1.0f, {1, 1, 1, 1, 1, 1, 1, 1}, {0, 0}, 0.5f, {0, 0}, 0, 0, 1, 0, 48000, 3, 16, 2, {0}},
};
#define NEP 4
static const float KSMIN[2] = {-34.5f, 0}, KSMAX[2] = {12, 30}, KSSTEP[2] = {1.5f, 10};
static int defaults[2] = {0, 1}; /* default endpoint per data flow, all roles */
static struct { W *app; int ep[2]; } apps[16];
static struct { int kind; void *fn; intptr_t user; int ep, sub, out; GUID enc; } hs[64]; /* callbacks, node handles, monitors */

static W *wdup(const char *s) { size_t n = strlen(s); W *w = malloc((n + 1) * 2); for (size_t i = 0; i <= n; i++) w[i] = (unsigned char)s[i]; return w; }
static int weq(const W *w, const char *s) { if (!w) return 0; while (*s && *w == (unsigned char)*s) w++, s++; return *w == 0 && *s == 0; }
static int wweq(const W *a, const W *b) { while (*a && *a == *b) a++, b++; return *a == *b; }
static W *wcopy(const W *w) { size_t n = 0; while (w[n]) n++; W *r = malloc((n + 1) * 2); memcpy(r, w, (n + 1) * 2); return r; }
static void setw(W **p, const char *s) { free(*p); *p = s ? wdup(s) : NULL; }
static int find(const W *id) { for (int i = 0; i < NEP; i++) if (weq(id, eps[i].id)) return i; return -1; }
static float level(float scalar, int fscalar, float min, float max) { return fscalar ? scalar : min + scalar * (max - min); }
static float scalar(float lvl, int fscalar, float min, float max) { return fscalar ? lvl : (lvl - min) / (max - min); }

static void fill_ep(ENDPOINT *e, int i)
{
	char name[128];
	snprintf(name, sizeof name, "%s (%s)", eps[i].desc, ADAPTERNAME);
	setw(&e->id, eps[i].id); setw(&e->manuf, "Creative Technology Ltd"); setw(&e->friendly, name); setw(&e->desc, eps[i].desc);
	setw(&e->adapter, ADAPTERNAME); setw(&e->dsguid, eps[i].dsguid); setw(&e->friendlymkt, name); setw(&e->adaptermkt, ADAPTERNAME);
	e->dwSize = sizeof(ENDPOINT); e->flow = eps[i].flow; e->type = eps[i].type; e->clsid = &SOUNDCORE; e->state = eps[i].state;
}
static void fill_adapter(ADAPTER *a)
{
	a->dwSize = sizeof(ADAPTER); setw(&a->name, ADAPTERNAME); setw(&a->namemkt, ADAPTERNAME); setw(&a->customid, "USB_VID_041E_PID_3EB0");
}
static void free_ep(ENDPOINT *e)
{
	W **s[] = {&e->id, &e->manuf, &e->friendly, &e->desc, &e->adapter, &e->dsguid, &e->friendlymkt, &e->adaptermkt};
	for (int i = 0; i < 8; i++) setw(s[i], NULL);
}
static int match(int i, uint32_t flow, uint32_t type, uint32_t state, const ADAPTER *a)
{
	return (eps[i].flow & flow) && (eps[i].type & type) && (eps[i].state & state) && (!a || !a->name || weq(a->name, ADAPTERNAME));
}
static int adapter_present(uint32_t state) { for (int i = 0; i < NEP; i++) if (match(i, 3, 0xFFFFFFFF, state, NULL)) return 1; return 0; }
static R list_eps(uint32_t flow, uint32_t type, uint32_t state, const ADAPTER *a, COLLECTION *c)
{
	ENDPOINT *arr = calloc(NEP, sizeof(ENDPOINT));
	c->count = 0; c->size = sizeof(ENDPOINT); c->arr = arr;
	for (int i = 0; i < NEP; i++) if (match(i, flow, type, state, a)) fill_ep(&arr[c->count++], i);
	return OK;
}
static int app_slot(const W *app)
{
	int i;
	if (!app) return -1;
	for (i = 0; i < 16 && apps[i].app; i++) if (wweq(apps[i].app, app)) return i;
	if (i == 16) return -1;
	apps[i].app = wcopy(app); apps[i].ep[0] = apps[i].ep[1] = -1;
	return i;
}

/* handles: callbacks, KS nodes, monitors; a handle is its slot number + 1 */
static void *add(int kind, void *fn, intptr_t user, int ep, int sub)
{
	for (int i = 0; i < 64; i++) if (!hs[i].kind) { memset(&hs[i], 0, sizeof hs[i]); hs[i].kind = kind; hs[i].fn = fn; hs[i].user = user; hs[i].ep = ep; hs[i].sub = sub; return (void *)(intptr_t)(i + 1); }
	return NULL;
}
static int slot(void *h, int kind) { intptr_t i = (intptr_t)h - 1; return (i >= 0 && i < 64 && hs[i].kind == kind) ? (int)i : -1; }
static R del(void *h, int kind) { int i = slot(h, kind); if (i < 0) return BADPARAM; hs[i].kind = 0; return OK; }

/* the notification data travels in a 32-bit LPARAM, as declared: keep it in the low 2 GB */
static NOTIFYDATA *low_notifydata(void)
{
	static NOTIFYDATA *p;
	for (uintptr_t a = 0x10000000; !p && a < 0x80000000u; a += 0x10000000) {
		void *m = mmap((void *)a, 4096, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
		if (m != MAP_FAILED && (uintptr_t)m < 0x80000000u) p = m; else if (m != MAP_FAILED) munmap(m, 4096);
	}
	return p;
}
static void notify(uint32_t msg, int ep, uint32_t role)
{
	NOTIFYDATA *d = low_notifydata();
	if (!d) return;
	*d = (NOTIFYDATA){sizeof(NOTIFYDATA), wdup(eps[ep].id), eps[ep].flow, role, eps[ep].state, 0};
	for (int i = 0; i < 64; i++) if (hs[i].kind == NOTIFY) ((NOTIFYPROC)hs[i].fn)(msg, (int32_t)(intptr_t)d, (int32_t)hs[i].user);
	free(d->id);
}
static void volume_changed(int ep, const GUID *ctx)
{
	VOLUMEDATA d = {sizeof(VOLUMEDATA), wdup(eps[ep].id), *ctx, eps[ep].mute, eps[ep].vol, eps[ep].channels, eps[ep].chvol};
	for (int i = 0; i < 64; i++) if (hs[i].kind == VOLUME && hs[i].ep == ep) ((DATAPROC32)hs[i].fn)(&d, (int32_t)hs[i].user);
	free(d.id);
}
/* sub: 1/2 listen-to-device volume/mute, 3 KS volume node, 4 AGC node, 6/7 monitoring volume/mute */
static void control_changed(int ep, int sub, const GUID *ctx)
{
	CONTROLDATA d = {sizeof(CONTROLDATA), wdup(eps[ep].id), sub, *ctx};
	for (int i = 0; i < 64; i++)
		if (hs[i].fn && hs[i].ep == ep && ((hs[i].kind == CONTROL && hs[i].sub == sub) || (hs[i].kind == KSVOL && sub == 3) ||
			(hs[i].kind == KSAGC && sub == 4) || (hs[i].kind == MONCTRL && hs[i].sub == sub)))
			((DATAPROC)hs[i].fn)(&d, hs[i].user);
	free(d.id);
}
static void monitoring_changed(int output)
{
	MONCHANGEDATA d = {sizeof(MONCHANGEDATA), output, NOGUID, NULL};
	for (int i = 0; i < 64; i++) if (hs[i].kind == MONCHANGE) ((DATAPROC32)hs[i].fn)(&d, (int32_t)hs[i].user);
}

/* ---- endpoints and adapters ---- */
R CSCTGetAudioEndpointInfoEx(const W *id, uint32_t misc, ENDPOINT *e) { int i = find(id); if (i < 0) return NOTFOUND; fill_ep(e, i); return OK; }
R CSCTGetAudioEndpointState(const W *id, uint32_t *state) { int i = find(id); if (i < 0) return NOTFOUND; *state = eps[i].state; return OK; }
R CSCTEnableAudioEndpoint(const W *id, int32_t enable)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	eps[i].state = enable ? ACTIVE : DISABLED;
	notify(3, i, 0);
	return OK;
}
R CSCTReleaseAudioEndpoint(ENDPOINT *e) { e->clsid = NULL; return OK; }
R CSCTReleaseAudioAdapter(ADAPTER *a) { a->pv = NULL; return OK; }
R CSCTReleaseAudioEndpointCollection(COLLECTION *c)
{
	for (uint32_t i = 0; i < c->count; i++) free_ep(&((ENDPOINT *)c->arr)[i]);
	free(c->arr); c->arr = NULL; c->count = 0; return OK;
}
R CSCTReleaseAudioAdapterCollection(COLLECTION *c)
{
	for (uint32_t i = 0; i < c->count; i++) { ADAPTER *a = &((ADAPTER *)c->arr)[i]; setw(&a->name, NULL); setw(&a->namemkt, NULL); setw(&a->customid, NULL); }
	free(c->arr); c->arr = NULL; c->count = 0; return OK;
}
R CSCTGetAudioEndpointsEx4(uint32_t flow, uint32_t type, ADAPTER *a, uint32_t manuf, uint32_t misc, uint32_t state, void *oe, void *ie, COLLECTION *c)
{
	return list_eps(flow, type, state, a, c);
}
R CSCTGetAudioAdaptersEx4(uint32_t manuf, uint32_t misc, uint32_t state, void *oe, void *ie, COLLECTION *c)
{
	c->count = 0; c->size = sizeof(ADAPTER); c->arr = calloc(1, sizeof(ADAPTER));
	if (adapter_present(state)) fill_adapter(&((ADAPTER *)c->arr)[c->count++]);
	return OK;
}
R CSCTGetProductIDInfoOfAudioEndpoint(const W *id, int32_t checkctl, PRODUCTINFO *info, W **serial)
{
	if (find(id) < 0) return NOTFOUND;
	*info = (PRODUCTINFO){3 /* USB */, 0x041E, 0x3EB0, 0, 0};
	if (serial) { free(*serial); *serial = NULL; }
	return OK;
}
R CSCTGetAudioEndpointJackInfo(const W *id, COLLECTION *c)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	JACKINFO *j = calloc(1, sizeof(JACKINFO));
	*j = (JACKINFO){sizeof(JACKINFO), eps[i].flow == RENDER ? 3u : 1u, eps[i].colour, 1 /* 3.5 mm */, eps[i].geoloc, 0, 0, eps[i].state != 8};
	c->count = 1; c->arr = j; c->size = sizeof(JACKINFO);
	return OK;
}
R CSCTReleaseParamJackInfoCollection(COLLECTION *c) { free(c->arr); c->arr = NULL; c->count = 0; return OK; }

/* ---- default endpoints, last selection per application, selection dialogs ---- */
R CSCTGetDefaultAudioEndpointEx(uint32_t flow, uint32_t role, uint32_t misc, ENDPOINT *e)
{
	if (flow != RENDER && flow != CAPTURE) return BADPARAM;
	int i = defaults[flow - 1];
	if (eps[i].state != ACTIVE) return NOTFOUND;
	fill_ep(e, i); return OK;
}
R CSCTSetDefaultAudioEndpoint(const W *id, uint32_t role)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (role < 1 || role > 3) return BADPARAM;
	defaults[eps[i].flow - 1] = i;
	notify(0, i, role);
	return OK;
}
R CSCTSetAudioEndpoint(const W *id, uint32_t flow, const W *app)
{
	int i = find(id), a = app_slot(app);
	if (i < 0) return NOTFOUND;
	if (a < 0 || eps[i].flow != flow) return BADPARAM;
	apps[a].ep[flow - 1] = i; return OK;
}
R CSCTGetAndResolveLastSelectedAudioEndpointEx(uint32_t flow, const W *app, uint32_t state, uint32_t role, uint32_t misc, ENDPOINT *e)
{
	if (flow != RENDER && flow != CAPTURE) return BADPARAM;
	int a = app_slot(app), i = (a >= 0) ? apps[a].ep[flow - 1] : -1;
	if (i < 0 || !(eps[i].state & state)) i = defaults[flow - 1];
	if (!(eps[i].state & state)) return NOTFOUND;
	fill_ep(e, i); return OK;
}
R CSCTGetAndResolveLastSelectedAudioAdapter(const W *app, uint32_t state, uint32_t flowcoll, uint32_t flow, uint32_t role, uint32_t misc, ADAPTER *a, COLLECTION *c)
{
	if (!adapter_present(state)) return NOTFOUND;
	fill_adapter(a);
	return list_eps(flowcoll, 0xFFFFFFFF, state, NULL, c);
}
R CSCTLaunchAudioAdapterSelectionDlgEx3(const W *app, const W *name, uint32_t manuf, uint32_t misc, uint32_t state, int32_t mkt, const W *caption, const W *body, int32_t *result)
{
	*result = adapter_present(state); /* the only adapter: the one the last selection resolves to */
	return OK;
}
R CSCTLaunchAudioEndpointSelectionDlgEx3(uint32_t flow, uint32_t type, ADAPTER *ad, const W *app, const W *name, uint32_t manuf, uint32_t misc, uint32_t state,
	int32_t mkt, const W *caption, const W *body, int32_t *result)
{
	int a = app_slot(app);
	if (a < 0) return BADPARAM;
	*result = 0;
	for (int f = RENDER; f <= CAPTURE; f++)
		for (int i = 0; i < NEP; i++) if ((flow & f) && match(i, f, type, state, ad)) { apps[a].ep[f - 1] = i; *result = 1; break; }
	return OK;
}

/* ---- notifications ---- */
R CSCTRegisterNotificationCallback(NOTIFYPROC fn, int32_t user, void **h) { *h = add(NOTIFY, fn, user, -1, 0); return *h ? OK : OPFAILED; }
R CSCTUnregisterNotificationCallback(void *h) { return del(h, NOTIFY); }
R CSCTRegisterVolumeCallback(const W *id, DATAPROC32 fn, int32_t user, void **h)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	*h = add(VOLUME, fn, user, i, 0); return *h ? OK : OPFAILED;
}
R CSCTUnregisterVolumeCallback(void *h) { return del(h, VOLUME); }
R CSCTRegisterControlChangeCallback(const W *id, int32_t sub, DATAPROC fn, int32_t user, void **h)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	*h = add(CONTROL, fn, user, i, sub); return *h ? OK : OPFAILED;
}
R CSCTUnregisterControlChangeCallback(void *h) { return del(h, CONTROL); }
R CSCTRegisterAudioEndpointMonitoringChangeCallback(const W *r1, const W *r2, DATAPROC32 fn, int32_t user, void **h)
{
	*h = add(MONCHANGE, fn, user, -1, 0); return *h ? OK : OPFAILED;
}
R CSCTUnregisterAudioEndpointMonitoringChangeCallback(void *h) { return del(h, MONCHANGE); }

/* ---- volumes and mutes ---- */
R CSCTGetMasterVolume(const W *id, int32_t fscalar, float *lvl) { int i = find(id); if (i < 0) return NOTFOUND; *lvl = level(eps[i].vol, fscalar, -96, 0); return OK; }
R CSCTSetMasterVolume(const W *id, int32_t fscalar, float lvl, const GUID *ctx)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	eps[i].vol = scalar(lvl, fscalar, -96, 0); volume_changed(i, ctx); return OK;
}
R CSCTGetMute(const W *id, int32_t *mute) { int i = find(id); if (i < 0) return NOTFOUND; *mute = eps[i].mute; return OK; }
R CSCTSetMute(const W *id, int32_t mute, const GUID *ctx) { int i = find(id); if (i < 0) return NOTFOUND; eps[i].mute = mute != 0; volume_changed(i, ctx); return OK; }
R CSCTGetChannelCount(const W *id, int32_t *n) { int i = find(id); if (i < 0) return NOTFOUND; *n = eps[i].channels; return OK; }
R CSCTGetChannelVolume(const W *id, int32_t fscalar, uint32_t ch, float *lvl)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (ch >= eps[i].channels) return BADPARAM;
	*lvl = level(eps[i].chvol[ch], fscalar, -96, 0); return OK;
}
R CSCTSetChannelVolume(const W *id, int32_t fscalar, uint32_t ch, float lvl, const GUID *ctx)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (ch >= eps[i].channels) return BADPARAM;
	eps[i].chvol[ch] = scalar(lvl, fscalar, -96, 0); volume_changed(i, ctx); return OK;
}

/* ---- KS nodes of the microphone: volume nodes 0 (volume) and 1 (boost), AGC node 0 ---- */
R CSCTOpenKsNodeTypeVolumeOfAudioEndpoint(const W *id, uint32_t index, DATAPROC fn, int32_t user, void **h)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].type != MICROPHONE || index > 1) return NOTFOUND;
	*h = add(KSVOL, fn, user, i, index); return *h ? OK : OPFAILED;
}
R CSCTCloseKsNodeTypeVolumeOfAudioEndpoint(void *h) { return del(h, KSVOL); }
R CSCTGetLevelRangeOfKsNodeTypeVolumeOfAudioEndpoint(void *h, float *min, float *max, float *step)
{
	int s = slot(h, KSVOL); if (s < 0) return BADPARAM;
	*min = KSMIN[hs[s].sub]; *max = KSMAX[hs[s].sub]; *step = KSSTEP[hs[s].sub]; return OK;
}
R CSCTGetLevelOfKsNodeTypeVolumeOfAudioEndpoint(void *h, int32_t fscalar, float *lvl)
{
	int s = slot(h, KSVOL); if (s < 0) return BADPARAM;
	int n = hs[s].sub; float db = eps[hs[s].ep].ksvol[n];
	*lvl = fscalar ? scalar(db, 0, KSMIN[n], KSMAX[n]) : db; return OK;
}
R CSCTSetLevelOfKsNodeTypeVolumeOfAudioEndpoint(void *h, int32_t fscalar, float lvl, const GUID *ctx)
{
	int s = slot(h, KSVOL); if (s < 0) return BADPARAM;
	int n = hs[s].sub;
	eps[hs[s].ep].ksvol[n] = fscalar ? level(lvl, 0, KSMIN[n], KSMAX[n]) : lvl;
	control_changed(hs[s].ep, 3, ctx); return OK;
}
R CSCTOpenKsNodeTypeAutoGainControlOfAudioEndpoint(const W *id, uint32_t index, DATAPROC fn, int32_t user, void **h)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].type != MICROPHONE || index > 0) return NOTFOUND;
	*h = add(KSAGC, fn, user, i, 0); return *h ? OK : OPFAILED;
}
R CSCTCloseKsNodeTypeAutoGainControlOfAudioEndpoint(void *h) { return del(h, KSAGC); }
R CSCTGetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(void *h, int32_t *on) { int s = slot(h, KSAGC); if (s < 0) return BADPARAM; *on = eps[hs[s].ep].agc; return OK; }
R CSCTSetStateOfKsNodeTypeAutoGainControlOfAudioEndpoint(void *h, int32_t on, const GUID *ctx)
{
	int s = slot(h, KSAGC); if (s < 0) return BADPARAM;
	eps[hs[s].ep].agc = on != 0; control_changed(hs[s].ep, 4, ctx); return OK;
}

/* ---- listen to device: output volume and mute of the recording endpoint (the handle holds the endpoint) ---- */
static R open_output(const W *id, void **h)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].flow != CAPTURE) return NOTFOUND;
	*h = (void *)(intptr_t)(i + 1); return OK;
}
static int output_ep(void *h) { intptr_t i = (intptr_t)h - 1; return (i >= 0 && i < NEP && eps[i].flow == CAPTURE) ? (int)i : -1; }
R CSCTOpenMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(const W *id, void **h) { return open_output(id, h); }
R CSCTCloseMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(void *h) { return output_ep(h) < 0 ? BADPARAM : OK; }
R CSCTGetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(void *h, int32_t fscalar, float *lvl)
{
	int i = output_ep(h); if (i < 0) return BADPARAM;
	*lvl = level(eps[i].outvol, fscalar, -96, 0); return OK;
}
R CSCTSetMasterVolumeForTheOutputVolumeOfAudioInputEndpoint(void *h, int32_t fscalar, float lvl, const GUID *ctx)
{
	int i = output_ep(h); if (i < 0) return BADPARAM;
	eps[i].outvol = scalar(lvl, fscalar, -96, 0); control_changed(i, 1, ctx); return OK;
}
R CSCTOpenMuteForTheOutputVolumeOfAudioInputEndpoint(const W *id, void **h) { return open_output(id, h); }
R CSCTCloseMuteForTheOutputVolumeOfAudioInputEndpoint(void *h) { return output_ep(h) < 0 ? BADPARAM : OK; }
R CSCTGetMuteForTheOutputVolumeOfAudioInputEndpoint(void *h, int32_t *mute) { int i = output_ep(h); if (i < 0) return BADPARAM; *mute = eps[i].outmute; return OK; }
R CSCTSetMuteForTheOutputVolumeOfAudioInputEndpoint(void *h, int32_t mute, const GUID *ctx)
{
	int i = output_ep(h); if (i < 0) return BADPARAM;
	eps[i].outmute = mute != 0; control_changed(i, 2, ctx); return OK;
}

/* ---- monitoring control of the playback endpoint: the recording endpoint heard on it (handle = &eps[ep]) ---- */
static int mon_ep(void *h) { for (int i = 0; i < NEP; i++) if (h == &eps[i] && eps[i].flow == RENDER) return i; return -1; }
R CSCTOpenMonitoringControl(const W *id, uint32_t flags, HANDLES *c)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	c->count = 0; c->arr = malloc(sizeof(void *));
	if (eps[i].flow == RENDER) c->arr[c->count++] = &eps[i];
	return OK;
}
R CSCTCloseMonitoringControl(HANDLES *c) { free(c->arr); c->arr = NULL; c->count = 0; return OK; }
R CSCTGetNameOfConnectorOfMonitoringControl(void *h, W **name)
{
	if (mon_ep(h) < 0) return BADPARAM;
	free(*name); *name = wdup(eps[1].desc); return OK;
}
R CSCTGetVolumeChannelCountOfMonitoringControl(void *h, uint32_t *n) { if (mon_ep(h) < 0) return BADPARAM; *n = 2; return OK; }
R CSCTGetVolumeLevelOfMonitoringControl(void *h, uint32_t ch, int32_t fscalar, float *lvl)
{
	int i = mon_ep(h); if (i < 0 || ch > 1) return BADPARAM;
	*lvl = level(eps[i].monvol[ch], fscalar, -34.5f, 12); return OK;
}
R CSCTGetHighestVolumeLevelOfMonitoringControl(void *h, int32_t fscalar, float *lvl)
{
	int i = mon_ep(h); if (i < 0) return BADPARAM;
	*lvl = level(eps[i].monvol[eps[i].monvol[1] > eps[i].monvol[0]], fscalar, -34.5f, 12); return OK;
}
R CSCTSetVolumeLevelOfMonitoringControl(void *h, uint32_t ch, int32_t fscalar, float lvl, const GUID *ctx)
{
	int i = mon_ep(h); if (i < 0 || ch > 1) return BADPARAM;
	eps[i].monvol[ch] = scalar(lvl, fscalar, -34.5f, 12); control_changed(i, 6, ctx); return OK;
}
R CSCTSetVolumeLevelUniformOfMonitoringControl(void *h, int32_t fscalar, float lvl, const GUID *ctx)
{
	int i = mon_ep(h); if (i < 0) return BADPARAM;
	eps[i].monvol[0] = eps[i].monvol[1] = scalar(lvl, fscalar, -34.5f, 12); control_changed(i, 6, ctx); return OK;
}
R CSCTGetMuteOfMonitoringControl(void *h, int32_t *mute) { int i = mon_ep(h); if (i < 0) return BADPARAM; *mute = eps[i].monmute; return OK; }
R CSCTSetMuteOfMonitoringControl(void *h, int32_t mute, const GUID *ctx)
{
	int i = mon_ep(h); if (i < 0) return BADPARAM;
	eps[i].monmute = mute != 0; control_changed(i, 7, ctx); return OK;
}
R CSCTRegisterMonitoringControlChangeCallback(void *h, int32_t sub, DATAPROC fn, intptr_t user, void **ph)
{
	int i = mon_ep(h); if (i < 0) return BADPARAM;
	*ph = add(MONCTRL, fn, user, i, sub); return *ph ? OK : OPFAILED;
}
R CSCTUnregisterMonitoringControlChangeCallback(void *h) { return del(h, MONCTRL); }

/* ---- audio-engine formats and encoders ---- */
R CSCTGetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(const W *id, uint32_t *rate, uint16_t *bits, uint16_t *ch, uint32_t *mask)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].flow != CAPTURE) return BADPARAM;
	*rate = eps[i].rate; *bits = eps[i].bits; *ch = eps[i].ch; *mask = eps[i].chmask; return OK;
}
R CSCTSetWindowsAudioEngineDeviceFormatOfAudioInputEndpoint(const W *id, uint32_t rate, uint16_t bits, uint16_t ch, uint32_t mask)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].flow != CAPTURE) return BADPARAM;
	eps[i].rate = rate; eps[i].bits = bits; eps[i].ch = ch; eps[i].chmask = mask; return OK;
}
R CSCTGetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(const W *id, uint32_t *rate, uint16_t *bits, GUID *sub)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].flow != RENDER) return BADPARAM;
	*rate = eps[i].rate; *bits = eps[i].bits; *sub = eps[i].subformat; return OK;
}
R CSCTSetWindowsAudioEngineDeviceFormatOfAudioOutputEndpoint(const W *id, uint32_t rate, uint16_t bits, GUID sub)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	if (eps[i].flow != RENDER) return BADPARAM;
	eps[i].rate = rate; eps[i].bits = bits; eps[i].subformat = sub; return OK;
}
R CSCTGetAvailableAudioEncodersByEndpoint(const W *id, ENCODERS *c)
{
	int i = find(id); if (i < 0) return NOTFOUND;
	memset(c, 0, sizeof *c); c->count = 2; memcpy(c->arr, ENCODERS_OF_EP, sizeof ENCODERS_OF_EP); return OK;
}
R CSCTCheckWhetherWASAPILoopbackRecordingSupportAPOEffects(int32_t *support) { *support = 1; /* as from Windows 8 */ return OK; }

/* ---- monitoring: the mic test (local) and the global input/output monitors (one per output endpoint) ---- */
static int monitor(int kind, int in, int out) { for (int i = 0; i < 64; i++) if (hs[i].kind == kind && hs[i].ep == in && hs[i].out == out) return i; return -1; }
static R start_global(int kind, const W *src, const W *dest, const ENCODING *enc)
{
	int in = find(src), out = find(dest);
	if (in < 0 || out < 0) return NOTFOUND;
	if (eps[in].state != ACTIVE || eps[out].state != ACTIVE) return OPFAILED;
	if (memcmp(&enc->guid, &ENC_DEFAULT, sizeof(GUID)) && memcmp(&enc->guid, &ENCODERS_OF_EP[0], sizeof(GUID)) && memcmp(&enc->guid, &ENCODERS_OF_EP[1], sizeof(GUID)))
		return BADFORMAT;
	for (int i = 0; i < 64; i++) if ((hs[i].kind == GLOBALIN || hs[i].kind == GLOBALOUT) && hs[i].out == out) return INUSE;
	void *h = add(kind, NULL, 0, in, 0); if (!h) return OPFAILED;
	hs[(intptr_t)h - 1].out = out; hs[(intptr_t)h - 1].enc = enc->guid;
	monitoring_changed(kind == GLOBALOUT);
	return OK;
}
static R stop_global(int kind, const W *src, const W *dest)
{
	int i = monitor(kind, find(src), find(dest));
	if (i < 0) return NOTFOUND;
	hs[i].kind = 0; monitoring_changed(kind == GLOBALOUT); return OK;
}
static R status_global(int kind, const W *src, const W *dest, int32_t *on, ENCODING *enc)
{
	int in = find(src), out = find(dest);
	if (in < 0 || out < 0) return NOTFOUND;
	int i = monitor(kind, in, out);
	*on = i >= 0; if (i >= 0) enc->guid = hs[i].enc; return OK;
}
R CSCTStartMonitorAudioInputEndpointEx2(const W *in, const W *out, uint32_t latency, uint32_t nbuf, uint32_t flag, ENCODING enc, void *effects, float vol, void **h)
{
	int i = find(in), o = find(out);
	if (i < 0 || o < 0) return NOTFOUND;
	*h = add(MONITOR, NULL, 0, i, 0); if (!*h) return OPFAILED;
	hs[(intptr_t)*h - 1].out = o; return OK;
}
R CSCTStopMonitorAudioInputEndpoint(void *h) { return del(h, MONITOR); }
R CSCTStartGlobalMonitorAudioInputEndpointEx2(const W *in, const W *out, uint32_t latency, uint32_t nbuf, uint32_t flag, ENCODING enc, EFFECTS effects, void *hwnd, float vol)
{
	return start_global(GLOBALIN, in, out, &enc);
}
R CSCTStopGlobalMonitorAudioInputEndpointEx(const W *in, const W *out, void *hwnd) { return stop_global(GLOBALIN, in, out); }
R CSCTGetGlobalMonitorAudioInputEndpointStatusEx(const W *in, const W *out, int32_t *on, ENCODING *enc, EFFECTS *effects)
{
	effects->count = 0; return status_global(GLOBALIN, in, out, on, enc);
}
R CSCTStartGlobalMonitorAudioOutputEndpointEx(const W *src, const W *dest, uint32_t latency, uint32_t nbuf, uint32_t flag, ENCODING enc, void *hwnd)
{
	return start_global(GLOBALOUT, src, dest, &enc);
}
R CSCTStopGlobalMonitorAudioOutputEndpointEx(const W *src, const W *dest, void *hwnd) { return stop_global(GLOBALOUT, src, dest); }
R CSCTGetGlobalMonitorAudioOutputEndpointStatusEx(const W *src, const W *dest, int32_t *on, ENCODING *enc) { return status_global(GLOBALOUT, src, dest, on, enc); }
