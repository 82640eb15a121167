/* Stand-in for HKDetect.dll, the driver's global hotkey library (Scout mode hotkeys,
   SBE/Audio/HKDetectLibrary.cs). Hotkeys are kept in memory per endpoint and task; a key
   press is made with CTStubPressHotkey (stand-in only), which calls the registered
   callback with the pressed hotkey as the library does. Strings are UTF-16. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define S_FALSE 1
#define E_OUTOFMEMORY ((int)0x8007000E)
#define E_HOTKEY_ALREADY_REGISTERED ((int)0x80070581)	/* HRESULT_FROM_WIN32(ERROR_HOTKEY_ALREADY_REGISTERED) */
#define CTHK_CALLBACKEVENT_HKPRESSED 1
#define CTHK_CALLBACKEVENT_ENDPOINT_CLEARED 2
#define MAX_HOTKEYS 64

typedef struct
{
	uint32_t nTaskID;
	uint32_t nRunTimeUniqueTaskID;
	uint32_t nModifiers;
	uint32_t nVirtKey;
	uint32_t nEnableKey;
	uint32_t nRegisterResult;
	uint16_t *szEPID;
} CTHOTKEY;

typedef struct
{
	uint32_t dwCount;
	CTHOTKEY *pCTHotkeyArray;
} CTHOTKEYCOLLECTION;

typedef int (*CTHotkeyCallback)(int eEvent, CTHOTKEY *pCTHotkey, int lpClientData);

static CTHOTKEY Hotkeys[MAX_HOTKEYS];
static uint32_t HotkeyCount = 0;
static uint32_t NextUniqueTaskID = 1;
static CTHotkeyCallback Callback = NULL;
static int ClientData = 0;

static size_t wlen(const uint16_t *s)
{
	size_t n = 0;
	while (s && s[n])
		n++;
	return n;
}

static uint16_t *wdup(const uint16_t *s)
{
	size_t n = wlen(s);
	uint16_t *d = malloc((n + 1) * sizeof(uint16_t));
	if (d)
	{
		if (n)
			memcpy(d, s, n * sizeof(uint16_t));
		d[n] = 0;
	}
	return d;
}

static int wsame(const uint16_t *a, const uint16_t *b)
{
	size_t n = wlen(a);
	return n == wlen(b) && (n == 0 || memcmp(a, b, n * sizeof(uint16_t)) == 0);
}

static void RemoveAt(uint32_t i)
{
	free(Hotkeys[i].szEPID);
	Hotkeys[i] = Hotkeys[--HotkeyCount];
}

/* The registered hotkey that holds the key combination, or -1 */
static int Holder(uint32_t nModifiers, uint32_t nVirtKey)
{
	uint32_t i;
	for (i = 0; i < HotkeyCount; i++)
		if (Hotkeys[i].nRegisterResult == S_OK && Hotkeys[i].nModifiers == nModifiers && Hotkeys[i].nVirtKey == nVirtKey)
			return (int)i;
	return -1;
}

/* S_FALSE for a disabled hotkey, an error when an enabled one already holds the key */
static uint32_t RegisterResult(const CTHOTKEY *hk)
{
	if (!hk->nEnableKey)
		return S_FALSE;
	return Holder(hk->nModifiers, hk->nVirtKey) >= 0 ? (uint32_t)E_HOTKEY_ALREADY_REGISTERED : S_OK;
}

int CTInitHotkey(uint64_t ddwAppFlag, CTHotkeyCallback lpfnHKCallback, int lpClientData)
{
	(void)ddwAppFlag;
	Callback = lpfnHKCallback;
	ClientData = lpClientData;
	return S_OK;
}

int CTUninitHotkey(void)
{
	Callback = NULL;
	return S_OK;
}

/* The collection replaces the hotkeys of the endpoints it names */
int CTSetHotkey(CTHOTKEYCOLLECTION *pCTHotkeyCollection)
{
	uint32_t i, j;
	for (i = 0; i < pCTHotkeyCollection->dwCount; i++)
		for (j = HotkeyCount; j-- > 0;)
			if (wsame(Hotkeys[j].szEPID, pCTHotkeyCollection->pCTHotkeyArray[i].szEPID))
				RemoveAt(j);
	for (i = 0; i < pCTHotkeyCollection->dwCount; i++)
	{
		CTHOTKEY *hk = &pCTHotkeyCollection->pCTHotkeyArray[i];
		if (HotkeyCount == MAX_HOTKEYS)
			return E_OUTOFMEMORY;
		hk->nRunTimeUniqueTaskID = NextUniqueTaskID++;
		hk->nRegisterResult = RegisterResult(hk);
		Hotkeys[HotkeyCount] = *hk;
		Hotkeys[HotkeyCount].szEPID = wdup(hk->szEPID);
		HotkeyCount++;
	}
	return S_OK;
}

int CTGetHotkey(const uint16_t *lpwszEndpointId, CTHOTKEYCOLLECTION *pCTHotkeyCollection)
{
	uint32_t i, n = 0;
	pCTHotkeyCollection->dwCount = 0;
	pCTHotkeyCollection->pCTHotkeyArray = NULL;
	for (i = 0; i < HotkeyCount; i++)
		if (wsame(Hotkeys[i].szEPID, lpwszEndpointId))
			n++;
	if (n == 0)
		return S_OK;
	pCTHotkeyCollection->pCTHotkeyArray = malloc(n * sizeof(CTHOTKEY));
	if (!pCTHotkeyCollection->pCTHotkeyArray)
		return E_OUTOFMEMORY;
	for (i = 0; i < HotkeyCount; i++)
		if (wsame(Hotkeys[i].szEPID, lpwszEndpointId))
		{
			CTHOTKEY *hk = &pCTHotkeyCollection->pCTHotkeyArray[pCTHotkeyCollection->dwCount++];
			*hk = Hotkeys[i];
			hk->szEPID = wdup(Hotkeys[i].szEPID);
		}
	return S_OK;
}

int CTReleaseHKInfo(CTHOTKEYCOLLECTION *pCTHotkeyCollection)
{
	uint32_t i;
	for (i = 0; i < pCTHotkeyCollection->dwCount; i++)
		free(pCTHotkeyCollection->pCTHotkeyArray[i].szEPID);
	free(pCTHotkeyCollection->pCTHotkeyArray);
	pCTHotkeyCollection->dwCount = 0;
	pCTHotkeyCollection->pCTHotkeyArray = NULL;
	return S_OK;
}

/* nTaskID 0 unbinds every task of the endpoint; an endpoint left with no hotkey is reported cleared */
int CTUnbindHotkey(const uint16_t *lpwszEndpointId, uint32_t nTaskID)
{
	uint32_t i, removed = 0, left = 0;
	for (i = HotkeyCount; i-- > 0;)
		if (wsame(Hotkeys[i].szEPID, lpwszEndpointId))
		{
			if (nTaskID == 0 || Hotkeys[i].nTaskID == nTaskID)
			{
				RemoveAt(i);
				removed++;
			}
			else
				left++;
		}
	if (!removed)
		return S_FALSE;
	if (!left && Callback)
	{
		CTHOTKEY hk = { nTaskID, 0, 0, 0, 0, S_OK, (uint16_t *)lpwszEndpointId };
		Callback(CTHK_CALLBACKEVENT_ENDPOINT_CLEARED, &hk, ClientData);
	}
	return S_OK;
}

/* Stand-in only: the user presses a key combination (Win32 modifiers and virtual key) */
int CTStubPressHotkey(uint32_t nModifiers, uint32_t nVirtKey)
{
	int i = Holder(nModifiers, nVirtKey);
	CTHOTKEY hk;
	if (i < 0 || !Callback)
		return S_FALSE;
	hk = Hotkeys[i];
	Callback(CTHK_CALLBACKEVENT_HKPRESSED, &hk, ClientData);
	return S_OK;
}
