/*
 * Sends a document owner, document number and prefix to a caller-supplied URL as a hand-built
 * multipart form POST with a bearer token, then returns the raw response body. A JSON parse of
 * that body acts as a check, and any exception is logged to a file and the console instead of
 * being thrown.
 */
using System;
using System.IO;
using RestSharp;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.Remoting;
using Spire.Pdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Spire.Pdf.Texts;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Security.Cryptography;

namespace belritro
{
    public partial class Program
    {

        public string getcufe(string urlp, string token, string documento_obligado, string numero_documento, string prefijo)
        {
            var yauth = " Bearer " + token;

            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);

            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", yauth);
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");

            // The boundary here must match the one in the content-type header; the placeholder
            // words are swapped for the real values below.
            string swget = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"numero_documento\"\r\n\r\nnumerodocumento\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"prefijo\"\r\n\r\npre_fijo\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";

            // RequestBody sends this filled-in string as the raw body, unchanged.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", swget.Replace("documentoobligado", documento_obligado).Replace("numerodocumento", numero_documento).Replace("pre_fijo", prefijo), ParameterType.RequestBody);
            IRestResponse response;

            string respuesta = "";
            try
            {
                response = client.Execute(request);
                respuesta = response.Content.ToString();
                // Reading codigo_error throws on content that is not a JSON object, which sends
                // control to the catch; err itself is never used.
                dynamic dynObj = JsonConvert.DeserializeObject<object>(respuesta);
                var err = dynObj.codigo_error;
            }
            catch (Exception e)
            {
                string afpath = "ErrorDll.json";
                // Passing false overwrites the file, so it holds only the latest exception.
                using(StreamWriter write = new StreamWriter(afpath, false))
                    {
                        write.WriteLine(e);
                    }
                    System.Console.WriteLine("{0} Exception caught.", e);
            }

            // If parsing failed, this is still the raw content, because respuesta was set before
            // the parse.
            return respuesta;
        }
    }
}
