/*
 * Looks up a client in a CRM service by identification number and returns its record as one
 * pipe-delimited "key=value" string, or "Cliente No registrado CRM" when no record comes back. The
 * identification goes into a hand-built multipart form that is posted to the service. The reply is
 * cut at its first "}}", parsed with Json.NET as a dynamic object, and the fields of its
 * "resultado" member are joined in a fixed order.
 */
using System;
using RestSharp;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Gma.QrCodeNet.Encoding;
using Spire.Pdf;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Reflection.Emit;


namespace belritro
{
public partial class Program
{ public string crmcli(string url, string identificacion)
  { var client = new RestClient(urlServicio("https://crm.example/ws/index.php/oportunidad/"));
    var request2 = new RestRequest(Method.POST);
    request2.AddHeader("postman-token", "a3d2f9c6-0657-8a41-cd0b-68355a5ec73b");
    request2.AddHeader("cache-control", "no-cache");
    request2.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
    // The boundary written into this raw body must match the one in the content-type header, and
    // the literal "NIT" placeholder becomes the identification.
    request2.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"identificacion_empresa\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", identificacion), ParameterType.RequestBody);
   
    IRestResponse response = client.Execute(request2);
    String responses = response.Content.ToString();
	// Keeps the text up to and including the first "}}", dropping anything after the JSON object.
	// When "}}" is absent, an empty body from a failed request included, it is "{", which the
	// check below treats as not registered.
	String resultadoFinal = responses.IndexOf("}}") == -1 ? "{" : responses.Substring(0, responses.IndexOf("}}") + 2);
   
    String docs = "Cliente No registrado CRM";
        if (resultadoFinal != "{")
        {
            // A reply that is not valid JSON throws here, and this method does not catch it.
            dynamic resultDyn = JsonConvert.DeserializeObject(resultadoFinal);
            dynamic resultado = resultDyn.resultado;
         
            if (resultado != null)
            {

                
                // A member missing from the reply adds an empty value, e.g.
                // "codigo=15|nombre=|documento=900123".
                docs = "codigo=" + resultado.codigo + "|nombre=" + resultado.nombre + "|documento=" + resultado.documento + "|direccion=" + resultado.direccion + "|telefono=" + resultado.telefono + "|correo_electronico=" + resultado.correo_electronico+ "|n_usuario_comercial=" + resultado.n_usuario_comercial+ "|cod_tipo_documento=" + resultado.cod_tipo_documento + "|cod_tipo_regimen=" + resultado.cod_tipo_regimen + "|cod_tipo_contribuyente=" + resultado.cod_tipo_contribuyente;
              
                 


            }
            else { docs = "Cliente No registrado CRM"; }

        }
        else { docs = "Cliente No registrado CRM"; }


        // The fallback text is returned both for a "{" reply and for JSON without "resultado".
        return docs;
        }

}
}
