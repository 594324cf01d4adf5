/*
 * Posts a multipart form whose one field, tipo_parametro, names a list kind to the given URL. It
 * then parses the JSON reply without a fixed type and flattens the list found under resultado[0]
 * for that kind into one string. Flat kinds give "codigo=..|nombre=..;" entries. "localizacionDep"
 * sends "localizacion" but walks two nested division levels, giving one
 * "dep=code-name|mun=code-name;" entry per inner division. Each call builds its own client and
 * shares no state.
 */
using System;

//*Para el manejo de API y peticiones POST*//
using RestSharp;
using Newtonsoft.Json;

namespace belritro
{
    public partial class Program
    {
        //*Begin Kit proveedores facturación electrónica*//
        public string pargen(string tipo, string urlp) {
          string datag="";
          // "localizacionDep" is not sent as is; it requests "localizacion" and differs only in
          // how the reply is read below.
          if (tipo == "localizacionDep") {
            datag = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"tipo_parametro\"\r\n\r\npatron\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("patron", "localizacion");

          } else {
          // Any other kind is sent unchanged as the field value. The CRLF line breaks and the
          // closing boundary ending in "--" must stay intact for the form to parse.
          datag = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"tipo_parametro\"\r\n\r\npatron\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("patron",tipo);
          }

          // Accumulator returned at the end; it stays empty when tipo matches none of the branches
          // below.
          var resc="";
          var clientg = new RestClient(urlp);
          var requestg = new RestRequest(Method.POST);
          requestg.AddHeader("postman-token", "<POSTMAN_TOKEN>");
          requestg.AddHeader("cache-control", "no-cache");
          requestg.AddHeader("authorization", "Bearer <ACCESS_TOKEN>");
          requestg.AddHeader("accept", "application/json");
          requestg.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
          // The hand-built body goes in as raw text, so its boundary must equal the one declared
          // in the content-type header.
          requestg.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", datag, ParameterType.RequestBody);
          IRestResponse responseg = clientg.Execute(requestg);

          // Members below are resolved at runtime, so a reply of another shape fails only when
          // they are read.
          dynamic array = JsonConvert.DeserializeObject(responseg.Content.ToString());

          dynamic item = array.resultado;

            if (tipo == "medio_pago") {
              // Each item appends "codigo=X|nombre=Y;", so items (1, A) and (2, B) yield
              // "codigo=1|nombre=A;codigo=2|nombre=B;".
              foreach (var itemr in item[0].medio_pago) 
              {
                resc = resc+"codigo="+itemr.codigo +"|nombre="+ itemr.nombre+";";
              }
            }
            else if (tipo == "forma_pago") {
              foreach (var itemr in item[0].forma_pago) 
              {
                resc = resc+"codigo="+itemr.codigo +"|nombre="+ itemr.nombre+";";
              
              }
            }
            else if (tipo == "codigo_ciiu") {
              foreach (var itemr in item[0].codigo_ciiu) 
              {
                resc = resc+"codigo="+itemr.codigo +"|nombre="+ itemr.nombre+";";
              
              }
            }
            else if (tipo == "tipo_identificacion") {
              foreach (var itemr in item[0].tipo_identificacion) 
              {
                resc = resc+"codigo="+itemr.codigo +"|nombre="+ itemr.nombre+";";
              
              }
            }
            else if (tipo == "tipo_regimen") {
              foreach (var itemr in item[0].tipo_regimen) 
              {
                resc = resc+"codigo="+itemr.codigo+"|nombre="+ itemr.nombre+";";
              
              }
            }
            else if (tipo == "tipo_contribuyente") {
              foreach (var itemr in item[0].tipo_contribuyente) 
              {
                resc = resc+"codigo="+itemr.codigo+"|nombre="+ itemr.nombre+";";
              
              }
            }
            else if (tipo == "moneda") {
              foreach (var itemr in item[0].moneda)
              {
                resc = resc+"codigo="+itemr.codigo+"|nombre="+ itemr.nombre+";";          }
            }
            else if (tipo == "localizacion") {
              foreach (var itemr in item[0].localizacion)
              {
                resc = resc+"codigo="+itemr.codigo+"|nombre="+ itemr.nombre+";";  
              }
            }
            else if (tipo == "localizacionDep") {
               // Only the divisions of the first localizacion entry are read.
               foreach (var itemr in item[0].localizacion[0].division) {
                     string rescr = "dep=" + itemr.codigo_numerico + "-"+itemr.nombre;
                     string rescx="";
                     // One entry per inner division, with the outer prefix repeated. Outer (05, X)
                     // with inner (001, Y) and (002, Z) gives
                     // "dep=05-X|mun=001-Y;dep=05-X|mun=002-Z;". An outer division with no inner
                     // ones adds nothing.
                     foreach (var itemz in itemr.division) 
                     {
                          rescx = "mun="+itemz.codigo_numerico+"-"+itemz.nombre;
                          resc = resc + rescr + "|" + rescx+";";
                     }
              }
            }
            else if (tipo == "responsabilidades") {
              foreach (var itemr in item[0].responsabilidades) 
              {
                resc = resc+"codigo="+itemr.codigo+"|nombre="+ itemr.nombre+";";
              
              }
            }
          // The last entry keeps its trailing ";", so splitting on ";" leaves an empty final
          // piece.
          return resc;
        }
        //*End Kit proveedores facturación electrónica*//
    }
}
