using System;

namespace Meltazo
{
	/// <summary>
	/// The speaker module data format contains a 4-byte speaker configuration number,
	/// a 4-byte speaker physical size parameter, and a (variable length) byte arrary 
	/// containing any parameters that pertain to a particular speaker module.
	/// 
	///                                                 PACKED STRUCTURE
	/// ------------------------------------------------------------------------------------------
	///                       32-bit value            |     8-bit   |   8-bit |   8-bit  |  8-bit
	///                          0x......d1           |  0x......d2 |0x..d3...| 0x....d4 |0x d5....
	/// Speaker Configuration ID----------------------+```````````````````````````````````````````
	///                                               |
	/// Speaker Physical Size parameter(unit is 1/10 inch)----------------------------------------
	///                                               |
	/// Optional Speaker Present,    |Right|AUX|Sub|C|F |``````````````````````````````````````````
	///	Speaker crossover point      |rf   |f  |  f| |  |
	///                              d1   d2  d3  d4   d5
	/// </summary>
	class SpeakerModelData
	{
		public byte[] ModelData;
		public UInt32 ModelID;
		public String ModelDisplayName;
		public UInt32 SpeakerConfig;
		public UInt32 SpeakerPhysicalSize;
		public UInt32 SpeakerOptionalSpk;

		public SpeakerModelData()
		{
			// C# zeroes a new array, so every flag in ModelData starts clear.
			ModelData = new byte[16];	// 16 bytes in total
			for (int i = 0; i < 16; i++)
			{
				ModelData[i] = 0;
			}
			ModelDisplayName = "";
		}
		public bool IsSpeakerCfgSet() 
		{
			// Bit 0 of the first byte means the speaker configuration is set, and bit 1 means EQ
			// is set. The built-in model never sets ModelData, so both read false.
			return (ModelData[0] & 0x01) == 0x01; 
		}
		public bool IsSpeakerEQSet()
		{
			return (ModelData[0] & 0x02) == 0x02;
		}
	}

	/// <summary>
	/// The SpeakerModelDB maintains a simple list interface for enumerating speaker models. 
	/// It creates the SpeakerModelData structures of the known speaker models.
	/// </summary>
	class SpeakerModelDB
	{
		SpeakerModelData[] SpkModel;
		Int32	SpkModelCount;

		public SpeakerModelDB()
		{
		}

		public bool LoadSpeakerModels()
		{
			// The count must match the array length, because the getters bound their indexes by
			// SpkModelCount.
			SpkModelCount = 1;
			SpkModel = new SpeakerModelData[SpkModelCount];
			for (int i = 0; i < SpkModelCount; i ++)
			{
				SpkModel[i] = new SpeakerModelData();

				if (i == 0)
				{
					SpkModel[i].ModelDisplayName = "E-MU XM7";
					SpkModel[i].ModelID = 1;
					SpkModel[i].SpeakerConfig = 0x3003;
					SpkModel[i].SpeakerOptionalSpk = 0x03;
					SpkModel[i].SpeakerPhysicalSize = 0x00;
				}
			}
			// With the one hard-coded model, this is always true.
			return SpkModelCount > 0;
		}

		/// <summary>
		/// This is 0 before LoadSpeakerModels, so both lookups return null without touching the
		/// null array.
		/// </summary>
		public int GetSpeakerModelCount() { return SpkModelCount; }

		public SpeakerModelData GetSpeakerModelData(
				int nModelIndex)
		{
			// An out-of-range index returns null instead of throwing.
			if ((nModelIndex >= 0) && (nModelIndex < SpkModelCount))
				return SpkModel[nModelIndex];
			else
				return null;
		}

		/// <summary>
		/// This returns the first match, so a later model with a duplicate ModelID is never found.
		/// </summary>
		public SpeakerModelData FindSpeakerModelData(
				UInt32 nModelID)
		{
			for (int i = 0; i < SpkModelCount; i ++)
			{
				if (SpkModel[i].ModelID == nModelID)
				{
					return SpkModel[i];
				}
			}
			return null;
		}
	}
}
