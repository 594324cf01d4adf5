/*
 * Each method sends one synchronous POST to a service endpoint, with the URL passed through
 * urlServicio, and returns the raw response body as a string. Each request body is a hand-written
 * multipart/form-data payload whose field values are filled in by string replacement.
 * panel_obligado and rango_facturacion_obligado differ only in endpoint and send the caller's
 * token as a bearer credential. consulta_obligado sends credentials with no authorization header.
 * genpdf sends an identifier under a fixed authorization value. No state is shared, since every
 * call builds its own client and request.
 */
using Gma.QrCodeNet.Encoding;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Spire.Pdf;
using System;
using System.Windows.Forms;
using Image = System.Drawing.Image;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace belritro
{
    public partial class Program
    {

        public string panel_obligado(string obligado,string token)
        {
            string resp = "";
            var client = new RestSharp.RestClient(urlServicio("https://servicios.belritro.com/api/v2/panel_obligado"));
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddHeader("postman-token", "db333a7c-5ba4-b0a6-e213-88e7d1159dde");
            request.AddHeader("cache-control", "no-cache");
            // String replacement builds the header, so a token "abc" yields "Bearer abc".
            request.AddHeader("authorization", "Bearer TOKEN".Replace("TOKEN", token));
            request.AddHeader("accept", "application/json");
            // The boundary declared here must match the one used in the body below, or the server
            // cannot split the form fields.
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // RestSharp uses a RequestBody parameter's name as its content type, so the name
            // repeats the header value. In the body, each part starts with the boundary prefixed
            // by two dashes, and the final boundary also ends with two dashes. Every "NIT" in the
            // template is replaced, so obligado "900123" becomes the value of documento_obligado.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", obligado), RestSharp.ParameterType.RequestBody);
            RestSharp.IRestResponse response = client.Execute(request);
            // The status code is not inspected, so the caller gets the body text for any status
            // and must interpret it.
            resp = response.Content.ToString();

            return resp;
        }


        public string rango_facturacion_obligado(string obligado, string token)
        {
            string resp = "";
            var client = new RestSharp.RestClient(urlServicio("https://servicios.belritro.com/api/v1/rango_facturacion_obligado"));
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddHeader("postman-token", "db333a7c-5ba4-b0a6-e213-88e7d1159dde");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", "Bearer TOKEN".Replace("TOKEN", token));
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The body matches panel_obligado's, so both endpoints receive the same single
            // documento_obligado field.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", obligado), RestSharp.ParameterType.RequestBody);
            RestSharp.IRestResponse response = client.Execute(request);
            resp = response.Content.ToString();

            return resp;
        }

        public string consulta_obligado(string obligado, string pass)
        {

            string resp = "";
            var client = new RestSharp.RestClient(urlServicio("https://servicios.belritro.com/api/token_obligado"));
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddHeader("postman-token", "34328e5f-59ae-a7cd-5e4b-9251519c6cdf");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // "NIT" appears twice in this template, so the same obligado value fills both
            // documento_obligado and usuario. The contrasena field gets pass.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"usuario\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"contrasena\"\r\n\r\nPASSWORD\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", obligado).Replace("PASSWORD", pass), RestSharp.ParameterType.RequestBody);
            RestSharp.IRestResponse response = client.Execute(request);
            resp = response.Content.ToString();


            return resp;

        }


        public string genpdf(string identificacion)
        {
            string resp = "";

            var client = new RestSharp.RestClient(urlServicio("https://servicios.belritro.com/api/cron/generar_pdf"));
            var request = new RestSharp.RestRequest(RestSharp.Method.POST);
            request.AddHeader("Postman-Token", "8390bb7a-ebb9-4553-bc88-a4b166a5568f");
            request.AddHeader("postman-token", "20161747-e882-48ed-712d-a7c8d175ca3f");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            request.AddHeader("cache-control", "no-cache,no-cache");
            // Unlike the other methods, this authorization value is fixed and takes no caller
            // token.
            request.AddHeader("authorization", "Bearer YOUR_API_TOKEN");
            request.AddHeader("accept", "application/json");
            // The caller's identificacion is sent as the uniqid form field, replacing every
            // occurrence of "IDENTIFICACION" in the template.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"uniqid\"\r\n\r\nIDENTIFICACION\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("IDENTIFICACION", identificacion), RestSharp.ParameterType.RequestBody);
            RestSharp.IRestResponse response = client.Execute(request);
            resp = response.Content.ToString();
            
            return resp;
        }



    }
}
