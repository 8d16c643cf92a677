// Stand-in for the generated WCF client of the GUS BIR registry (UslugaBIRzewnPubl), which is not
// in the tree: the operations and message types that CoreCustomerService.BIRSearchCustomer calls.
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Ellenia.Core.Services.BIRService
{
    /// <summary>
    /// Only four operations are declared here; the registry's service also offers GetValue, among
    /// others.
    /// </summary>
    [ServiceContract(Namespace = Ns.Service)]
    public interface IUslugaBIRzewnPubl
    {
        [OperationContract(Action = Ns.Service + "/IUslugaBIRzewnPubl/Zaloguj")]
        ZalogujResponse Zaloguj(ZalogujRequest request);

        [OperationContract(Action = Ns.Service + "/IUslugaBIRzewnPubl/Wyloguj")]
        WylogujResponse Wyloguj(WylogujRequest request);

        [OperationContract(Action = Ns.Service + "/IUslugaBIRzewnPubl/DaneSzukaj")]
        DaneSzukajResponse DaneSzukaj(DaneSzukajRequest request);

        [OperationContract(Action = Ns.Service + "/IUslugaBIRzewnPubl/DanePobierzPelnyRaport")]
        DanePobierzPelnyRaportResponse DanePobierzPelnyRaport(DanePobierzPelnyRaportRequest request);
    }

    internal static class Ns
    {
        public const string Service = "http://CIS/BIR/PUBL/2014/07";
        public const string Data = "http://CIS/BIR/PUBL/2014/07/DataContract";
    }

    [DataContract(Namespace = Ns.Data)]
    public class ParametryWyszukiwania
    {
        /// <summary>
        /// Only the NIP search field is declared; the service's search parameters also take REGON
        /// and KRS numbers.
        /// </summary>
        [DataMember]
        public string Nip { get; set; }
    }

    [MessageContract(WrapperName = "Zaloguj", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class ZalogujRequest
    {
        [MessageBodyMember(Namespace = Ns.Service)] public string pKluczUzytkownika;
        public ZalogujRequest() { }
        public ZalogujRequest(string pKluczUzytkownika) { this.pKluczUzytkownika = pKluczUzytkownika; }
    }

    [MessageContract(WrapperName = "ZalogujResponse", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class ZalogujResponse
    {
        [MessageBodyMember(Namespace = Ns.Service)] public string ZalogujResult;
    }

    [MessageContract(WrapperName = "Wyloguj", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class WylogujRequest
    {
        [MessageBodyMember(Namespace = Ns.Service)] public string pIdentyfikatorSesji;
        public WylogujRequest() { }
        public WylogujRequest(string pIdentyfikatorSesji) { this.pIdentyfikatorSesji = pIdentyfikatorSesji; }
    }

    [MessageContract(WrapperName = "WylogujResponse", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class WylogujResponse
    {
        [MessageBodyMember(Namespace = Ns.Service)] public bool WylogujResult;
    }

    [MessageContract(WrapperName = "DaneSzukaj", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class DaneSzukajRequest
    {
        [MessageBodyMember(Namespace = Ns.Service)] public ParametryWyszukiwania pParametryWyszukiwania;
        public DaneSzukajRequest() { }
        public DaneSzukajRequest(ParametryWyszukiwania pParametryWyszukiwania) { this.pParametryWyszukiwania = pParametryWyszukiwania; }
    }

    [MessageContract(WrapperName = "DaneSzukajResponse", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class DaneSzukajResponse
    {
        [MessageBodyMember(Namespace = Ns.Service)] public string DaneSzukajResult;
    }

    [MessageContract(WrapperName = "DanePobierzPelnyRaport", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class DanePobierzPelnyRaportRequest
    {
        [MessageBodyMember(Namespace = Ns.Service, Order = 0)] public string pRegon;
        [MessageBodyMember(Namespace = Ns.Service, Order = 1)] public string pNazwaRaportu;
        public DanePobierzPelnyRaportRequest() { }
        public DanePobierzPelnyRaportRequest(string pRegon, string pNazwaRaportu) { this.pRegon = pRegon; this.pNazwaRaportu = pNazwaRaportu; }
    }

    [MessageContract(WrapperName = "DanePobierzPelnyRaportResponse", WrapperNamespace = Ns.Service, IsWrapped = true)]
    public class DanePobierzPelnyRaportResponse
    {
        [MessageBodyMember(Namespace = Ns.Service)] public string DanePobierzPelnyRaportResult;
    }

    public class UslugaBIRzewnPublClient : ClientBase<IUslugaBIRzewnPubl>, IUslugaBIRzewnPubl
    {
        /// <summary>
        /// Only this constructor is declared; a client generated by svcutil also has constructors
        /// that read the endpoint from configuration.
        /// </summary>
        public UslugaBIRzewnPublClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public ZalogujResponse Zaloguj(ZalogujRequest request) { return Channel.Zaloguj(request); }

        public WylogujResponse Wyloguj(WylogujRequest request) { return Channel.Wyloguj(request); }

        public DaneSzukajResponse DaneSzukaj(DaneSzukajRequest request) { return Channel.DaneSzukaj(request); }

        public DanePobierzPelnyRaportResponse DanePobierzPelnyRaport(DanePobierzPelnyRaportRequest request) { return Channel.DanePobierzPelnyRaport(request); }
    }
}
