/*
 * Sends a JSON file from the working directory to a REST endpoint as a multipart form POST and
 * returns the response text. The file is read whole and placed, together with the
 * obligated-document value, into two form fields, and the request carries a bearer authorization
 * header. If the request throws, the exception is appended to ErrorDll.json and printed, and an
 * empty string is returned. After the request, whether or not it succeeded, the JSON that was sent
 * is appended to json.txt.
 */
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Drawing.Printing;
using System.IO;

namespace belritro
{
    public partial class Program
    {

        public string procesar_json(string urlp, string token,string documento_obligado,string archivo)
        {
            string testSetId = "";

            var curDir = Directory.GetCurrentDirectory();
            // The path is the current directory plus a backslash and the file name. A missing file
            // throws here, before any request is made and outside the try block.
            var path = curDir + "\\"+archivo;
            var json = File.ReadAllText(path);
            var token2 = " Bearer " + token;
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", token2);
            // Template with two form fields whose values are the placeholders documentoobligado
            // and factura. Each delimiter is "--" followed by the boundary named in the content
            // type, and the closing delimiter adds a trailing "--".
            var body = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n" +
                "Content-Disposition: form-data; name=\"documento_obligado\"\r\n" +
                "\r\n" +
                "documentoobligado\r\n" +
                "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n" +
                "Content-Disposition: form-data; name=\"data\"\r\n" +
                "\r\n" +
                "factura\r\n" +
                "------WebKitFormBoundary7MA4YWxkTrZu0gW--";
            if (testSetId == "")
            {

                // Replaces factura with the file's JSON and documentoobligado with the caller's
                // value, then sends the result as the raw request body.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", body.Replace("factura", json).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
            }
            else
            {
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", ("------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n" +
                    "Content-Disposition: form-data; name=\"documento_obligado\"\r\n" +
                    "\r\n" +
                    "documentoobligado\r\n" +
                    "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n" +
                    "Content-Disposition: form-data; name=\"data\"\r\n" +
                    "\r\n" +
                    "factura\r\n" +
                    "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\n" +
                    "Content-Disposition: form-data; name=\"testSetId\"\r\n" +
                    "\r\n" +
                    "TESTID\r\n" +
                    "--").Replace("factura", json).Replace("documentoobligado", documento_obligado).Replace("TESTID", testSetId), ParameterType.RequestBody);
            }
            IRestResponse response;
            // Stays empty when Execute throws, so the caller receives an empty string on failure.
            string jsonResp = "";
            try
            {

                response = client.Execute(request);
                jsonResp = response.Content.ToString();
            }
            catch (Exception err)
            {
                var fileName = "ErrorDll.json";
                // The file is opened in append mode, so each failure adds to the log instead of
                // replacing earlier entries.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(fileName, true))
                {
                    file.WriteLine(err);

                }
                Console.WriteLine("{0} Exception caught.", err);
            }
            using (System.IO.StreamWriter file = new System.IO.StreamWriter("json.txt", true))
            {
                file.WriteLine(json);

            }

            return jsonResp;
        }

    }  }   
