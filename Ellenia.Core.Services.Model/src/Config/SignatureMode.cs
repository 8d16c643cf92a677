/*
 * How a scheme treats signatures: None (0), Visible (1) or Required (2).
 */
namespace Ellenia.Core.Services.Model.Config
{
    public enum SignatureMode
    {
        None = 0,

        Visible = 1,

        Required = 2,
    }
}
