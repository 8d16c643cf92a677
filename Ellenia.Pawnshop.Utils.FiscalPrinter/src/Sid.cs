/*
 * Sends the parameterless "sid" frame and keeps the "nm" and "vr" response parameters as the Name
 * and Version strings.
 */
using System;

namespace Ellenia.Pawnshop.Utils.FiscalPrinter
{
    public class Sid : PosnetFrame
    {
        public Sid() : base("sid")
        { }

        protected override void OnResponse(Parameter[] parameters)
        {
            base.OnResponse(parameters);
            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Id)
                {
                    case "nm": this.Name = parameter.ToString(); break;
                    case "vr": this.Version = parameter.ToString(); break;
                }
            }
        }

        /// <summary>
        /// Both stay null until a response carrying the matching parameter is handled; all other
        /// parameters are ignored.
        /// </summary>
        public string Name { get; private set; }
        public string Version { get; private set; }
    }
} 
