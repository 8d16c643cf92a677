/*
 * Sends the parameterless "rtcget" frame and reads the printer's date from the "da" parameter of
 * the response.
 */
using System;

namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Rtcget : PosnetFrame
    {
        public Rtcget() : base("rtcget")
        { }

        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);
            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Id)
                {
                    case "da": this.Date = parameter.ToDateTime(); break;
                }
            }
        }

        /// <summary>
        /// Holds default(DateTime) until a response containing "da" is handled.
        /// </summary>
        public DateTime Date { get; private set; }
    }
} 
