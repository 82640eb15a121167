/*
 * Base page whose hooks do nothing unless a page overrides them, as the demo page does with
 * UnloadPage to release its session.
 */
using System;
using System.Windows.Controls;

namespace Meltazo
{
	public class MalcolmPage : Page
	{
		public virtual void UnloadPage()
		{
		}
		public virtual void StopActivities()
		{
		}
		public virtual void ResetPage(Boolean AUpdateNow)
		{
		}
		public virtual void ResetDeviceInfo()
		{
		}
		public virtual void UpdateFeature(MalcolmGroupID AGroupID, MalcolmControlID AID, 
			Boolean AUpdateNow)
		{
		}
	}
}
