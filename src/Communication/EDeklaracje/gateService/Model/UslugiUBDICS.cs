/*
 * Declares two views of the same three UslugiUBD operations: a typed interface mapping each
 * request object to its response object, and a WCF service contract whose same-named methods
 * exchange raw SOAP Messages under the schema namespace given in its attribute.
 */
namespace EDeklaracje.Communication {
	using System;
	using System.ServiceModel.Channels;
	using System.ServiceModel;

	internal interface IUslugiUBD {
		
		/// <summary>
		/// Unlike the gateway send methods, these return only their typed response and have no
		/// extra output string.
		/// </summary>
		WyslijDokumentOdpowiedz WyslijDokumentPytanie(WyslijDokumentPytanie wyslijDokumentPytanie);
		
		WyslijNiepodpisanyDokumentOdpowiedz WyslijNiepodpisanyDokumentPytanie(WyslijNiepodpisanyDokumentPytanie wyslijNiepodpisanyDokumentPytanie);
		
		PobierzUpoOdpowiedz PobierzUpoPytanie(PobierzUpoPytanie pobierzUpoPytanie);
	}
	
	[System.ServiceModel.ServiceContractAttribute(Namespace="https://www.mf.gov.pl/schematy/DI/UslugiUBD/2013/11/05")]
	internal interface IUslugiUBDProxy {
		
		/// <summary>
		/// The request is sent with a bare urn action, while ReplyAction names the reply's action
		/// under the test-ubd host URI. All three operations follow this pattern.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute(Action="urn:WyslijDokument", ReplyAction="https://test-ubd.mf.gov.pl/UslugiUBD/WyslijDokumentOdpowiedz")]
		Message WyslijDokumentPytanie(Message msg);
		
		[System.ServiceModel.OperationContractAttribute(Action="urn:WyslijNiepodpisanyDokument", ReplyAction="https://test-ubd.mf.gov.pl/UslugiUBD/WyslijNiepodpisanyDokumentOdpowiedz")]
		Message WyslijNiepodpisanyDokumentPytanie(Message msg);
		
		[System.ServiceModel.OperationContractAttribute(Action="urn:PobierzUpo", ReplyAction="https://test-ubd.mf.gov.pl/UslugiUBD/PobierzUpoOdpowiedz")]
		Message PobierzUpoPytanie(Message msg);
	}
}
