using System;
using System.IO.Ports;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class CoreSettings
  {
    public class CoreIdentifiers
    {
      public const int PersonalDataAuthorizationMethod = 3;
      public const int CustomizedDescription           = 17;      

      public const int AddressPrefix = 23;
      public const int HideSourceOfIncome = 24;

      public const int AutoBackups           = 201;
      public const int GetUpdates            = 202;
      public const int ColorTheme            = 203;
      public const int AutoPrinting          = 204;
      public const int LastLoggedUser        = 205;
      public const int RememberLastLoggedUser= 207;
      public const int AutoLoggoutTime       = 217;
      public const int QuestionBeforeExit    = 206;      
      public const int RegistryShowDetails   = 208;
      public const int LastViewedChangelog   = 209;
      public const int AutoInterestRate      = 210;
      public const int MaxBackups            = 211;
      public const int EditorProgram         = 212;
      public const int EditorProgramArgs     = 213;
      public const int EditorLabelPrinter1   = 214;
      public const int CharacterCasing       = 215;
      public const int ScannerDpi            = 218;
      public const int ScannerQuality        = 219;
      public const int MinTabMode            = 220;
      public const int BackdoorEnabled       = 221;
      public const int HeadersDuringExports  = 222;
      public const int EditorLabelPrinter2   = 223;
      public const int EditorLabelPrinter3   = 224;
      public const int EditorLabelPrinter4   = 225;
      public const int EditorLabelPrinter5   = 226;
      public const int ForcePasswordChange    = 227;      

      public const int FiscalPrinter         = 301;
      public const int FiscalPrinterCOM      = 302;
      public const int FiscalPrinterBaudRate = 303;
      public const int FiscalPrinterProtocol = 304;
      public const int FiscalPrinterTechnicalZeroSymbol = 305;
      public const int FiscalPrinterDataBits = 308;
      public const int FiscalPrinterStopBits = 309;
      public const int FiscalPrinterParity   = 310;
      public const int FiscalPrinterHandshake= 311;
      public const int FiscalPrinterLoginPrint = 313;
      public const int FiscalPrinterNipForReceiver = 315;
      public const int FiscalPrinterCommType = 316;
      public const int FiscalPrinterTcpHost  = 317;
      public const int FiscalPrinterTcpPort  = 318;
      public const int FiscalPrinterOpenDrawerAfterSale = 319;
      public const int FiscalPrinterOpenDrawerAfterContract = 320;

      public const int BarCodeCOM            = 403;

      public const int SmsEnabled            = 410;
      public const int SmsGateway            = 411;
      public const int SmsParameter1         = 412;
      public const int SmsParameter2         = 413;

      public const int SignaturePad          = 420;
      public const int SignaturePadType      = 421;
      public const int SignaturePadPen       = 422;     
   
      public const int WebCamera             = 430;
    }

    public int PersonalDataAuthorizationMethod { get; set; }
    public string[] CustomizedDescriptions { get; set; }
    public string AddressPrefix { get; set; }
    public bool HideSourceOfIncome {get;set;}
    public bool FiscalPrinter { get; set; }
    public int FiscalPrinterCOM { get; set; }
    public string FiscalPrinterCOMName { get; set; }
    public int FiscalPrinterBaudRate { get; set; }
    public string FiscalPrinterTechnicalZeroSymbol { get; set; }
    public FiscalPrinterProtocol FiscalPrinterProtocol { get; set; }
    public int FiscalPrinterDataBits { get; set; }
    public StopBits FiscalPrinterStopBits { get; set; }
    public Parity FiscalPrinterParity { get; set; }
    public Handshake FiscalPrinterHandshake { get; set; }
    public bool FiscalPrinterLoginPrint { get; set; }
    public bool FiscalPrinterNipForReceiver { get; set; }
    public FiscalPrinterCommType FiscalPrinterCommType { get; set; }
    public string FiscalPrinterTcpHost { get; set; }
    public int FiscalPrinterTcpPort { get; set; }
    public bool FiscalPrinterOpenDrawerAfterSale { get; set; }
    public bool FiscalPrinterOpenDrawerAfterContract { get; set; }
    public int BarCodeCOM { get; set; }
    public string BarCodeCOMName { get; set; }

    public bool AutoBackups { get; set; }
    public bool GetUpdates { get; set; }
    public string ColorScheme { get; set; }
    public bool AutoPrinting { get; set; }
    public bool QuestionBeforeExit { get; set; }
    public string LastLoggedUser { get; set; }
    public bool RememberLastLoggedUser { get; set; }
    public ForcePasswordChange ForcePasswordChange { get; set; }
    public int AutoLoggoutTime { get; set; }    
    public RegistryShowDetails RegistryShowDetails { get; set; }
    public string LastViewedChangelog { get; set; }
    public CharacterCasing CharacterCasing { get; set; }
    public int ScannerDpi { get; set; }
    public int ScannerQuality { get; set; }
    public bool MinTabMode { get; set; }
    public bool HeadersDuringExports { get; set; }
    public string EditorProgram { get; set; }
    public string EditorProgramArgs { get; set; }
    public string EditorLabelPrinter1 { get; set; }
    public string EditorLabelPrinter2 { get; set; }
    public string EditorLabelPrinter3 { get; set; }
    public string EditorLabelPrinter4 { get; set; }
    public string EditorLabelPrinter5 { get; set; }

    public bool SmsEnabled { get; set; }
    public int SmsGateway { get; set; }
    public string SmsParameter1 { get; set; }
    public string SmsParameter2 { get; set; }

    public bool SignaturePad { get; set; }
    public int SignaturePadType { get; set; }
    public int SignaturePadPen { get; set; }
    
    public bool WebCamera { get; set; }
  }

  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class SmsSettings
  {
    public int SmsGateway { get; set; }
    public string SmsParameter1 { get; set; }
    public string SmsParameter2 { get; set; }
  }
}
