/*
 * Posts a SOAP request over HTTP and returns the first element inside the reply's Body. send
 * builds the envelope as text from the body XML and header values, sends it with one shared
 * HttpClient and passes the reply to ParseSoapMsgAndGetBody; faults, replies that cannot be parsed
 * and error statuses turn into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace ralnovik
{
    public class SOAPSender
    {
        private static readonly HttpClient client = new HttpClient();

        private const String SOAP_ENVELOPE_NAMESPACE = "http://schemas.xmlsoap.org/soap/envelope/";

        public static async Task<XmlNode> send(String bodyXml, String address, String soapAction, Dictionary<XmlQualifiedName, String> headers)
        {
            StringBuilder envelope = new StringBuilder();
            envelope.Append("<soapenv:Envelope xmlns:soapenv=\"" + SOAP_ENVELOPE_NAMESPACE + "\"><soapenv:Header>");
            if (headers != null)
            {
                foreach (KeyValuePair<XmlQualifiedName, String> header in headers)
                {
                    // Each entry becomes one element with prefix h bound to the key's namespace;
                    // only the value is escaped, so value a<b under key token gives <h:token
                    // xmlns:h=...>a&lt;b</h:token>.
                    envelope.Append("<h:" + header.Key.Name + " xmlns:h=\"" + header.Key.Namespace + "\">" + SecurityElement.Escape(header.Value) + "</h:" + header.Key.Name + ">");
                }
            }
            // bodyXml is inserted unchanged, so it must be well-formed XML without its own
            // declaration.
            envelope.Append("</soapenv:Header><soapenv:Body>" + bodyXml + "</soapenv:Body></soapenv:Envelope>");

            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, address);
            request.Content = new StringContent(envelope.ToString(), Encoding.UTF8, "text/xml");
            request.Headers.Add("SOAPAction", "\"" + soapAction + "\"");
            HttpResponseMessage response = await client.SendAsync(request);
            String responseString = await response.Content.ReadAsStringAsync();

            XmlNode body = null;
            // Parsing comes before the status check, so a fault returned with status 500 still
            // surfaces its faultstring; text that is not XML or lacks a Body throws with the
            // status code and raw reply instead.
            try
            {
                body = ParseSoapMsgAndGetBody(responseString);
            }
            catch (Exception e)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString, e);
            }
            if (body != null && body.LocalName == "Fault" && body.NamespaceURI == SOAP_ENVELOPE_NAMESPACE)
            {
                // When Fault has no unqualified faultstring child, the message ends right after
                // the colon.
                throw new Exception("SOAP Fault: " + body["faultstring"]?.InnerText);
            }
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.StatusCode.ToString() + ": " + responseString);
            }
            return body;
        }

        public static XmlNode ParseSoapMsgAndGetBody(String soapMessage)
        {
            XmlDocument document = new XmlDocument();
            // Whitespace stays as text nodes, which is why the loop below skips non-element
            // children.
            document.PreserveWhitespace = true;
            document.LoadXml(soapMessage);
            XmlNamespaceManager namespaces = new XmlNamespaceManager(document.NameTable);
            namespaces.AddNamespace("soapenv", SOAP_ENVELOPE_NAMESPACE);
            XmlNode body = document.SelectSingleNode("/soapenv:Envelope/soapenv:Body", namespaces);
            if (body == null)
            {
                throw new Exception("No SOAP body in message: " + soapMessage);
            }
            foreach (XmlNode child in body.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    return child;
                }
            }
            return null;
        }
    }
}
