/*
 * Builds barcode strings. ToCode128 turns printable ASCII into a Code 128 string, switching
 * between copying characters one at a time and packing pairs of digits into one character. It then
 * appends a modulo-103 checksum character and a stop character, and Code128IsNumber is its
 * digit-run test. ToEan13 keeps twelve digits and appends the check digit computed by
 * Ean13Checksum.
 */
namespace Ellenia.Core.Services.Model.Extensions
{
    using System;

    public static class StringExtensions
    {
        public static string ToCode128(this string value)
        {
            int IntTemp;
            int IntPos;
            int IntW;
            int IntCheckSum;

            // isCTable true means characters are being copied one at a time; false means digits
            // are being packed in pairs. isUTable ends true only if every input character lies in
            // 32–126.
            bool isCTable = true;
            bool isUTable = true;

            string strRetVal = string.Empty;

            // An empty input, or any character outside 32–126, returns an empty string.
            if (value.Length > 0)
            {
                for (int intCharNo = 0; intCharNo < value.Length; intCharNo++)
                {
                    IntTemp = (char.Parse(value.Substring(intCharNo, 1)));

                    if (IntTemp < 32 || IntTemp > 126)
                    {
                        isUTable = false;
                        break;
                    }
                }

                if (isUTable)
                {
                    for (IntPos = 0; IntPos < value.Length;)
                    {
                        if (isCTable)
                        {
                            // Switching to pairs needs four digits at the start or when exactly
                            // four remain, and six anywhere else.
                            if ((IntPos == 0) || (IntPos + 4 == value.Length))
                                IntW = 4;
                            else
                                IntW = 6;

                            // A negative result means the whole run is digits.
                            IntW = Code128IsNumber(value, IntPos, IntW);

                            if (IntW < 0)
                            {
                                if (IntPos == 0)
                                    strRetVal = "Í";	//<C> Char	//ASCII-105 "i" - START Code 128 CTable
                                else
                                    strRetVal = strRetVal + "Ç";	//<C> Char	//ASCII-199 "ç" - CODE Code 128 CTable

                                isCTable = false;
                            }
                            else if (IntPos == 0)
                                strRetVal = "Ì";				//<C> Char	//ASCII-204 "ì" - START Code 128 UTable
                        }

                        if (!isCTable)
                        {
                            IntW = 2;
                            IntW = Code128IsNumber(value, IntPos, IntW);

                            if (IntW < 0)
                            {
                                // Two digits become one character: pairs below 95 are shifted by
                                // 32 and the rest by 100, so "12" gives ',' (44).
                                IntTemp = System.Int32.Parse(value.Substring(IntPos, 2));

                                if (IntTemp < 95)
                                    IntTemp = IntTemp + 32;
                                else
                                    IntTemp = IntTemp + 100;

                                strRetVal = strRetVal + Convert.ToChar(IntTemp);

                                IntPos = IntPos + 2;
                            }
                            else
                            {
                                // Fewer than two digits are ahead here, so a switch character is
                                // written and the next character is copied below in the same pass.
                                // For "12345" the pairs 12 and 34 are packed, then a switch is
                                // written and "5" is copied.
                                strRetVal = strRetVal + "È";	//<C> Char	//ASCII-200 "è" - CODE Code 128 UTable

                                isCTable = true;
                            }
                        }

                        if (isCTable)
                        {
                            strRetVal = strRetVal + value.Substring(IntPos, 1);

                            IntPos = IntPos + 1;
                        }
                    }

                    IntCheckSum = 0;

                    // Each output character is mapped back to its symbol value by undoing its
                    // shift. The start character counts once, and each later one is weighted by
                    // its position, all modulo 103.
                    for (int intCharNo = 0; intCharNo < strRetVal.Length; intCharNo++)
                    {
                        IntTemp = (char.Parse(strRetVal.Substring(intCharNo, 1)));

                        if (IntTemp < 127)
                            IntTemp = IntTemp - 32;
                        else
                            IntTemp = IntTemp - 100;

                        if (intCharNo == 0)
                            IntCheckSum = IntTemp;
                        else
                            IntCheckSum = (IntCheckSum + (intCharNo * IntTemp)) % 103;
                    }

                    // The checksum value is shifted into a character the same way as a digit pair.
                    if (IntCheckSum < 95)
                        IntCheckSum = IntCheckSum + 32;
                    else
                        IntCheckSum = IntCheckSum + 100;

                    strRetVal = strRetVal + Convert.ToChar(IntCheckSum) + "Î";
                }
            }

            return strRetVal;
        }

        /// <summary>
        /// Tests the MinCharPos characters starting at CharPos, scanning from the last one back.
        /// Returns -1 when all are digits, or otherwise the offset from CharPos of the last
        /// non-digit in the run. When the run would pass the end of the string, MinCharPos - 1
        /// comes back unchanged, e.g. asking for 2 with one character left returns 1.
        /// </summary>
        private static int Code128IsNumber(string InputValue, int CharPos, int MinCharPos)
        {
            MinCharPos = MinCharPos - 1;

            if ((CharPos + MinCharPos < InputValue.Length))
            {
                while (MinCharPos >= 0)
                {
                    if ((char.Parse(InputValue.Substring(CharPos + MinCharPos, 1)) < 48) ||
                        (char.Parse(InputValue.Substring(CharPos + MinCharPos, 1)) > 57))
                        break;

                    MinCharPos = MinCharPos - 1;

                }
            }

            return MinCharPos;
        }

		/// <summary>
		/// Generates checksum string as EAN13 and returns it.
		/// </summary>
		/// <param name="value">Original 12-digit data string</param>
		/// <returns>EAN13 13-digit result string</returns>
		public static string ToEan13(this string value)
		{
			// A length other than 12 or 13, or any non-digit, makes Ean13Checksum return -1.
			var checksum = Ean13Checksum(value);
			if (checksum == -1)
				throw new Exception("Invalid data length");

			// Only the first 12 digits are kept, so a 13-digit input has its last digit replaced
			// by the computed one; "590123412345" becomes "5901234123457".
			return string.Format("{0}{1}", value.Substring(0, 12), checksum);
		}

		private static int Ean13Checksum(string data)
		{
			int sum;
			if (data.Length != 12 && data.Length != 13)
			{
				// error: data string length must be 12 or 13
				return -1;
			}
			// error checking
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] < '0' || data[i] > '9')
				{
					// error: invalid character found in data string
					return -1;
				}
			}

			// calculate sum 
			sum = 0;
			// Only the first 12 digits count, so a thirteenth is ignored. Even indexes weigh 1 and
			// odd indexes weigh 3. For example, a sum of 87 gives check digit 3.
			for (int pos = 11; pos >= 0; pos--)
			{
				int c = data[pos] - '0';
				if ((pos & 1) == 0)
				{
					sum += (int)c;
				}
				else
				{
					sum += (int)c * 3;
				}
			}

			// calculate check value 
			int val = sum % 10;
			if (val != 0)
			{
				return 10 - val;
			}
			// A sum that is a multiple of 10 gives 0, keeping the check a single digit.
			return 0;
		}
    }
}
