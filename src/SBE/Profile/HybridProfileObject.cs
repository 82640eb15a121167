/*
 * Holds one hybrid profile's indices and flags with its per-control effect parameters, reusing
 * HWProfileObject.GetParamDetailString so both kinds of profile render a value to the same text.
 */
using System.Collections.Generic;

namespace Meltazo
{
	public class HybridProfileObject
	{
		public uint ProfileIndex;
		public uint MainIndex;
		public uint SubIndex;
		public int AvatarID;
		public bool IsFactoryDefault;
		public bool IsCustomizable;
		public bool IsAutoSave;
		public bool HasInitialized;
		public List<HybridProfileEffectItem> EffectItemList = new List<HybridProfileEffectItem>();

		public void AddHybridProfileEffect(MalcolmControlID AID, stEffectsParamDetail AParamDetail)
		{
			HybridProfileEffectItem pItem = new HybridProfileEffectItem();
			pItem.MalCtrlID = AID;
			pItem.ParamDetail = AParamDetail;
			pItem.ParamDetailString = HWProfileObject.GetParamDetailString(AParamDetail);
			EffectItemList.Add(pItem);
		}

		/// <summary>
		/// Returns the first item whose ID matches; AValue keeps its prior content when none does.
		/// </summary>
		public bool GetHybridProfileEffectValueAsString(MalcolmControlID AID, ref string AValue)
		{
			foreach (HybridProfileEffectItem pItem in EffectItemList)
			{
				if (pItem.MalCtrlID == AID)
				{
					AValue = pItem.ParamDetailString;
					return true;
				}
			}
			return false;
		}
	}
}
