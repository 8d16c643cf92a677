using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Helpers
{
    /// <summary>
    /// Writes settings to XML for export and reads them back for import: each setting's id, name
    /// and value.
    /// </summary>
    public class SettingsSerializer
    {
        public XElement Serialize(IEnumerable<Setting> settings)
        {
            return new XElement("Ustawienia", settings.Select(x => new XElement("Ustawienie",
                new XAttribute("Id", x.Id),
                new XAttribute("Nazwa", x.Name ?? ""),
                new XAttribute("Wartosc", x.Value ?? ""))));
        }

        public IEnumerable<Setting> Deserialize(Stream stream)
        {
            return XElement.Load(stream).Elements("Ustawienie").Select(x => new Setting((int)x.Attribute("Id"), (string)x.Attribute("Wartosc"))
            {
                Name = (string)x.Attribute("Nazwa")
            });
        }
    }
}
