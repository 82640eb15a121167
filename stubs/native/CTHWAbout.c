/* Stand-in for CTHWAbout.dll, the driver's About box behind CTHWAboutLibrary
   (SBE/Framework/CTHWAbout.cs). It shows no dialog here; the box has only OK. */
#define S_OK 0

int CTShowAboutBox(void *Hwnd, int ShowSoftwareVersion)
{
	(void)Hwnd; (void)ShowSoftwareVersion;
	return S_OK;
}
