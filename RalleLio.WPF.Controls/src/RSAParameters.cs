/*
 * Holds the parts of an RSA key as byte arrays; XmlRoot names the root element RSAKeyValue, so
 * XmlSerializer maps each public field to a child element of the same name.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Xaml;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace RalleLio.WPF.Controls
{
    [XmlRoot("RSAKeyValue")]
    struct RSAParameters
    {
        public byte[] P;
        public byte[] Q;
        public byte[] D;
        public byte[] DP;
        public byte[] DQ;
        public byte[] Exponent;
        public byte[] InverseQ;
        public byte[] Modulus;
    } 
}
