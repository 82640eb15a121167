/* Stand-in for CTSWUpdate.dll, the software updater behind CTSWUpdateLibrary
   (SBE/Framework/CTSWUpdate.cs). The auto-check setting is kept in memory (on, as installed);
   it stands in for an update server, so a new version is available only once
   CTStubSetNewVersionAvailable (stand-in only) says so. */
#include <stdint.h>

#define S_OK 0

static int AutoCheck = 1;
static int NewVersionAvailable = 0;

void CTStubSetNewVersionAvailable(int Available)
{
	NewVersionAvailable = Available;
}

int CTActivateSoftwareUpdate(void)
{
	return S_OK;
}

int CTIsAutoCheckSoftwareUpdate(void)
{
	return AutoCheck;
}

int CTSetAutoCheckSoftwareUpdate(int Value)
{
	AutoCheck = Value ? 1 : 0;
	return S_OK;
}

int CTCheckNewSoftwareVersion(int *Available)
{
	*Available = NewVersionAvailable;
	return S_OK;
}
