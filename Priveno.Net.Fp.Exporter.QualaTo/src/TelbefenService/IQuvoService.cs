namespace Priveno.Net.Fp.Exporter.QualaTo.TelbefenService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="TelbefenService.IQuvoService")]
    public interface IQuvoService {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQuvoService/UploadQuvoDocument", ReplyAction="http://tempuri.org/IQuvoService/UploadQuvoDocumentResponse")]
        int UploadQuvoDocument(Job jobDTO);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IQuvoService/UploadQuvoDocument", ReplyAction="http://tempuri.org/IQuvoService/UploadQuvoDocumentResponse")]
        System.Threading.Tasks.Task<int> UploadQuvoDocumentAsync(Job jobDTO);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class QuvoServiceClient : System.ServiceModel.ClientBase<IQuvoService>, IQuvoService {
        
        public QuvoServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public int UploadQuvoDocument(Job jobDTO) {
            return base.Channel.UploadQuvoDocument(jobDTO);
        }
        
        public System.Threading.Tasks.Task<int> UploadQuvoDocumentAsync(Job jobDTO) {
            return base.Channel.UploadQuvoDocumentAsync(jobDTO);
        }
    }
}
