/* Stand-in for CTLoadRs.dll, the driver's resource-language library (SBE/Framework/CTLoadRs.cs):
   only the language selector the program calls. It shows no dialog here: the language the user
   picks is given beforehand with CTStubChooseLanguage (stand-in only); with none given the
   dialog is cancelled. The chosen language is kept in memory. Strings are UTF-16. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define IDOK 1
#define IDCANCEL 2

static uint16_t *ChosenLanguage = NULL;
static uint16_t *UILanguage = NULL;

static uint16_t *wdup(const uint16_t *s)
{
	size_t n = 0;
	uint16_t *d;
	while (s[n])
		n++;
	d = malloc((n + 1) * sizeof(uint16_t));
	if (d)
		memcpy(d, s, (n + 1) * sizeof(uint16_t));
	return d;
}

void CTStubChooseLanguage(const uint16_t *LangName)
{
	free(ChosenLanguage);
	ChosenLanguage = LangName ? wdup(LangName) : NULL;
}

int CTLaunchResourceLanguageSelector(void *Hwnd, const uint16_t *SoftwareID, const uint16_t *SoftwareFriendlyName,
	const uint16_t *DialogCaptionText, const uint16_t *DialogBodyText, int *DialogBoxResult)
{
	(void)Hwnd; (void)SoftwareID; (void)SoftwareFriendlyName; (void)DialogCaptionText; (void)DialogBodyText;
	if (!ChosenLanguage)
	{
		*DialogBoxResult = IDCANCEL;
		return S_OK;
	}
	free(UILanguage);
	UILanguage = ChosenLanguage;
	ChosenLanguage = NULL;
	*DialogBoxResult = IDOK;
	return S_OK;
}
