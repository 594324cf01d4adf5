/*
 * Builds a single-event receipt acknowledgment from a cufe and two pipe-delimited key=value
 * strings, serializes it to JSON and posts it as a multipart form to urlp with a bearer token. The
 * response body is returned whatever its HTTP status, since no status is checked. If the call
 * throws, the exception is appended to a log file and written to the console, and an empty string
 * is returned.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using System.Web;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.Cryptography;

namespace belritro
{
    public partial class Program
    {

        public string acuse_reciboRD(string urlp, string token, string documento_obligado, string cufe, string quienRecibio, string generalidades)
        {
            acuse_recibo acuse = new acuse_recibo();
            // The payload always carries exactly one event, and all later writes go to index zero.
            acuse.evento = new evento_acuse_recibo[1];
            acuse.evento[0] = new evento_acuse_recibo();
            acuse.generalidades = new Generalidades_Acuserecibo();
            acuse.evento[0].informacion_documento_referencia = new Informacion_Documento_Referencia();
            acuse.evento[0].quien_recibio_documento = new Quien_Recibio_Documento();

            // With an empty cufe, the reference object stays empty rather than being left out.
            if (cufe != "")
            {
                acuse.evento[0].informacion_documento_referencia.cufe = cufe;
            }

            if (quienRecibio != "")
            {
                // Parts have the form key=value, for example "nombres=A|cargo=B". Empty parts are
                // skipped. Unknown keys are ignored, and a repeated key keeps its last value. Only
                // the text between the first and second '=' is used, so a value containing '=' is
                // cut short.
                string[] partes = quienRecibio.Split('|');
                for (int i = 0; i < partes.Length; i++)
                {
                    if (partes[i] != "")
                    {
                        string[] claveValor = partes[i].Split('=');
                        if (claveValor[0] == "tipo_identificacion")
                        {
                            // An empty identification type is stored as 0 instead of being passed
                            // to Convert.ToInt32.
                            if (claveValor[1] == "")
                            {
                                claveValor[1] = "0";
                            }
                            acuse.evento[0].quien_recibio_documento.tipo_identificacion = Convert.ToInt32(claveValor[1]);
                        }
                        else if (claveValor[0] == "identificacion")
                        {
                            acuse.evento[0].quien_recibio_documento.identificacion = claveValor[1];
                        }
                        else if (claveValor[0] == "nombres")
                        {
                            acuse.evento[0].quien_recibio_documento.nombres = claveValor[1];
                        }
                        else if (claveValor[0] == "apellidos")
                        {
                            acuse.evento[0].quien_recibio_documento.apellidos = claveValor[1];
                        }
                        else if (claveValor[0] == "cargo")
                        {
                            acuse.evento[0].quien_recibio_documento.cargo = claveValor[1];
                        }
                        else if (claveValor[0] == "area")
                        {
                            acuse.evento[0].quien_recibio_documento.area = claveValor[1];
                        }
                    }
                }
            }

            if (generalidades != "")
            {
                // The integrator object exists only when generalidades is non-empty, so otherwise
                // it serializes with its default value.
                acuse.generalidades.integrador = new Integrador();

                string[] partes = generalidades.Split('|');
                for (int i = 0; i < partes.Length; i++)
                {
                    // Parts are not checked for emptiness here. An empty part has an empty key,
                    // matches no branch and is ignored.
                    string[] claveValor = partes[i].Split('=');
                    if (claveValor[0] == "nombre")
                    {
                        acuse.generalidades.integrador.nombre = claveValor[1];
                    }
                    else if (claveValor[0] == "tipo")
                    {
                        acuse.generalidades.integrador.tipo = claveValor[1];
                    }
                    else if (claveValor[0] == "tipo_ambiente_dian")
                    {
                        // An empty environment value is mapped to 0 for the same reason as the
                        // identification type.
                        if (claveValor[1] == "")
                        {
                            claveValor[1] = "0";
                        }
                        acuse.generalidades.tipo_ambiente_dian = Convert.ToInt32(claveValor[1]);
                    }
                    else if (claveValor[0] == "identificador_transmision")
                    {
                        acuse.generalidades.identificador_transmision = claveValor[1];
                    }
                }
            }
            // Formatting.None keeps the JSON on one line, and that line becomes the body of the
            // "data" form field.
            var json = JsonConvert.SerializeObject(acuse, Newtonsoft.Json.Formatting.None).Trim();
            var authorization = " Bearer " + token;
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", authorization);
            request.AddHeader("cache-control", "no-cache");
            // This boundary must match the one used in the hand-built body below, or the server
            // cannot split the form fields.
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The body is a fixed two-field template, and its placeholder words are replaced in
            // order. "factura" becomes the JSON and "documentoobligado" becomes
            // documento_obligado.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
            var response = "";
            try
            {
                var _IRestResponse = client.Execute(request);
                // Any exception thrown while sending or reading the content is caught below, so
                // the method returns instead of throwing.
                response = _IRestResponse.Content.ToString();
            }
            catch (Exception ex)
            {

                // The relative path resolves against the current working directory, and true
                // appends to the log instead of overwriting it.
                string path = @"ErrorDll.json";
                using (StreamWriter sw = new StreamWriter(path, true))
                {
                    sw.WriteLine(ex);
                }
                Console.WriteLine("{0} Exception caught.", ex);
            }

            // Returns the empty string set above when the request failed with an exception.
            return response;
        }

    }

}
