/*
 * Formats decimal amounts as Polish text: VAT rate captions, and amounts spelled out in words with
 * currency units. Verbalize splits an amount into billions, millions, thousands and a remainder
 * under 1000. It spells each group with VerbalizeNumber and adds the matching inflected unit from
 * VerbalizeUnit, then appends the fractional part as hundredths. The nullable overload passes null
 * through and otherwise always appends units.
 */
using System;
using System.Text;

namespace Ellenia.Core.Services.Model.Extensions
{
	public static class DecimalExtensions
	{
		public static string VatDesc(this decimal rate)
		{
			if (rate >= 0)
			{
				// A non-negative rate is shown as a whole number with a percent sign, e.g. 23
				// gives "23%".
				return string.Format("{0:0}%", rate);
			}

			// -1 gets its own caption; any other negative rate falls through to the last one.
			if (rate == -1)
			{
				return "zw";
			}

			return "nd";
		}

        public static string Verbalize(this decimal? amount)
        {
            if (amount.HasValue)
                return amount.Value.Verbalize();
            else
                return null;
        }

		public static string Verbalize(this decimal amount, bool appendUnit = true)
		{
			var builder = new StringBuilder();

			// The sign is dropped, so -5 and 5 give the same words.
			amount = Math.Abs(amount);
			int data = 0;

			if (amount >= 1000*1000*1000)
			{
				data = (int)(amount / (1000 * 1000 * 1000));
				builder.Append(VerbalizeNumber(data));

                if (appendUnit)
                    builder.Append(VerbalizeUnit(3, data));
                
                amount = amount - (decimal)data * (1000 * 1000 * 1000);
			}

			if (amount >= 1000*1000)
			{
				data = (int)(amount / (1000 * 1000));
				builder.Append(VerbalizeNumber(data));

                if (appendUnit)
                    builder.Append(VerbalizeUnit(2, data));
                
                // Subtracting the counted millions leaves the rest for the smaller groups, as the
                // billions step does above.
                amount -= data*1000*1000;
			}

			// The thousands are not subtracted; the modulo below keeps only the last three digits
			// instead. For 1234.56 this writes "jeden tysiąc ", then the remainder 234 gives
			// "dwieście trzydzieści cztery złote " and the fraction gives "56/100 ".
			if (amount >= 1000)
			{
				data = (int)(amount / 1000);
				builder.Append(VerbalizeNumber(data));

                if (appendUnit)
                    builder.Append(VerbalizeUnit(1, data));
			}
		    data = (int)(amount % 1000);
			
            if(data > 0)
				builder.Append(VerbalizeNumber(data));

            // The currency unit is added even when the remainder is 0; VerbalizeUnit then gives
            // the form for 0, so 1000 ends in "złotych " and 0 alone gives just "złotych ".
            if (appendUnit)
                builder.Append(VerbalizeUnit(7, data));
			
            // The fraction is cut to whole hundredths, not rounded: 0.567 gives 56, and fractions
            // under 0.01 add nothing.
            var lastData = (int)(100 * (amount - Math.Floor(amount)));
			if (lastData > 0)
				builder.AppendFormat("{0}/100 ", lastData);

			return builder.ToString();
		}

		/// <summary>
		/// type selects the unit: 1 thousands, 2 millions, 3 billions, 7 the main currency unit, 8
		/// hundredths. Any other type gives an empty string.
		/// </summary>
		private static string VerbalizeUnit(int type, int amount)
		{
			string builder = "";
			// The digit the form goes by: counts ending in 10–19 take the teens' form (0), whatever the hundreds.
			int inflectionDigit = amount % 100 >= 10 && amount % 100 < 20 ? 0 : amount % 10;
			switch (type)
			{
				// Inflection depends on the count: 1, then 2–4, then teens. Larger counts go by
				// their last digit, or as teens when they end in 10–19. Counts of exactly 5 fall to
				// the last-digit switch.
				case 1:
					// For 22 the first three tests fail and inflectionDigit 2 picks "tysiące ";
					// for 112 inflectionDigit is 0 and "tysięcy " is chosen; for 21 the digit is
					// 1, which also gives "tysięcy ".
					if (amount == 1)
						builder += "tysiąc ";
					else if(amount > 1 && amount < 5)
						builder += "tysiące ";
                    else if(amount > 5 && amount < 20)
						builder += "tysięcy ";
					else
						switch (inflectionDigit)
						{
							case 1:
								builder += "tysięcy ";
								break;
							case 2:
							case 3:
							case 4:
								builder += "tysiące ";
								break;
							default:
								builder += "tysięcy ";
								break;
						}
					break;
				case 2:
					if (amount == 1)
						builder += "milion ";
                    else if (amount > 1 && amount < 5)
						builder += "miliony ";
					else if(amount > 5 && amount < 20)
						builder += "milionów ";
					else
						switch (inflectionDigit)
						{
							case 1:
								builder += "milionów ";
								break;
							case 2:
							case 3:
							case 4:
								builder += "miliony ";
								break;
							default:
								builder += "milionów ";
								break;
						}
					break;
				case 3:
					if (amount == 1)
						builder += "miliard ";
					else if (amount > 1 && amount < 5)
						builder += "miliardy ";
					else if (amount > 5 && amount < 20)
						builder += "miliardów ";
					else
						switch (inflectionDigit)
						{
							case 1:
								builder += "miliardów ";
								break;
							case 2:
							case 3:
							case 4:
								builder += "miliardy ";
								break;
							default:
								builder += "miliardów ";
								break;
						}
					break;
				case 7:
					if (amount == 1)
						builder += "złoty ";
                    else if (amount > 1 && amount < 5)
						builder += "złote ";
					else if (amount > 5 && amount < 20)
						builder += "złotych ";
					else
						switch (inflectionDigit)
						{
							case 1:
								builder += "złotych ";
								break;
							case 2:
							case 3:
							case 4:
								builder += "złote ";
								break;
							default:
								builder += "złotych ";
								break;
						}
					break;
				case 8:
					if (amount == 1)
						builder += "grosz ";
					else if (amount > 1 && amount < 5)
						builder += "grosze ";
					else if (amount > 5 && amount < 20)
						builder += "groszy ";
					else
						switch (amount%10)
						{
							case 1:
								builder += "groszy ";
								break;
							case 2:
							case 3:
							case 4:
								builder += "grosze ";
								break;
							default:
								builder += "groszy ";
								break;
						}
					break;
			}
			return builder;
		}

		/// <summary>
		/// Spells 1 to 999 as words, each followed by a space, and gives an empty string for 0.
		/// Hundreds and tens are taken off in turn and 1–19 come from unitTable, so 234 gives
		/// "dwieście " + "trzydzieści " + "cztery ", and 15 goes straight to "piętnaście ".
		/// </summary>
		private static string VerbalizeNumber(int number)
		{
			string output = "";
			string[] unitTable =
				{
					"zero ", "jeden ", "dwa ", "trzy ", "cztery ",
					"pięć ", "sześć ", "siedem ", "osiem ", "dziewięć ", "dziesięć ",
					"jedenaście ", "dwanaście ", "trzynaście ", "czternaście ",
					"piętnaście ", "szesnaście ", "siedemnaście ", "osiemnaście ", "dziewiętnaście "
				};
			string[] tenTable =
				{
					"dziesięć ", "dwadzieścia ", "trzydzieści ", "czterdzieści ",
					"pięćdziesiąt ", "sześćdziesiąt ", "siedemdziesiąt ",
					"osiemdziesiąt ", "dziewięćdziesiąt "
				};
			string[] hunTable =
				{
					"sto ", "dwieście ", "trzysta ", "czterysta ", "pięćset ",
					"sześćset ", "siedemset ", "osiemset ", "dziewięćset "
				};
			int tmp;
			if (number >= 100)
			{
				output += hunTable[(number / 100) - 1];
				tmp = number / 100;
				number -= tmp * 100;
			}
			if (number >= 20)
			{
				output += tenTable[(number / 10) - 1];
				tmp = number / 10;
				number -= tmp * 10;
			}
			if (number > 0)
			{
				output += unitTable[number];
			}

			return output;
		}
	}
}
