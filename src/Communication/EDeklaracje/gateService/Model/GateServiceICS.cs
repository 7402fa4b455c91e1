/*
 * Declares two views of the same three gateway operations: a typed interface that takes request
 * objects and returns response objects, and a WCF service contract whose same-named methods
 * exchange raw SOAP Messages under fixed action URIs.
 */
namespace EDeklaracje.Communication {
	using System;
	using System.ServiceModel.Channels;
	using System.ServiceModel;
	
	
	internal interface IGateService {
		
		/// <summary>
		/// Besides the typed response, both send operations return a string through ResponseB64,
		/// while RequestUpo returns only its response.
		/// </summary>
		SendDocumentResponse SendDocument(SendDocument sendDocument, out string ResponseB64);
		
		SendUnsignDocumentResponse SendUnsignDocument(SendUnsignDocument sendUnsignDocument, out string ResponseB64);
		
		RequestUpoResponse RequestUpo(RequestUpo requestUpo);
	}
	
	[System.ServiceModel.ServiceContractAttribute(Namespace="https://bramka.e-deklaracje.mf.gov.pl/xsd")]
	internal interface IGateServiceProxy {
		
		/// <summary>
		/// Action is the SOAP action sent with the request and ReplyAction is the action of the
		/// reply. Because these methods take and return Message, WCF does not serialize the message
		/// body.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute(Action="urn:sendDocument", ReplyAction="https://bramka.e-deklaracje.mf.gov.pl/GateServicePortType/sendDocumentResponse")]
		Message SendDocument(Message msg);
		
		[System.ServiceModel.OperationContractAttribute(Action="urn:sendUnsignDocument", ReplyAction="https://bramka.e-deklaracje.mf.gov.pl/GateServicePortType/sendUnsignDocumentResponse")]
		Message SendUnsignDocument(Message msg);
		
		[System.ServiceModel.OperationContractAttribute(Action="urn:requestUPO", ReplyAction="https://bramka.e-deklaracje.mf.gov.pl/GateServicePortType/requestUPOResponse")]
		Message RequestUpo(Message msg);
	}
}
