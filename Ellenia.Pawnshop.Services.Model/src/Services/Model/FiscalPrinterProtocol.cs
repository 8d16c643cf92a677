/*
 * Lists the two POSNET protocol variants a fiscal printer can use.
 */
namespace Ellenia.Pawnshop.Services.Model {
  public enum FiscalPrinterProtocol {
    POSNET_Thermal,
    POSNET_Posnet
  }
}
