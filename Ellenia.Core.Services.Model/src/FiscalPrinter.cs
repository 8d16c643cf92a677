/*
 * Enums for a fiscal printer's connection type (COM or TCP) and its protocol.
 */
namespace Ellenia.Core.Services.Model
{
    public enum FiscalPrinterCommType
    {
        COM = 0,

        TCP = 1
    }

    public enum FiscalPrinterProtocol
    {
        POSNET_Thermal = 0,

        POSNET_Posnet = 1,

        ELZAB = 2,

        NOVITUS = 3
    }
}
