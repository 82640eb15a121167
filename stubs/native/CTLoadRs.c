/* Stand-in for CTLoadRs.dll, the driver's resource-language library (SBE/Framework/CTLoadRs.cs):
   only the language selector the program calls. It shows no dialog here, so the dialog is
   always cancelled and the language stays as it is. */
#include <stdint.h>

#define S_OK 0
#define IDCANCEL 2

int CTLaunchResourceLanguageSelector(void *Hwnd, const uint16_t *SoftwareID, const uint16_t *SoftwareFriendlyName,
	const uint16_t *DialogCaptionText, const uint16_t *DialogBodyText, int *DialogBoxResult)
{
	(void)Hwnd; (void)SoftwareID; (void)SoftwareFriendlyName; (void)DialogCaptionText; (void)DialogBodyText;
	*DialogBoxResult = IDCANCEL;
	return S_OK;
}
