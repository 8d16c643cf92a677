/*
 * Turns text into character strings for barcode fonts. Code128.StringToBarcode walks the input in
 * two modes. In one it copies characters singly; in the other it packs each digit pair into one
 * character. It inserts switch characters between the modes, then appends a weighted modulo-103
 * check character and a closing character. IsNumber decides when a digit run is long enough to
 * switch. Ean13.StringToBarcode appends the check digit that Checksum computes to the first 12
 * digits.
 */
using System;

namespace Ellenia.Core.Gui.Barcode
{
    public static class BarcodeConverter
    {
        public static class Code128
        {
            public static String StringToBarcode(string value)
            {
                Int32 intTemp = 0;
                Int32 intSum = 0;
                Int32 intIdx = 0;
                Int32 intLenChk = 0;
                // True while copying characters singly, false while packing digit pairs.
                bool boolCTempB = true;
                bool boolChckOk = true;
                string strOut = string.Empty;

                // Empty input returns an empty string, and so does input with any character
                // outside codes 32 to 126.
                if (value.Length > 0)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        intTemp = Char.Parse(value.Substring(i, 1));
                        if ((intTemp < 32) || (intTemp > 126))
                        {
                            boolChckOk = false;
                            break;
                        }
                    }
                    if (boolChckOk)
                    {
                        intIdx = 0;
                        while (intIdx < value.Length)
                        {
                            if (boolCTempB)
                            {
                                // A run of 4 digits is enough at the start or when exactly 4
                                // characters remain; elsewhere 6 are needed. For "AB123456", index
                                // 2 has 6 digits ahead, so pair mode starts there.
                                if ((intIdx == 0) || ((intIdx + 4) == value.Length))
                                {
                                    intLenChk = 4;
                                }
                                else
                                {
                                    intLenChk = 6;
                                }
                                intLenChk = IsNumber(value, intIdx, intLenChk);
                                // A negative result means the run was found. The output opens with
                                // character 205 at the start, or gets "Ç" mid-string, and the same
                                // pass then encodes the first pair below. Otherwise a start opens
                                // with 204.
                                if (intLenChk < 0)
                                {
                                    if (intIdx == 0)
                                    {
                                        strOut = Convert.ToChar(205).ToString();
                                    }
                                    else
                                    {
                                        strOut += "Ç";
                                    }
                                    boolCTempB = false;
                                }
                                else
                                {
                                    if (intIdx == 0)
                                    {
                                        strOut = Convert.ToChar(204).ToString();
                                    }
                                }
                            }
                            if (boolCTempB == false)
                            {
                                intLenChk = 2;
                                intLenChk = IsNumber(value, intIdx, intLenChk);
                                // Two digits become one character: pair values 0 to 94 add 32, and
                                // 95 to 99 add 100. So "12" becomes ',' (44) and "97" becomes code
                                // 197.
                                if (intLenChk < 0)
                                {
                                    intTemp = Int32.Parse(value.Substring(intIdx, 2));
                                    if (intTemp < 95)
                                    {
                                        intTemp += 32;
                                    }
                                    else
                                    {
                                        intTemp += 100;
                                    }
                                    strOut += (Convert.ToChar(intTemp)).ToString();
                                    intIdx += 2;
                                }
                                else
                                {
                                    // The next two characters are not both digits, so "È" switches
                                    // back and the block below copies one character in this same
                                    // pass. "12345" thus ends as pairs 12 and 34, then "È" and
                                    // '5'.
                                    strOut += "È";
                                    boolCTempB = true;
                                }
                            }
                            if (boolCTempB == true)
                            {
                                strOut += value.Substring(intIdx, 1);
                                intIdx += 1;
                            }
                        }

                        // Each output character maps back to a value: codes below 127 lose 32,
                        // others lose 100. The first value counts once; each later one is weighted
                        // by its index, with the sum kept modulo 103. For "1234" the output 205,
                        // ',', 'B' gives 105, 12 and 34, so the sum runs 105, then (105+12)%103 =
                        // 14, then 14+2·34 = 82.
                        intSum = 0;
                        for (int i = 0; i < strOut.Length; i++)
                        {
                            intTemp = Char.Parse(strOut.Substring(i, 1));
                            if (intTemp < 127)
                            {
                                intTemp = intTemp - 32;
                            }
                            else
                            {
                                intTemp = intTemp - 100;
                            }
                            if (i == 0)
                            {
                                intSum = intTemp;
                            }
                            else
                            {
                                intSum = (intSum + (i * intTemp)) % 103;
                            }
                        }
                        // The sum maps to a character as a digit pair does: 82 becomes 'r' (114),
                        // so "1234" yields 205, ',', 'B', 'r', 206.
                        if (intSum < 95)
                        {
                            intSum += 32;
                        }
                        else
                        {
                            intSum += 100;

                        }
                        strOut = strOut + Convert.ToChar(intSum) + Convert.ToChar(206);
                    }
                }

                return strOut;
            }

            private static Int32 IsNumber(String InputValue, Int32 CharPos, Int32 MinCharPos)
            {
                // Checks MinCharPos characters from CharPos, last first. It returns -1 only when
                // they all exist and are digits. If too few remain it returns MinCharPos minus
                // one; otherwise it returns the offset of the rightmost non-digit, which is 0 or
                // more.
                MinCharPos -= 1;

                if ((CharPos + MinCharPos) < InputValue.Length)
                {
                    for (; MinCharPos >= 0; MinCharPos--)
                    {
                        if (Char.Parse(InputValue.Substring((CharPos + MinCharPos), 1)) < 48 || Char.Parse(InputValue.Substring((CharPos + MinCharPos), 1)) > 57)
                        {
                            break;
                        }
                    }
                }

                return MinCharPos;
            }
        }

        public static class Ean13
        {
            /// <summary>
            /// Appends the check digit. Input that is not 12 or 13 digits throws. For example,
            /// "400638133393" becomes "4006381333931".
            /// </summary>
            public static String StringToBarcode(string value)
            {
                int ret = Checksum(value);

                if (ret == -1)
                {
                    throw new Exception("Invalid data length");
                }

                // A 13-digit input has its last digit dropped and replaced by the computed one,
                // not compared with it.
                return String.Format("{0}{1}", value.Substring(0, 12), ret);
            }

            /// <summary>
            /// Uses only the first 12 digits. Even positions are weighted 1 and odd ones 3, and the
            /// result is the amount that brings the sum up to a multiple of 10 (sum 89 gives 1).
            /// </summary>
            static int Checksum(String data)
            {
                // even collects the whole weighted sum; odd then holds that sum modulo 10.
                int odd, even;

                if (data.Length != 12 && data.Length != 13)
                {
                    return -1;
                }

                // Every character, a 13th included, must be a digit, even though only 12 enter the
                // sum.
                for (int index = 0; index < data.Length; index++)
                {
                    if (data[index] < '0' || data[index] > '9')
                    {
                        return -1;
                    }
                }

                even = 0;

                for (int index = 11; index >= 0; index--)
                {
                    int value = data[index] - '0';

                    if ((index & 1) ==  0)
                    {
                        even += value;
                    }
                    else
                    {
                        even += value * 3;
                    }
                }

                odd = even % 10;

                // A remainder of 0 returns 0 rather than 10, keeping the result a single digit.
                if (odd == 0)
                {
                    return 0;
                }

                return 10 - odd;
            }
        }
    }
}
