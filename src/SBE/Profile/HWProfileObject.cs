/*
 * Holds one hardware profile's indices and flags plus a list of per-control effect parameters.
 * Each added effect also stores a text form computed once by GetParamDetailString, which the
 * lookup method hands back for the first item with a matching control ID.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Meltazo
{
	public class HWProfileObject
	{
		public uint ProfileIndex;
		public uint MainIndex;
		public uint SubIndex;
		public int AvatarID;
		public bool IsFactoryDefault;
		public bool IsCustomizable;
		public bool IsAutoSave;
		public bool HasInitialized;
		public List<HWProfileEffectItem> EffectItemList = new List<HWProfileEffectItem>();

		public void AddHWProfileEffect(MalcolmControlID AID, stEffectsParamDetail AParamDetail)
		{
			HWProfileEffectItem pItem = new HWProfileEffectItem();
			pItem.MalCtrlID = AID;
			pItem.ParamDetail = AParamDetail;
			pItem.ParamDetailString = GetParamDetailString(AParamDetail);
			EffectItemList.Add(pItem);
		}

		/// <summary>
		/// Linear search; with duplicate IDs only the earliest item is found, and AValue is left
		/// unchanged when nothing matches.
		/// </summary>
		public bool GetHWProfileEffectValueAsString(MalcolmControlID AID, ref string AValue)
		{
			foreach (HWProfileEffectItem pItem in EffectItemList)
			{
				if (pItem.MalCtrlID == AID)
				{
					AValue = pItem.ParamDetailString;
					return true;
				}
			}
			return false;
		}

		// The profile's value as the text SoundCoreObject.GetParamAsHWProfileString / GetActivePresetAsString give for the current one
		internal static string GetParamDetailString(stEffectsParamDetail AParamDetail)
		{
			switch ((CTSoundCore._etParamType)AParamDetail.ParamType)
			{
				case CTSoundCore._etParamType.ETPARAM_TYPE_BOOLEAN:
					// Only the first byte is read and printed as a decimal number, e.g. "1".
					return AParamDetail.ParamValue[0].ToString();
				case CTSoundCore._etParamType.ETPARAM_TYPE_DWORD:
					// Read little-endian on Windows, so bytes 10 00 00 00 give "16".
					return BitConverter.ToUInt32(AParamDetail.ParamValue, 0).ToString();
				case CTSoundCore._etParamType.ETPARAM_TYPE_FLOAT:
					// Invariant culture keeps '.' as the decimal point, e.g. 0.5 gives "0.5".
					return BitConverter.ToSingle(AParamDetail.ParamValue, 0).ToString(CultureInfo.InvariantCulture);
				default:
					return "";
			}
		}
	}
}
