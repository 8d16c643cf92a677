/*
 * One update script: Name is stored as its ID in Updates, and IsFixed scripts run without being
 * recorded.
 */
using System.CodeDom.Compiler;
using System.Resources;

namespace Ellenia.Core.Services
{
    public class UpdateInfo
    {
        public string Name { get; set; }

        public string Script { get; set; }

        public bool IsFixed { get; set; }
    }
}
