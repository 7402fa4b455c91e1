namespace GateService.UslugiUBD {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    public enum DokumentPytanieJezyk {
        
        /// <remarks/>
        de,
        
        /// <remarks/>
        en,
        
        /// <remarks/>
        pl,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
    public enum PobierzUpoPytanieJezyk {
        
        /// <remarks/>
        de,
        
        /// <remarks/>
        en,
        
        /// <remarks/>
        pl,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.mf.gov.pl/uslugiBiznesowe/DI/UslugiUBD/2013/11/05", ConfigurationName="UslugiUBD.UslugiUBD")]
    public interface UslugiUBD {
        
        // CODEGEN: Generating message contract since the wrapper name (WyslijDokumentZbiorczyRequest) of message WyslijDokumentZbiorczyRequest does not match the default value (WyslijDokumentZbiorczy)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijDokumentZbiorczy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WyslijDokumentZbiorczyResponse WyslijDokumentZbiorczy(WyslijDokumentZbiorczyRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijDokumentZbiorczy", ReplyAction="*")]
        System.Threading.Tasks.Task<WyslijDokumentZbiorczyResponse> WyslijDokumentZbiorczyAsync(WyslijDokumentZbiorczyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (PobierzUpoRequest) of message PobierzUpoRequest does not match the default value (PobierzUpo)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:PobierzUpo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PobierzUpoResponse PobierzUpo(PobierzUpoRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:PobierzUpo", ReplyAction="*")]
        System.Threading.Tasks.Task<PobierzUpoResponse> PobierzUpoAsync(PobierzUpoRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (WyslijDokumentRequest) of message WyslijDokumentRequest does not match the default value (WyslijDokument)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijDokument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WyslijDokumentResponse WyslijDokument(WyslijDokumentRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijDokument", ReplyAction="*")]
        System.Threading.Tasks.Task<WyslijDokumentResponse> WyslijDokumentAsync(WyslijDokumentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (WyslijNiepodpisanyDokumentRequest) of message WyslijNiepodpisanyDokumentRequest does not match the default value (WyslijNiepodpisanyDokument)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijNiepodpisanyDokument", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WyslijNiepodpisanyDokumentResponse WyslijNiepodpisanyDokument(WyslijNiepodpisanyDokumentRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijNiepodpisanyDokument", ReplyAction="*")]
        System.Threading.Tasks.Task<WyslijNiepodpisanyDokumentResponse> WyslijNiepodpisanyDokumentAsync(WyslijNiepodpisanyDokumentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (WyslijNiepodpisanyDokumentZbiorczyRequest) of message WyslijNiepodpisanyDokumentZbiorczyRequest does not match the default value (WyslijNiepodpisanyDokumentZbiorczy)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijNiepodpisanyDokumentZbiorczy", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WyslijNiepodpisanyDokumentZbiorczyResponse WyslijNiepodpisanyDokumentZbiorczy(WyslijNiepodpisanyDokumentZbiorczyRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijNiepodpisanyDokumentZbiorczy", ReplyAction="*")]
        System.Threading.Tasks.Task<WyslijNiepodpisanyDokumentZbiorczyResponse> WyslijNiepodpisanyDokumentZbiorczyAsync(WyslijNiepodpisanyDokumentZbiorczyRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (WyslijPismoOgolneRequest) of message WyslijPismoOgolneRequest does not match the default value (WyslijPismoOgolne)
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijPismoOgolne", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WyslijPismoOgolneResponse WyslijPismoOgolne(WyslijPismoOgolneRequest request);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="urn:WyslijPismoOgolne", ReplyAction="*")]
        System.Threading.Tasks.Task<WyslijPismoOgolneResponse> WyslijPismoOgolneAsync(WyslijPismoOgolneRequest request);
    }
}
