#pragma warning disable 1591

namespace Priveno.Net.Fp.Exporter.AFISConnector.QuaveTro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="QuaveTro.IPentipService")]
    public interface IPentipService {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNominalSearch", ReplyAction="http://tempuri.org/IPentipService/RequestNominalSearchResponse")]
        NominalSearch[] RequestNominalSearch(NominalSearch ns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNominalSearch", ReplyAction="http://tempuri.org/IPentipService/RequestNominalSearchResponse")]
        System.Threading.Tasks.Task<NominalSearch[]> RequestNominalSearchAsync(NominalSearch ns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestPNDCreation", ReplyAction="http://tempuri.org/IPentipService/RequestPNDCreationResponse")]
        PNDCreationResponse RequestPNDCreation(PNDCreation pndCreation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestPNDCreation", ReplyAction="http://tempuri.org/IPentipService/RequestPNDCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestPNDCreationAsync(PNDCreation pndCreation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreationResponse")]
        PNDCreationResponse RequestEndorsableDriverSeenFPNCreation(EndorsableDriverSeenFPNCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestEndorsableDriverSeenFPNCreationAsync(EndorsableDriverSeenFPNCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreationResponse")]
        PNDCreationResponse RequestNonEndorsableDriverSeenFPNCreation(NonEndorsableDriverSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverSeenFPNCreationAsync(NonEndorsableDriverSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation" +
            "Response")]
        PNDCreationResponse RequestNonEndorsableDriverNotSeenFPNCreation(NonEndorsableDriverNotSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation" +
            "Response")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverNotSeenFPNCreationAsync(NonEndorsableDriverNotSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestHort1Creation", ReplyAction="http://tempuri.org/IPentipService/RequestHort1CreationResponse")]
        Hort1Response RequestHort1Creation(Hort1Creation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestHort1Creation", ReplyAction="http://tempuri.org/IPentipService/RequestHort1CreationResponse")]
        System.Threading.Tasks.Task<Hort1Response> RequestHort1CreationAsync(Hort1Creation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestVDRSCreation", ReplyAction="http://tempuri.org/IPentipService/RequestVDRSCreationResponse")]
        PNDCreationResponse RequestVDRSCreation(VDRSCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestVDRSCreation", ReplyAction="http://tempuri.org/IPentipService/RequestVDRSCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestVDRSCreationAsync(VDRSCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestConditionalOfferCreation", ReplyAction="http://tempuri.org/IPentipService/RequestConditionalOfferCreationResponse")]
        PNDCreationResponse RequestConditionalOfferCreation(ConditionalOfferCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestConditionalOfferCreation", ReplyAction="http://tempuri.org/IPentipService/RequestConditionalOfferCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestConditionalOfferCreationAsync(ConditionalOfferCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/CreateFailureResponse", ReplyAction="http://tempuri.org/IPentipService/CreateFailureResponseResponse")]
        int CreateFailureResponse(PNDCreationResponse response);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/CreateFailureResponse", ReplyAction="http://tempuri.org/IPentipService/CreateFailureResponseResponse")]
        System.Threading.Tasks.Task<int> CreateFailureResponseAsync(PNDCreationResponse response);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/InsertNichePerson", ReplyAction="http://tempuri.org/IPentipService/InsertNichePersonResponse")]
        PersonDTO InsertNichePerson(PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/InsertNichePerson", ReplyAction="http://tempuri.org/IPentipService/InsertNichePersonResponse")]
        System.Threading.Tasks.Task<PersonDTO> InsertNichePersonAsync(PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePerson", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonResponse")]
        NichePerson GetNichePerson(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePerson", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonResponse")]
        System.Threading.Tasks.Task<NichePerson> GetNichePersonAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/UpdateNichePerson", ReplyAction="http://tempuri.org/IPentipService/UpdateNichePersonResponse")]
        PersonDTO UpdateNichePerson(PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/UpdateNichePerson", ReplyAction="http://tempuri.org/IPentipService/UpdateNichePersonResponse")]
        System.Threading.Tasks.Task<PersonDTO> UpdateNichePersonAsync(PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePersonByImageId", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonByImageIdResponse")]
        PersonDTO GetNichePersonByImageId(string Id, int pictype);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePersonByImageId", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonByImageIdResponse")]
        System.Threading.Tasks.Task<PersonDTO> GetNichePersonByImageIdAsync(string Id, int pictype);
    }
}
#pragma warning restore 1591
