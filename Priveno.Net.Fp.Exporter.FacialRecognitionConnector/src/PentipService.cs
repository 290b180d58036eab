namespace Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="QuaveTro.IPentipService")]
    public interface IPentipService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNominalSearch", ReplyAction="http://tempuri.org/IPentipService/RequestNominalSearchResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch[] RequestNominalSearch(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch ns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNominalSearch", ReplyAction="http://tempuri.org/IPentipService/RequestNominalSearchResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch[]> RequestNominalSearchAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch ns);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestPNDCreation", ReplyAction="http://tempuri.org/IPentipService/RequestPNDCreationResponse")]
        PNDCreationResponse RequestPNDCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreation pndCreation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestPNDCreation", ReplyAction="http://tempuri.org/IPentipService/RequestPNDCreationResponse")]
        System.Threading.Tasks.Task<PNDCreationResponse> RequestPNDCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreation pndCreation);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse RequestEndorsableDriverSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.EndorsableDriverSeenFPNCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestEndorsableDriverSeenFPNCreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse> RequestEndorsableDriverSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.EndorsableDriverSeenFPNCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse RequestNonEndorsableDriverSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverSeenFPNCreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse> RequestNonEndorsableDriverSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse RequestNonEndorsableDriverNotSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverNotSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreation", ReplyAction="http://tempuri.org/IPentipService/RequestNonEndorsableDriverNotSeenFPNCreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse> RequestNonEndorsableDriverNotSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverNotSeenFPN request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestHort1Creation", ReplyAction="http://tempuri.org/IPentipService/RequestHort1CreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Response RequestHort1Creation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Creation request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestHort1Creation", ReplyAction="http://tempuri.org/IPentipService/RequestHort1CreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Response> RequestHort1CreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Creation request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestVDRSCreation", ReplyAction="http://tempuri.org/IPentipService/RequestVDRSCreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse RequestVDRSCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.VDRSCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestVDRSCreation", ReplyAction="http://tempuri.org/IPentipService/RequestVDRSCreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse> RequestVDRSCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.VDRSCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestConditionalOfferCreation", ReplyAction="http://tempuri.org/IPentipService/RequestConditionalOfferCreationResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse RequestConditionalOfferCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.ConditionalOfferCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/RequestConditionalOfferCreation", ReplyAction="http://tempuri.org/IPentipService/RequestConditionalOfferCreationResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse> RequestConditionalOfferCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.ConditionalOfferCreation request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/CreateFailureResponse", ReplyAction="http://tempuri.org/IPentipService/CreateFailureResponseResponse")]
        int CreateFailureResponse(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse response);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/CreateFailureResponse", ReplyAction="http://tempuri.org/IPentipService/CreateFailureResponseResponse")]
        System.Threading.Tasks.Task<int> CreateFailureResponseAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse response);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/InsertNichePerson", ReplyAction="http://tempuri.org/IPentipService/InsertNichePersonResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO InsertNichePerson(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/InsertNichePerson", ReplyAction="http://tempuri.org/IPentipService/InsertNichePersonResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> InsertNichePersonAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePerson", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NichePerson GetNichePerson(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePerson", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NichePerson> GetNichePersonAsync(int id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/UpdateNichePerson", ReplyAction="http://tempuri.org/IPentipService/UpdateNichePersonResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO UpdateNichePerson(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/UpdateNichePerson", ReplyAction="http://tempuri.org/IPentipService/UpdateNichePersonResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> UpdateNichePersonAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePersonByImageId", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonByImageIdResponse")]
        Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO GetNichePersonByImageId(string Id, int pictype);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPentipService/GetNichePersonByImageId", ReplyAction="http://tempuri.org/IPentipService/GetNichePersonByImageIdResponse")]
        System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> GetNichePersonByImageIdAsync(string Id, int pictype);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PentipServiceClient : System.ServiceModel.ClientBase<IPentipService>, IPentipService {
        
        public PentipServiceClient() {
        }

        public PentipServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }

        public PentipServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public PentipServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public PentipServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public NominalSearch[] RequestNominalSearch(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch ns) {
            return base.Channel.RequestNominalSearch(ns);
        }

        public System.Threading.Tasks.Task<NominalSearch[]> RequestNominalSearchAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NominalSearch ns)
        {
            return base.Channel.RequestNominalSearchAsync(ns);
        }
        
        public PNDCreationResponse RequestPNDCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreation pndCreation) {
            return base.Channel.RequestPNDCreation(pndCreation);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestPNDCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreation pndCreation)
        {
            return base.Channel.RequestPNDCreationAsync(pndCreation);
        }
        
        public PNDCreationResponse RequestEndorsableDriverSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.EndorsableDriverSeenFPNCreation request) {
            return base.Channel.RequestEndorsableDriverSeenFPNCreation(request);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestEndorsableDriverSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.EndorsableDriverSeenFPNCreation request)
        {
            return base.Channel.RequestEndorsableDriverSeenFPNCreationAsync(request);
        }
        
        public PNDCreationResponse RequestNonEndorsableDriverSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverSeenFPNCreation(request);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverSeenFPN request)
        {
            return base.Channel.RequestNonEndorsableDriverSeenFPNCreationAsync(request);
        }
        
        public PNDCreationResponse RequestNonEndorsableDriverNotSeenFPNCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverNotSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverNotSeenFPNCreation(request);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverNotSeenFPNCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NonEndorsableDriverNotSeenFPN request)
        {
            return base.Channel.RequestNonEndorsableDriverNotSeenFPNCreationAsync(request);
        }
        
        public Hort1Response RequestHort1Creation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Creation request) {
            return base.Channel.RequestHort1Creation(request);
        }

        public System.Threading.Tasks.Task<Hort1Response> RequestHort1CreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.Hort1Creation request)
        {
            return base.Channel.RequestHort1CreationAsync(request);
        }
        
        public PNDCreationResponse RequestVDRSCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.VDRSCreation request) {
            return base.Channel.RequestVDRSCreation(request);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestVDRSCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.VDRSCreation request)
        {
            return base.Channel.RequestVDRSCreationAsync(request);
        }
        
        public PNDCreationResponse RequestConditionalOfferCreation(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.ConditionalOfferCreation request) {
            return base.Channel.RequestConditionalOfferCreation(request);
        }

        public System.Threading.Tasks.Task<PNDCreationResponse> RequestConditionalOfferCreationAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.ConditionalOfferCreation request)
        {
            return base.Channel.RequestConditionalOfferCreationAsync(request);    
        }
        
        public int CreateFailureResponse(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse response) {
            return base.Channel.CreateFailureResponse(response);
        }

        public System.Threading.Tasks.Task<int> CreateFailureResponseAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PNDCreationResponse response)
        {
            return base.Channel.CreateFailureResponseAsync(response);   
        }
        
        public Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO InsertNichePerson(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person) {
            return base.Channel.InsertNichePerson(person);
        }

        public System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> InsertNichePersonAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person)
        {
            return base.Channel.InsertNichePersonAsync(person);    
        }
        
        public Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NichePerson GetNichePerson(int id) {
            return base.Channel.GetNichePerson(id);
        }

        public System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.NichePerson> GetNichePersonAsync(int id)
        {
            return base.Channel.GetNichePersonAsync(id);
        }
        
        public Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO UpdateNichePerson(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person) {
            return base.Channel.UpdateNichePerson(person);
        }

        public System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> UpdateNichePersonAsync(Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO person)
        {
            return base.Channel.UpdateNichePersonAsync(person);
        }
        
        public Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO GetNichePersonByImageId(string Id, int pictype) {
            return base.Channel.GetNichePersonByImageId(Id, pictype);
        }

        public System.Threading.Tasks.Task<Priveno.Net.Fp.Exporter.FacialRecognitionConnector.QuaveTro.PersonDTO> GetNichePersonByImageIdAsync(string Id, int pictype)
        {
            return base.Channel.GetNichePersonByImageIdAsync(Id, pictype);
        }
    }
}
