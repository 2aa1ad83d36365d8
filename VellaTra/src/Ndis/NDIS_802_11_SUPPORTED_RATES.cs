/*
 * Holds a list of 802.11 rate bytes, 8 or 16 long, and turns them into numeric rates and display
 * strings. SetRateBytes, used by the byte-array constructor, copies the raw bytes and sets both
 * the extended flag and the validity flag. Length, GetRate, GetRateString and the static ToString
 * all read the shared rateBytes buffer and respect those flags.
 */
#region Using Directives

using System;

#endregion

namespace VellaTra.Ndis
{
	/// <summary>
	/// Represents the supported data rates for an Ndis 802.11 network interface.
	/// </summary>
	public class NDIS_802_11_SUPPORTED_RATES
	{
		private bool isExtended;
		/// <summary>
		/// Always sized for 16 bytes; when not extended, only the first 8 are read through Length.
		/// </summary>
		internal byte [] rateBytes = new byte [16];
		/// <summary>
		/// Only SetRateBytes sets this true, so objects from the first two constructors print as
		/// "Unknown".
		/// </summary>
		internal bool isValid = false;


		public NDIS_802_11_SUPPORTED_RATES ()
		{
			isExtended = false;
		}


		public NDIS_802_11_SUPPORTED_RATES (bool isExtended)
		{
			this.isExtended = isExtended;
		}


		public NDIS_802_11_SUPPORTED_RATES (byte [] sourceBytes, long sourceIndex, long length)
		{
			SetRateBytes (sourceBytes, (int) sourceIndex, (int) length);
		}


		public bool IsExtended
		{
			get {return isExtended;}
		}


		public bool IsValid
		{
			get {return isValid;}
		}


		public int Length
		{
			get
			{
				if (isExtended)
				{
					return 16;
				}

				else
				{
					return 8;
				}
			}
		}


		public byte GetByte (int index)
		{
			return this.rateBytes [index];
		}


		public float GetRate (int index)
		{
			const byte Mask = 0x7F;

			// The top bit is masked off before halving, so the byte 0x96 gives 22 / 2 = 11.
			float rate = GetByte (index) & Mask;

			return rate / 2f;
		}


		public void SetRateBytes (byte [] sourceBytes, int sourceIndex, int length)
		{
			// Any other length marks the object invalid but leaves the earlier bytes and
			// isExtended as they were.
			if (length == 8)
			{
				Array.Copy (sourceBytes, sourceIndex, this.rateBytes, 0, length);
				isExtended = false;
				isValid = true;
			}

			else if (length == 16)
			{
				Array.Copy (sourceBytes, sourceIndex, this.rateBytes, 0, length);
				isExtended = true;
				isValid = true;
			}

			else
			{
				isValid = false;
			}
		}


		public override string ToString ()
		{
			return NDIS_802_11_SUPPORTED_RATES.ToString (this);
		}

		public string GetRateString (NDIS_802_11_SUPPORTED_RATES supportedRates, int index)
		{
			const byte Mask1 = 0x80;
			const byte Mask2 = 0x7F;

			// "??" means the data was never accepted, and "XX" means the index is past Length.
			if (!supportedRates.IsValid)
			{
				return "??";
			}

			else if (index >= supportedRates.Length)
			{
				return "XX";
			}

			else
			{
				float rate = supportedRates.GetByte (index) & Mask2;
				// A set top bit flags the rate as basic and adds " (b)".
				int basic  = supportedRates.GetByte (index) & Mask1;
				return rate/2f + (basic == Mask1 ? " (b)" : "");
			}
		}

		public string GetRateString (int index)
		{
			return GetRateString (this, index);
		}

		public static string ToString (NDIS_802_11_SUPPORTED_RATES supportedRates)
		{
			if (!supportedRates.IsValid)
			{
				return "Unknown";
			}

			else
			{
				string supportedString = "";
				int supportedCount = 0;

				for (int index = 0; index < supportedRates.Length; index++)
				{
					// Zero bytes count as empty slots and are skipped, so no stray separators
					// appear.
					if (supportedRates.GetByte (index) > 0)
					{
						if (supportedCount > 0)
						{
							supportedString += ", ";
						}

						supportedString += supportedRates.GetRate (index).ToString ();
						supportedCount ++;
					}
				}

				return supportedString;
			}
		}
	}
}
