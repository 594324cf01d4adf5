/*
 * Posts a multipart form to the given URL and parses the JSON reply. When asked for "UBI", it
 * flattens the reply's nested location divisions into one delimited string of department and
 * municipality names.
 */
using System.Windows.Forms;
using Newtonsoft.Json;
using RestSharp;
using System.IO.Compression;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using Spire.Pdf.Annotations;
using System.Drawing.Imaging;
using Newtonsoft.Json.Linq;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Gma.QrCodeNet.Encoding;

namespace belritro
{
    public partial class Program
    {
        public string parametros(string patron, string tipo,string urlp)
        {

            // Accumulator for the result. It stays empty unless the "UBI" branch reaches an
            // innermost entry, so any other tipo returns an empty string.
            string x = "";
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "e0f0a6f4-5b9e-f7cd-d061-3b3ea94a8699");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", "Bearer YOUR_API_TOKEN");
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The body is sent raw with its own boundary markers, so its boundary text must match
            // the one declared in the content-type header above.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"uniqid\"\r\n\r\nYOUR_UNIQID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--", ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            dynamic obj = JsonConvert.DeserializeObject(response.Content.ToString());
            dynamic r = obj.resultado;
            if (tipo == "MON")
            {
                dynamic ll = r.moneda;
            }
            else if(tipo == "UBI")
            {
                dynamic ll = r.localizacion;
                foreach (var item in ll)
                {
                    dynamic v = item.codigo;
                    dynamic dv = item.division;
                    // The data nests three levels: location, then department, then municipality.
                    // Only the names of the second and third levels are used.
                    foreach (var item2 in dv)
                    {
                        dynamic q = item2.nombre;
                        dynamic w = item2.division;
                        foreach (var item3 in w)
                        {
                            // Every pair ends with a semicolon. For example, department A with
                            // municipalities B and C yields "dep=A|mun=B;dep=A|mun=C;".
                            x = (x + "dep=" + q + "|mun="+ item3.nombre)+ ";";
                            
                        }
                    }
                }
            }
            return x;
        }
    }
}
