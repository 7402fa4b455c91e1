/*
 * Runs one gateway request described by an input XML file and writes the result to an output XML
 * file, with the work done by GateService.ProcessXML. Leading flags are read first, then the input
 * and output paths. If either path is missing, the program switches to diagnostic mode: it writes
 * a SendDocument test request, runs it, then builds a RequestUpo request from the upload's RefId
 * and shows both outcomes in a message box.
 */
using ExtUtils;
using System;
using System.Windows.Forms;
using System.Xml;

namespace EDeklaracje.Communication
{
    static class Program
    {
        /// <summary>
        /// Set by -diag/-d or by diagnostic mode, then passed to Log.Prepare.
        /// </summary>
        public static bool diagnostic;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            string inFile = "";
            string outFile = "";
            int argPosition = 0;
            bool useLocalDir = false;
            bool doDiag = false;
            if (args.Length >= 1)
            {
                // Flags are only recognised before the file paths; the first unknown argument ends
                // the loop and becomes the input path. For "-d in.xml out.xml", argPosition ends
                // at 1, so inFile is in.xml and outFile is out.xml.
                while (argPosition < args.Length)
                {
                    if (args[argPosition] == "-help")
                    {
                        MessageBox.Show(
                              "gateService parametry plikxmlwejsciowy plikxmlwyjsciowy\n\n"
                            + "bez plikow i nie status, program uruchomiony w trybie diagnostycznym\n\n"
                            + "-help        ta informacja\n"
                            + "-diag/-d     zapis informacji w trybie diagnostycznym\n"
                            + "-useProxy    wymus korzystanie z serwera proxy",

                            "Powiadomienie", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Exits right after the help box, without processing any file.
                        Environment.Exit(0);
                    }
                    else if (args[argPosition] == "-useProxy")
                    {
                        ExtUtils.Extensions.ForceProxy();
                        ++argPosition;
                    }
                    else if (args[argPosition] == "-diag" || args[argPosition] == "-d")
                    {
                        diagnostic = true;
                        ++argPosition;
                    }
                    else
                        break;
                }
            }
            // Both checks count from argPosition. With args "-d in.xml" (length 2, argPosition 1),
            // only inFile is set, and outFile stays empty.
            if (args.Length >= argPosition + 1)
                inFile = args[argPosition];
            if (args.Length >= argPosition + 2)
                outFile = args[argPosition + 1];

            // Either path missing triggers diagnostic mode. The input file is written to the
            // current directory and replaces any existing DiagIn.xml.
            if (inFile == "" || outFile == "")
            {
                useLocalDir = true;
                diagnostic = true;
                doDiag = true;

                inFile = "DiagIn.xml";
                outFile = "DiagOut.xml";

                string xml = "";
                xml += "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                xml += "<gateService command=\"" + "SendDocument" + "\" ";
                xml += "address=\"" + "https://test-bramka.edeklaracje.gov.pl/uslugi/dokumenty" + "\" ";
                xml += ">";
                xml += "<testDocument/>";
                xml += "</gateService>";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                doc.Save(inFile);
            }

            // The log location is chosen by whether a raporty directory exists, and this value is
            // the one ProcessXML receives.
            useLocalDir = !System.IO.Directory.Exists("raporty");
            Log.Prepare(diagnostic, (useLocalDir ? "" : "raporty\\") + "gateService.log");
            Log.Add("v4.5");
            ExtUtils.Extensions.Log();
            Log.Add("In: " + inFile);
            Log.Add("Out: " + outFile);
            // Called after logging is prepared and before the first ProcessXML call.
            WebRequestUtils.ReadyServicePoint();

            GateService processor = new GateService();
            bool retValue = processor.ProcessXML(inFile, outFile, useLocalDir);

            if (doDiag)
            {
                Log.Add("status in diagnostic mode");

                // status
                if (retValue)
                {
                    inFile = "DiagInUpo.xml";
                    outFile = "DiagOutUpo.xml";

                    string xml = "";
                    xml += "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                    xml += "<gateService command=\"" + "RequestUpo" + "\" ";
                    xml += "address=\"" + "https://test-bramka.edeklaracje.gov.pl/uslugi/dokumenty" + "\" ";
                    // RefId comes from the processor that did the upload, so this request is built
                    // before that processor is replaced below.
                    xml += "refId=\"" + processor.RefId + "\" ";
                    xml += ">";
                    xml += "</gateService>";
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    doc.Save(inFile);
                }

                // A new GateService is created for the second request rather than reusing the
                // first one.
                processor = new GateService();
                bool retValStatus = processor.ProcessXML(inFile, outFile, useLocalDir);

                Log.Add("done diagnostic mode");
                MessageBox.Show("Diagnostyka wysyłki e-deklaracji.\n\n"
                    + "upload: " + (retValue ? "zakończono pomyślnie" : "nie udało się")
                    + "\nstatus: " + (retValStatus ? "zakończono pomyślnie" : "nie udało się"));
            }
        }
    }
}
