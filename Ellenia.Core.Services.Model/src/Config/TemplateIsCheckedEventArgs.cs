/*
 * Event arguments carrying one Template, set in the constructor and not reassignable from outside
 * the class.
 */
using System;

namespace Ellenia.Core.Services.Model.Config
{
    public class TemplateIsCheckedEventArgs : EventArgs
    {
        public TemplateIsCheckedEventArgs(Template template)
        {
            Template = template;
        }

        public Template Template { get; private set; }
    }
}
