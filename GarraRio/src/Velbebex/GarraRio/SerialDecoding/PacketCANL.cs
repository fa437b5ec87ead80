/*
 * Renders the fields of one CAN frame taken from a line where '0' is dominant and '1' recessive,
 * so ID, DATA, CRC sequence and computed CRC are formatted straight from the raw strings in the
 * PacketCANBase base. Single control bits such as RTR, IDE and the delimiters are shown through
 * Invert. Every getter falls back to '-' for empty input, and the multi-bit fields follow the
 * packetizer's per-field Hex, ASCII or Decimal display format. ComputeCRC must run before
 * GeneratedCRC can show anything but '-'.
 */
using Velbebex.GarraRio.Properties;
using System;
using System.Text;
namespace Velbebex.GarraRio.SerialDecoding
{
	internal class PacketCANL : PacketCANBase
	{
		private char DominantBit()
		{
			return '0';
		}

		private char RecessiveBit()
		{
			return '1';
		}

		public override string ID
		{
			get
			{
				return GetID(this._packetizer.GetDisplayFormat("ID"));
			}
		}

		public override string RTR
		{
			get
			{
				if (string.IsNullOrEmpty(this._rtr))
				{
					return "-";
				}
				// Control bits are inverted for display, so a dominant '0' RTR shows as '1';
				// PacketCANH shows these bits raw.
				return Invert(this._rtr);
			}
		}

		public override string SRR
		{
			get
			{
				if (string.IsNullOrEmpty(this._srr))
				{
					return "-";
				}
				return Invert(this._srr);
			}
		}

		public override string IDE
		{
			get
			{
				if (string.IsNullOrEmpty(this._ide))
				{
					return "-";
				}
				return Invert(this._ide);
			}
		}

		public override string R0
		{
			get
			{
				if (string.IsNullOrEmpty(this._r0))
				{
					return "-";
				}
				return Invert(this._r0);
			}
		}

		public override string R1
		{
			get
			{
				if (string.IsNullOrEmpty(this._r1))
				{
					return "-";
				}
				return Invert(this._r1);
			}
		}

		public override string DLC
		{
			get
			{
				// In any non-binary format the DLC is shown as the byte count from GetDatalen
				// instead of the raw bits.
				if (this._packetizer.GetDisplayFormat("DLC") == "Hex" || this._packetizer.GetDisplayFormat("DLC") == "ASCII" || this._packetizer.GetDisplayFormat("DLC") == "Decimal")
				{
					return this.GetDatalen().ToString();
				}
				if (string.IsNullOrEmpty(this._dlc))
				{
					return "-";
				}
				return this._dlc;
			}
		}

		public override string DATA
		{
			get
			{
				return GetDATA(this._packetizer.GetDisplayFormat("DATA"));
			}
		}

		public override string CRCSeq
		{
			get
			{
				return GetCRCSEQ(this._packetizer.GetDisplayFormat("CRCSeq"));
			}
		}

		public override string CRCDelim
		{
			get
			{
				if (string.IsNullOrEmpty(this._crcDelim))
				{
					return "-";
				}
				return Invert(this._crcDelim);
			}
		}

		public override string ACKSlot
		{
			get
			{
				// The bit is inverted first, so a dominant '0' becomes '1', equal to RecessiveBit,
				// and is reported as acknowledged. As in PacketCANH, a dominant bit on the line
				// therefore means acknowledged.
				string text = Invert(this._ackSlot);
				if (string.IsNullOrEmpty(text))
				{
					return "-";
				}
				if (this._packetizer.GetDisplayFormat("ACKSlot") == "Hex" || this._packetizer.GetDisplayFormat("ACKSlot") == "ASCII" || this._packetizer.GetDisplayFormat("ACKSlot") == "Decimal")
				{
					if (text == this.RecessiveBit().ToString())
					{
						return Resources.Acknowledged;
					}
					if (text == this.DominantBit().ToString())
					{
						return Resources.NotAcknowledged;
					}
				}
				return text;
			}
		}

		public override string ACKDelim
		{
			get
			{
				if (string.IsNullOrEmpty(this._ackDelim))
				{
					return "-";
				}
				return Invert(this._ackDelim);
			}
		}

		public override string Polynomial
		{
			get
			{
				// Same generator string as PacketCANH; ComputeCRC pairs index l with register
				// position l.
				return "100110011010001";
			}
		}

		public override string GeneratedCRC
		{
			get
			{
				try
				{
					// _generatedCRC is already in display polarity here, so no inversion is
					// applied before converting.
					if (string.IsNullOrEmpty(this._generatedCRC) || this._generatedCRC == "-")
					{
						return "-";
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "Hex")
					{
						return PacketCANBase.ConvertToHex(this._generatedCRC, true);
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "ASCII")
					{
						return PacketCANBase.ConvertToAscii(this._generatedCRC, true);
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "Decimal")
					{
						return PacketCANBase.ConvertToDecimal(this._generatedCRC, true);
					}
					return this._generatedCRC;
				}
				catch (ArgumentException)
				{
					return "-";
				}
				catch (FormatException)
				{
					return "-";
				}
				catch (OverflowException)
				{
					return "-";
				}
			}
		}

		public PacketCANL(PacketDecoderBase packetizer, bool isLAChannel) : base(packetizer, isLAChannel)
		{
		}

		/// <summary>
		/// The bit tests compare against this class's polarity, so '0' counts as dominant here.
		/// </summary>
		public override bool IsBitDominant(char bit)
		{
			if (bit == this.DominantBit())
			{
				return true;
			}
			return false;
		}

		public override bool IsBitDominant(DecodedSymbol bit)
		{
			if (bit.SignalCharacter == this.DominantBit())
			{
				return true;
			}
			return false;
		}

		public override bool IsBitRecessive(char bit)
		{
			if (bit == this.RecessiveBit())
			{
				return true;
			}
			return false;
		}

		public override bool IsBitRecessive(DecodedSymbol bit)
		{
			if (bit.SignalCharacter == this.RecessiveBit())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// DLC bits map directly to counts. '0000' to '0111' give 0 to 7, and any code starting
		/// with '1' (8 to 15) gives 8. Anything else, including an empty or wrong-length string,
		/// gives 0.
		/// </summary>
		protected override int GetDatalen()
		{
			if (string.IsNullOrEmpty(this._dlc))
			{
				return 0;
			}
			if (!(this._dlc == "0000"))
			{
				if (!(this._dlc == "0001"))
				{
					if (!(this._dlc == "0010"))
					{
						if (!(this._dlc == "0011"))
						{
							if (!(this._dlc == "0100"))
							{
								if (!(this._dlc == "0101"))
								{
									if (!(this._dlc == "0110"))
									{
										if (!(this._dlc == "0111"))
										{
											if (this._dlc == "1000" || this._dlc == "1001" || this._dlc == "1010" || this._dlc == "1011" || this._dlc == "1100" || this._dlc == "1101" || this._dlc == "1110" || this._dlc == "1111")
											{
												return 8;
											}
											return 0;
										}
										return 7;
									}
									return 6;
								}
								return 5;
							}
							return 4;
						}
						return 3;
					}
					return 2;
				}
				return 1;
			}
			return 0;
		}

		public override void ComputeCRC()
		{
			// The collected bits are used as they are, since '1' is already the set value here.
			string text = this._dataForCRCGeneration.ToString();
			char[] array = new char[15];
			// The register starts with all 15 positions at '0', which is DominantBit here.
			for (int i = 0; i < 15; i++)
			{
				array[i] = this.DominantBit();
			}
			for (int j = 0; j < text.Length; j++)
			{
				// Feedback bit: EXOR combines the incoming bit with register position 14, with '1'
				// as the set value as in PacketCANH.
				char c = PacketCANBase.EXOR(text[j], array[14], this.RecessiveBit());
				// Every position moves up by one and position 0 is cleared.
				for (int k = 14; k >= 1; k--)
				{
					array[k] = array[k - 1];
				}
				array[0] = this.DominantBit();
				// On a set feedback bit the whole register is XORed with Polynomial, position by
				// position.
				if (c == this.RecessiveBit())
				{
					for (int l = 0; l < 15; l++)
					{
						array[l] = PacketCANBase.EXOR(array[l], this.Polynomial[l], this.RecessiveBit());
					}
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int m = 0; m < 15; m++)
			{
				stringBuilder.Append(array[m]);
			}
			// The register is read out from position 0 to 14 and passed through SwapMSBToLSB. It
			// is stored without the inversion PacketCANH applies.
			this._generatedCRC = PacketCANBase.SwapMSBToLSB(stringBuilder).ToString();
		}

		/// <summary>
		/// Binary matches none of the conversion branches, so the raw bits come back unchanged.
		/// </summary>
		public override string GetBinaryID()
		{
			return GetID("Binary");
		}

		public override string GetBinaryDATA()
		{
			return GetDATA("Binary");
		}

		public override string GetBinaryCRCSEQ()
		{
			return GetCRCSEQ("Binary");
		}

		/// <summary>
		/// Gives '-' for an empty or '-' ID, and for an ArgumentException, FormatException or
		/// OverflowException from a converter.
		/// </summary>
		private string GetID(string displayformat)
		{
			try
			{
				if (string.IsNullOrEmpty(this._id) || this._id == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(this._id);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(this._id);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(this._id);
				}
				return this._id;
			}
			catch (ArgumentException)
			{
				return "-";
			}
			catch (FormatException)
			{
				return "-";
			}
			catch (OverflowException)
			{
				return "-";
			}
		}

		private string GetDATA(string displayformat)
		{
			try
			{
				// A zero data length from GetDatalen shows the data as '-' before its bits are
				// looked at.
				if (this.GetDatalen() == 0)
				{
					return "-";
				}
				if (string.IsNullOrEmpty(this._data) || this._data == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(this._data, true);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(this._data, true);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(this._data, true);
				}
				return this._data;
			}
			catch (ArgumentException)
			{
				return "-";
			}
			catch (FormatException)
			{
				return "-";
			}
			catch (OverflowException)
			{
				return "-";
			}
		}

		/// <summary>
		/// Follows the same pattern as GetID for the transmitted CRC bits. Unlike GeneratedCRC, it
		/// calls the converters without the extra true argument.
		/// </summary>
		private string GetCRCSEQ(string displayformat)
		{
			try
			{
				if (string.IsNullOrEmpty(this._transmittedCRC) || this._transmittedCRC == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(this._transmittedCRC);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(this._transmittedCRC);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(this._transmittedCRC);
				}
				return this._transmittedCRC;
			}
			catch (ArgumentException)
			{
				return "-";
			}
			catch (FormatException)
			{
				return "-";
			}
			catch (OverflowException)
			{
				return "-";
			}
		}
	}
}
