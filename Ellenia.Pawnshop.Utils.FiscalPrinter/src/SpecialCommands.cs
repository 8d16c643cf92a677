/*
 * Builds Posnet command frames for fiscal receipt transactions and service queries. Each class
 * passes a fixed command name and its parameter array to the PosnetFrame constructor. Money values
 * are sent as whole hundredths: they are multiplied by 100 and cast to int. The two service frames
 * override OnResponse to copy fields from the device reply into read-only properties.
 */
namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    #region Transaction Commands

    public class Trline : PosnetFrame
    {
        public Trline(Ellenia.Core.Gui.FiscalPrinter.ReceiptItem item, int ptuIdx)
            : base("trline", CreateParameters(item, ptuIdx))
        {
        }

        /// <summary>
        /// Price 12.345 becomes 1234.5, and the int cast truncates it to 1234, so any fraction of a
        /// hundredth is dropped. Total is converted the same way.
        /// </summary>
        private static Parameter[] CreateParameters(Ellenia.Core.Gui.FiscalPrinter.ReceiptItem item, int ptuIdx)
        {
            return new Parameter[] 
            { 
                new Parameter("na", item.GetName(40)),
                new Parameter("vt", ptuIdx),
                new Parameter("pr", (int)(100 * item.Price)),
                new Parameter("il", item.Quantity.ToString("00.000", System.Globalization.CultureInfo.InvariantCulture)),
                new Parameter("jm", item.Unit),
                new Parameter("wa", (int)(100 * item.Total)),
                new Parameter("op", item.GetDesc(40, 35)),
            };
        }
    }

    public class Trend : PosnetFrame // to = Total
    {
        /// <summary>
        /// Goes through the same hundredths cast as trline, so 19.999 is sent as 1999.
        /// </summary>
        public Trend(decimal total)
            : base("trend", new Parameter[]
            { 
                new Parameter("to", (int)(100 * total)),
            })
        {
        }
    }

    public class Trcancel : PosnetFrame
    {
        /// <summary>
        /// Sends no parameters; the empty array still satisfies the base constructor.
        /// </summary>
        public Trcancel() 
            : base("trcancel", new Parameter[] { })
        {
        }
    }

    public class Trftrln : PosnetFrame // Additional receipt info (free text string)
    {
        /// <summary>
        /// Both values are passed through unchanged; the id is sent as an int parameter.
        /// </summary>
        public Trftrln(int id, string description)
            : base("trftrln", new Parameter[]
            {
                new Parameter("id", id), 
                new Parameter("na", description)
            })
        {
        }
    }

    public class Trftrend : PosnetFrame
    {
        /// <summary>
        /// Takes no parameters, like trcancel.
        /// </summary>
        public Trftrend()
            : base("trftrend", new Parameter[] { })
        {
        }
    }

    #endregion
    #region Service Commands

    public class Scnt : PosnetFrame
    {
        public Scnt()
            : base("scnt", new Parameter[] { })
        {
        }

        /// <summary>
        /// The base handler runs first, then each known id fills its property. Unknown ids are
        /// ignored; a counter missing from the reply stays null, and a repeated id keeps the last
        /// value.
        /// </summary>
        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);

            foreach (var p in parameters)
            {
                switch (p.Id)
                {
                    // Counters are kept as text from Parameter.ToString, not parsed as numbers.
                    case "rd": DailyReportNo = p.ToString(); break;
                    case "hn": HeaderNo = p.ToString(); break;
                    case "bn": ReceiptNo = p.ToString(); break;
                    case "fn": InvoiceNo = p.ToString(); break;
                    case "nu": UniqueNo = p.ToString(); break;
                }
            }
        }

        /// <summary>
        /// Stays null until OnResponse has handled a reply that carries "rd".
        /// </summary>
        public string DailyReportNo { get; private set; }
        public string HeaderNo { get; private set; }
        public string ReceiptNo { get; private set; }
        public string InvoiceNo { get; private set; }
        public string UniqueNo { get; private set; }
    }

    public class Scomm : PosnetFrame // fs - Работен Режим на Фискалното Устройство (1 = Фискален, 0 = Нефискален)
    {
        public Scomm()
            : base("scomm", new Parameter[] { })
        {
        }

        /// <summary>
        /// Properties keep their defaults (false and 0) when the reply lacks "fs" or "ts", so a
        /// missing field reads as non-fiscal mode.
        /// </summary>
        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);

            foreach (var p in parameters)
            {
                switch (p.Id)
                {
                    case "fs": FiscalMode = p.ToBoolean(); break;
                    // The value is read with Parameter.ToByte and stored as is; the code gives no
                    // meaning to particular values.
                    case "ts": TransactionMode = p.ToByte(); break;
                }
            }
        }

        public bool FiscalMode { get; private set; }
        public byte TransactionMode { get; private set; }
    }
}
#endregion
