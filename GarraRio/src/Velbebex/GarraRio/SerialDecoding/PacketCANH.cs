/*
 * Renders the fields of one CAN frame taken from a line where '1' is dominant and '0' recessive,
 * so multi-bit strings go through Invert before they are formatted. Each getter reads a raw string
 * held by the PacketCANBase base and returns '-' when that string is empty. ID, DATA, CRCSeq and
 * GeneratedCRC follow the packetizer's per-field display format: Hex, ASCII, Decimal, or otherwise
 * the inverted bits. ComputeCRC fills _generatedCRC, so it must run before GeneratedCRC can show
 * anything but '-'.
 */
using Velbebex.GarraRio.Properties;
using System;
using System.Text;
namespace Velbebex.GarraRio.SerialDecoding
{
	internal class PacketCANH : PacketCANBase
	{
		/// <summary>
		/// These two polarity characters are what the bit tests, the ACK decoding and ComputeCRC
		/// compare against; PacketCANL swaps them.
		/// </summary>
		private char RecessiveBit()
		{
			return '0';
		}

		private char DominantBit()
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
				return this._rtr;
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
				return this._srr;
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
				return this._ide;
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
				return this._r0;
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
				return this._r1;
			}
		}

		public override string DLC
		{
			get
			{
				// In any non-binary format the DLC is shown as the byte count from GetDatalen
				// instead of the raw four bits.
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
				return this._crcDelim;
			}
		}

		public override string ACKSlot
		{
			get
			{
				if (string.IsNullOrEmpty(this._ackSlot))
				{
					return "-";
				}
				// In non-binary formats a single dominant ACK bit reads as acknowledged and a
				// recessive one as not; any other content falls through to the raw string.
				if (this._packetizer.GetDisplayFormat("ACKSlot") == "Hex" || this._packetizer.GetDisplayFormat("ACKSlot") == "ASCII" || this._packetizer.GetDisplayFormat("ACKSlot") == "Decimal")
				{
					if (this._ackSlot == this.DominantBit().ToString())
					{
						return Resources.Acknowledged;
					}
					if (this._ackSlot == this.RecessiveBit().ToString())
					{
						return Resources.NotAcknowledged;
					}
				}
				return this._ackSlot;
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
				return this._ackDelim;
			}
		}

		/// <summary>
		/// Generator bits that ComputeCRC XORs into its 15-position register; the character at
		/// index l goes with register position l.
		/// </summary>
		public override string Polynomial
		{
			get
			{
				return "100110011010001";
			}
		}

		public override string GeneratedCRC
		{
			get
			{
				try
				{
					// ComputeCRC stores _generatedCRC in line polarity, so every branch inverts it
					// back before converting.
					if (string.IsNullOrEmpty(this._generatedCRC) || this._generatedCRC == "-")
					{
						return "-";
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "Hex")
					{
						return PacketCANBase.ConvertToHex(this.Invert(this._generatedCRC), true);
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "ASCII")
					{
						return PacketCANBase.ConvertToAscii(this.Invert(this._generatedCRC), true);
					}
					if (this._packetizer.GetDisplayFormat("CRCSeq") == "Decimal")
					{
						return PacketCANBase.ConvertToDecimal(this.Invert(this._generatedCRC), true);
					}
					return this.Invert(this._generatedCRC);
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

		public PacketCANH(PacketDecoderBase packetizer, bool isLAChannel) : base(packetizer, isLAChannel)
		{
		}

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
		/// DLC bits are stored inverted, so each code is the complement of the count. '1111' gives
		/// 0, '1101' (the complement of 0010) gives 2 and '1000' gives 7. Every code starting with
		/// '0' (complements 8 to 15) gives 8, and any other string, including one of the wrong
		/// length, gives 0.
		/// </summary>
		protected override int GetDatalen()
		{
			if (string.IsNullOrEmpty(this._dlc))
			{
				return 0;
			}
			if (!(this._dlc == "1111"))
			{
				if (!(this._dlc == "1110"))
				{
					if (!(this._dlc == "1101"))
					{
						if (!(this._dlc == "1100"))
						{
							if (!(this._dlc == "1011"))
							{
								if (!(this._dlc == "1010"))
								{
									if (!(this._dlc == "1001"))
									{
										if (!(this._dlc == "1000"))
										{
											if (this._dlc == "0111" || this._dlc == "0110" || this._dlc == "0101" || this._dlc == "0100" || this._dlc == "0011" || this._dlc == "0010" || this._dlc == "0001" || this._dlc == "0000")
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
			// After inversion a set bit is '1', which is the character that triggers the
			// polynomial step below.
			string value = this.Invert(this._dataForCRCGeneration.ToString());
			char[] array = new char[15];
			// The register starts with all 15 positions at '0'.
			for (int i = 0; i < 15; i++)
			{
				array[i] = this.RecessiveBit();
			}
			for (int j = 0; j < value.Length; j++)
			{
				// Feedback bit: EXOR combines the incoming bit with the register's last position,
				// with '1' passed as the set value.
				char c = PacketCANBase.EXOR(value[j], array[14], this.DominantBit());
				// Every position moves up by one, dropping position 14 and clearing position 0.
				for (int k = 14; k >= 1; k--)
				{
					array[k] = array[k - 1];
				}
				array[0] = this.RecessiveBit();
				// On a set feedback bit the whole register is XORed with Polynomial, position by
				// position.
				if (c == this.DominantBit())
				{
					for (int l = 0; l < 15; l++)
					{
						array[l] = PacketCANBase.EXOR(array[l], this.Polynomial[l], this.DominantBit());
					}
				}
			}
			StringBuilder stringBuilder = new StringBuilder();
			for (int m = 0; m < 15; m++)
			{
				stringBuilder.Append(array[m]);
			}
			// The register is read out from position 0 to 14 and passed through SwapMSBToLSB. It
			// is then inverted back to line polarity, matching how the other raw fields are
			// stored.
			string value2 = PacketCANBase.SwapMSBToLSB(stringBuilder).ToString();
			this._generatedCRC = this.Invert(value2);
		}

		/// <summary>
		/// The Binary variants pass a format that matches none of the Hex, ASCII or Decimal
		/// branches, so they return the inverted bits unconverted.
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
		/// Inverts the raw ID and converts it to the requested format. An empty or '-' value gives
		/// '-', as does an ArgumentException, FormatException or OverflowException from a
		/// converter.
		/// </summary>
		private string GetID(string displayformat)
		{
			try
			{
				string text = this.Invert(this._id);
				if (string.IsNullOrEmpty(text) || text == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(text);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(text);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(text);
				}
				return text;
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
				// A zero data length, including the one an unrecognised DLC gives, shows '-'
				// whatever the data bits hold.
				if (this.GetDatalen() == 0)
				{
					return "-";
				}
				string text = this.Invert(this._data);
				if (string.IsNullOrEmpty(text) || text == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(text, true);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(text, true);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(text, true);
				}
				return text;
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
				string text = this.Invert(this._transmittedCRC);
				if (string.IsNullOrEmpty(text) || text == "-")
				{
					return "-";
				}
				if (displayformat == "Hex")
				{
					return PacketCANBase.ConvertToHex(text);
				}
				if (displayformat == "ASCII")
				{
					return PacketCANBase.ConvertToAscii(text);
				}
				if (displayformat == "Decimal")
				{
					return PacketCANBase.ConvertToDecimal(text);
				}
				return text;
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
