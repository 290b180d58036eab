#pragma warning disable 1591

namespace Priveno.Net.Fp.Exporter.AFISConnector.QuaveTro {
    using System.Diagnostics;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PentipServiceClient : System.ServiceModel.ClientBase<QuaveTro.IPentipService>, QuaveTro.IPentipService {
        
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
    
        public NominalSearch[] RequestNominalSearch(NominalSearch ns) {
            return base.Channel.RequestNominalSearch(ns);
        }
        
        public System.Threading.Tasks.Task<NominalSearch[]> RequestNominalSearchAsync(NominalSearch ns) {
            return base.Channel.RequestNominalSearchAsync(ns);
        }
        
        public PNDCreationResponse RequestPNDCreation(PNDCreation pndCreation) {
            return base.Channel.RequestPNDCreation(pndCreation);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestPNDCreationAsync(PNDCreation pndCreation) {
            return base.Channel.RequestPNDCreationAsync(pndCreation);
        }
        
        public PNDCreationResponse RequestEndorsableDriverSeenFPNCreation(EndorsableDriverSeenFPNCreation request) {
            return base.Channel.RequestEndorsableDriverSeenFPNCreation(request);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestEndorsableDriverSeenFPNCreationAsync(EndorsableDriverSeenFPNCreation request) {
            return base.Channel.RequestEndorsableDriverSeenFPNCreationAsync(request);
        }
        
        public PNDCreationResponse RequestNonEndorsableDriverSeenFPNCreation(NonEndorsableDriverSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverSeenFPNCreation(request);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverSeenFPNCreationAsync(NonEndorsableDriverSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverSeenFPNCreationAsync(request);
        }
        
        public PNDCreationResponse RequestNonEndorsableDriverNotSeenFPNCreation(NonEndorsableDriverNotSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverNotSeenFPNCreation(request);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestNonEndorsableDriverNotSeenFPNCreationAsync(NonEndorsableDriverNotSeenFPN request) {
            return base.Channel.RequestNonEndorsableDriverNotSeenFPNCreationAsync(request);
        }
        
        public Hort1Response RequestHort1Creation(Hort1Creation request) {
            return base.Channel.RequestHort1Creation(request);
        }
        
        public System.Threading.Tasks.Task<Hort1Response> RequestHort1CreationAsync(Hort1Creation request) {
            return base.Channel.RequestHort1CreationAsync(request);
        }
        
        public PNDCreationResponse RequestVDRSCreation(VDRSCreation request) {
            return base.Channel.RequestVDRSCreation(request);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestVDRSCreationAsync(VDRSCreation request) {
            return base.Channel.RequestVDRSCreationAsync(request);
        }
        
        public PNDCreationResponse RequestConditionalOfferCreation(ConditionalOfferCreation request) {
            return base.Channel.RequestConditionalOfferCreation(request);
        }
        
        public System.Threading.Tasks.Task<PNDCreationResponse> RequestConditionalOfferCreationAsync(ConditionalOfferCreation request) {
            return base.Channel.RequestConditionalOfferCreationAsync(request);
        }
        
        public int CreateFailureResponse(PNDCreationResponse response) {
            return base.Channel.CreateFailureResponse(response);
        }
        
        public System.Threading.Tasks.Task<int> CreateFailureResponseAsync(PNDCreationResponse response) {
            return base.Channel.CreateFailureResponseAsync(response);
        }
        
        public PersonDTO InsertNichePerson(PersonDTO person) {
            return base.Channel.InsertNichePerson(person);
        }
        
        public System.Threading.Tasks.Task<PersonDTO> InsertNichePersonAsync(PersonDTO person) {
            return base.Channel.InsertNichePersonAsync(person);
        }
        
        public NichePerson GetNichePerson(int id) {
            return base.Channel.GetNichePerson(id);
        }
        
        public System.Threading.Tasks.Task<NichePerson> GetNichePersonAsync(int id) {
            return base.Channel.GetNichePersonAsync(id);
        }
        
        public PersonDTO UpdateNichePerson(PersonDTO person) {
            return base.Channel.UpdateNichePerson(person);
        }
        
        public System.Threading.Tasks.Task<PersonDTO> UpdateNichePersonAsync(PersonDTO person) {
            return base.Channel.UpdateNichePersonAsync(person);
        }
        
        public PersonDTO GetNichePersonByImageId(string Id, int pictype) {
            return base.Channel.GetNichePersonByImageId(Id, pictype);
        }
        
        public System.Threading.Tasks.Task<PersonDTO> GetNichePersonByImageIdAsync(string Id, int pictype) {
            return base.Channel.GetNichePersonByImageIdAsync(Id, pictype);
        }
    }
}
#pragma warning restore 1591
