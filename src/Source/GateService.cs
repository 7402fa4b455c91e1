namespace EDeklaracje.Communication
{
    using System;
    using System.Linq;
    using System.Xml;
    using ExtUtils;

    public class GateService
    {   
        #region Properties

        // address for which wcf messages will be send
        public string ServiceUrl;

        // response refId
        public string RefId;

        // response opis
        public string Opis;

         // response status
        public int Status;

        // information about progress
        public static string OpInfo_;

        // error message
        public string Error;

        // upo
        public string Upo;

        public string ResponseB64;

        // information about progress, every change is logged
        public static string OpInfo
        {
            get
            {
                return OpInfo_;
            }
            set
            {
                Log.Add(value);
                OpInfo_ = value;
            }
        }
        #endregion

        #region Methods
       
        /// <summary>
        /// reset properties before operation (initial values)
        /// </summary>
        protected void ResetProperties()
        {
            this.RefId = String.Empty;
            this.Opis = String.Empty;
            this.Status = 0;
            OpInfo = String.Empty;
            this.Error = String.Empty;
            this.Upo = String.Empty;
            this.ResponseB64 = String.Empty;
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="document">document to be send</param>
        /// <returns>operation result</returns>
        public bool SendDocument(string document)
        {
            ResetProperties();

            try
            {
                // create proxy
                OpInfo = "Creating GateServiceClient";
                using (GateServiceClient proxy = new GateServiceClient(this.ServiceUrl))
                {
                    Log.Add("create SendDocument");
                    OpInfo = "Creating SendDocument";
                    // prepare request
                    SendDocument request = new SendDocument();
                    request.Document = document;
                    Log.Add("send document");
                    OpInfo = "Sending document";
                    // send it to MoF service and get the response
                    SendDocumentResponse response = proxy.SendDocument(request, out this.ResponseB64);
                    Log.Add("get opis");
                    // access response fields
                    OpInfo = "Accessing results opis";
                    this.Opis = response.Opis;
                    OpInfo = "Opis: " + this.Opis;
                    OpInfo = "Accessing results refid";
                    this.RefId = response.RefId;
                    OpInfo = "RefId: " + this.RefId;
                    OpInfo = "Accessing results status";
                    this.Status = response.Status;
                    OpInfo = "Status: " + this.Status;

                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;

                // and finish
                return false;
            }
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="document">document to be send</param>
        /// <returns>operation result</returns>
        public bool SendUnsignDocument(string document)
        {
            Log.Add("Send unsign document");
            ResetProperties(); 

            try
            {
                // create proxy
                using (GateServiceClient proxy = new GateServiceClient(this.ServiceUrl))
                {
                    // prepare request
                    SendUnsignDocument request = new SendUnsignDocument();
                    request.Document = document;
                    // send it to MoF service and get the response
                    SendUnsignDocumentResponse response = proxy.SendUnsignDocument(request, out this.ResponseB64);

                    // access response fields
                    this.Opis = response.Opis;
                    this.RefId = response.RefId;
                    this.Status = response.Status;

                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;
     
                // and finish
                return false;
            }
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="refId">reference number of the sent document</param>
        /// <returns>operation result</returns>
        public bool RequestUpo(string refId)
        {
            Log.Add("Request UPO");
            ResetProperties();

            try
            {
                // create proxy
                using (GateServiceClient proxy = new GateServiceClient(this.ServiceUrl))
                {
					// prepare request
                    RequestUpo request = new RequestUpo();
                    request.RefId = refId;
                    Log.Add("request upo for " + refId);
                    // send it to MoF service and get the response
                    RequestUpoResponse response = proxy.RequestUpo(request);
                    Log.Add("get opis");
                    // access response fields
                    OpInfo = "Accessing results opis";
                    this.Opis = response.Opis;
                    OpInfo = "Opis: " + this.Opis;
                    OpInfo = "Accessing results status";
                    this.Status = response.Status;
                    OpInfo = "Status : "  + this.Status;
                    OpInfo = "Accessing results upo";
                    this.Upo = response.Upo;
                    OpInfo = "upo : " + this.Upo;
    
                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;

                // and finish
                return false;
            }
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="document">document to be send</param>
        /// <returns>operation result</returns>
        public bool WyslijDokumentPytanie(string document)
        {
            ResetProperties();
            
            try
            {
                // create proxy
                using (UslugiUBDClient proxy = new UslugiUBDClient(this.ServiceUrl))
                {
                    // prepare request
                    WyslijDokumentPytanie request = new WyslijDokumentPytanie();
                    request.Dokument = document;
                    // send it to MoF service and get the response
                    WyslijDokumentOdpowiedz response = proxy.WyslijDokumentPytanie(request);

                    // access response fields
                    this.Opis = response.Opis;
                    this.RefId = response.RefId;
                    this.Status = response.Status;

                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;

                // and finish
                return false;
            }
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="document">document to be send</param>
        /// <returns>operation result</returns>
        public bool WyslijNiepodpisanyDokumentPytanie(string document)
        {
            ResetProperties();
 
            try
            {
                // create proxy
                using (UslugiUBDClient proxy = new UslugiUBDClient(this.ServiceUrl))
                {
                    // prepare request
                    WyslijNiepodpisanyDokumentPytanie request = new WyslijNiepodpisanyDokumentPytanie();
                    request.Dokument = document;
                    // send it to MoF service and get the response
                    WyslijNiepodpisanyDokumentOdpowiedz response = proxy.WyslijNiepodpisanyDokumentPytanie(request);

                    // access response fields
                    this.Opis = response.Opis;
                    this.RefId = response.RefId;
                    this.Status = response.Status;

                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;

                // and finish
                return false;
            }
        }

        /// <summary>
        /// wrap of communication with wcf webservice of MoF
        /// </summary>
        /// <param name="refId">reference number of the sent document</param>
        /// <returns>operation result</returns>
        public bool PobierzUpoPytanie(string refId)
        {
            // initialize response fields
            ResetProperties();

            try
            {
                // create proxy
                using (UslugiUBDClient proxy = new UslugiUBDClient(this.ServiceUrl))
                {
                    // prepare request
                    PobierzUpoPytanie request = new PobierzUpoPytanie();
                    request.RefId = refId;
                    // send it to MoF service and get the response
                    PobierzUpoOdpowiedz response = proxy.PobierzUpoPytanie(request);

                    // access response fields
                    this.Opis = response.Opis;
                    this.Status = response.Status;
                    this.Upo = response.Upo;

                    // and everything is ok
                    return true;
                }
            }
            catch (Exception exc)
            {
                // something bad happened
                // gather exception information                
                this.Error = exc.Message;
                OpInfo = this.Error;

                // and finish
                return false;
            }
        }

        #endregion
        #region XML
        /// <summary>
        /// Analyze  xml with gateService commmand information,
        /// write the result to the output xml file and log it in gateServiceRef.log
        /// </summary>
        /// <param name="FileNameIn">the name of the xml file with gateService commd</param>
        /// <param name="FileNameOut">the name of the xml file where response will be send</param>
        /// <param name="useLocalDir">should I use the local directory or the 'raporty' directory</param>
        /// <returns>operation result</returns>
        public bool ProcessXML(string FileNameIn, string FileNameOut, bool useLocalDir)
        {
            XmlDocument docIn = new XmlDocument();
            XmlDocument docOut = new XmlDocument();

            // Is the document in order?
            bool inProgress = true;

            // load edeclaractions xml file
            XmlTextReader reader = new XmlTextReader(FileNameIn);
            reader.XmlResolver = null;

            try
            {          
                docIn.Load(reader);          
            }
            catch (Exception)
            {                
                inProgress = false;
            }
            
            // prepare response document
            XmlElement resultNode = docOut.CreateElement("result");

            if (inProgress)
            {
                // the next step - get the command node with attributes
                XmlElement elem = docIn.DocumentElement;
                string command = "";
                inProgress = false;

                // Are there any 'dane'?
                if (elem != null)
                {
                    // get command - what me to do
                    command = elem.GetAttribute("command");
                    if (command == "SendDocument")
                    {
                        // read communication service properties
                        // service URL address 
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the document content it is important
                        // for the document can contain the "address" and "command" attributes inside
                        string document = elem.InnerText;

                        // do what is needed and get the result
                        inProgress = this.SendDocument(document);

                        // am I ok?
                        if (inProgress)
                        {
                            // assign response values as attributes
                            resultNode.SetAttribute("refId", this.RefId);
                            resultNode.SetAttribute("status", this.Status.ToString());
                            resultNode.SetAttribute("responseB64", this.ResponseB64);
                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                        }

                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " + this.Error);
                    }
                    else
                    if (command == "SendUnsignDocument")
                    {
                        // read communication service properties
                        // service URL address
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the document content it is important
                        // for the document can contain the "address" and "command" attributes inside
                        string document = elem.InnerText;

                        // do what is needed and get the result
                        inProgress = this.SendUnsignDocument(document);

                        // am I ok?
                        if (inProgress)
                        {
                            // assign response values as attributes
                            resultNode.SetAttribute("refId", this.RefId);
                            resultNode.SetAttribute("status", this.Status.ToString());
                            resultNode.SetAttribute("responseB64", this.ResponseB64);
                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                        }

                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " +this.Error);
                    }
                    else
                    if (command == "RequestUpo")
                    {
                        // read communication service properties
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the refid is the important part of documents
                        this.RefId = elem.GetAttribute("refId");
 
                        // do what is needed and get the result
                        inProgress = this.RequestUpo(this.RefId);

                        // am I ok?
                        if (inProgress)
                        {

                            // assign response values as attributes
                            resultNode.SetAttribute("status", this.Status.ToString());

                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                            XmlElement upoNode = docOut.CreateElement("upo");
                            upoNode.InnerText = this.Upo;
                            resultNode.AppendChild(upoNode);
                        }

                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " +this.Error);
                    }
                    else
                    if (command == "WyslijDokumentPytanie")
                    {
                        // read communication service properties
                        // service URL address 
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the document content it is important
                        // for the document can contain the "address" and "command" attributes inside
                        string document = elem.InnerText;

                        // do what is needed and get the result
                        inProgress = this.WyslijDokumentPytanie(document);

                        // am I ok?
                        if (inProgress)
                        {
                            // assign response values as attributes
                            resultNode.SetAttribute("refId", this.RefId);
                            resultNode.SetAttribute("status", this.Status.ToString());
                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                        }

                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " + this.Error);
                    }
                    else
                    if (command == "WyslijNiepodpisanyDokumentPytanie")
                    {
                        // read communication service properties
                        // service URL address
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the document content it is important
                        // for the document can contain the "address" and "command" attributes inside
                        string document = elem.InnerText;

                        // do what is needed and get the result
                        inProgress = this.WyslijNiepodpisanyDokumentPytanie(document);

                        // am I ok?
                        if (inProgress)
                        {
                            // assign response values as attributes
                            resultNode.SetAttribute("refId", this.RefId);
                            resultNode.SetAttribute("status", this.Status.ToString());
                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                        }
                        
                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " + this.Error);

                    }
                    else
                    if (command == "PobierzUpoPytanie")
                    {
                        // read communication service properties
                        // service URL address
                        this.ServiceUrl = elem.GetAttribute("address");
                        // the refid is the important part of documents
                        this.RefId = elem.GetAttribute("refId");
                       // do what is needed and get the result
                        inProgress = this.PobierzUpoPytanie(this.RefId);

                        // am I ok?
                        if (inProgress)
                        {

                            // assign response values as attributes
                            resultNode.SetAttribute("status", this.Status.ToString());

                            XmlElement opisNode = docOut.CreateElement("opis");
                            opisNode.InnerText = this.Opis;
                            resultNode.AppendChild(opisNode);
                            XmlElement upoNode = docOut.CreateElement("upo");
                            upoNode.InnerText = this.Upo;
                            resultNode.AppendChild(upoNode);
                        }

                        // setup error attribute
                        resultNode.SetAttribute("error", OpInfo + " : " + this.Error);
                    }
                    else
                    {
                        // not recognized command => inform user                      
                        resultNode.SetAttribute("error", "couldn't recognise command: " + command);
                    }
                }
                else
                {
                    // wrong xml file (from user&admin point of view) => inform user
                    resultNode.SetAttribute("error", "xml file error - gateService missing : " + docIn.DocumentElement.Name);
                }

                // gateServiceRef.log is just the log file for my bugs &  for reassurance that send worked
                try
                {
                    // if there is no raporty subdirectory then use default local directory
                    useLocalDir = !System.IO.Directory.Exists("raporty");

                    // log file instance
                    System.IO.StreamWriter LogStream =
                            new System.IO.StreamWriter((useLocalDir ? "" : "raporty\\") + "gateServiceRef.log", true);

                    // log message
                    LogStream.WriteLine("  " + command + " : " + this.RefId);

                    // finish logging
                    LogStream.Close();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // wrong xml file (from user&admin point of view) => inform user
                resultNode.SetAttribute("error", "xml file parse error - couldn't load: " + FileNameIn);
            }

            if (inProgress)
            {
                resultNode.SetAttribute("cmdstatus", "success");
            }
            else
            {
                resultNode.SetAttribute("cmdstatus", "failed");
            }

            // Save xml result to a file, so it could be accessed
            docOut.AppendChild(resultNode);
            docOut.Save(FileNameOut);

            // finish with status
            return inProgress;
        }


        #endregion

    }
}
