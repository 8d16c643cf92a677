/*
 * Exposes a WacomSignatureHost instance held by the implementing type.
 */
namespace Ellenia.Core.Gui.SignaturePad
{
    public interface ISignatureHostContiner
    {
        WacomSignatureHost SignatureHost { get; }
    }
}
