/*
 * Fetches a reference catalog from a web service and flattens one of its lists into a delimited
 * string. The div method posts a multipart form body to the caller's URL and parses the JSON reply
 * dynamically. It then selects the list under "resultado" that matches a three-letter code and
 * appends each entry's codigo and nombre. The result is one string of "codigo=...|nombre=...;"
 * records that callers can split on semicolons and pipes.
 */
using System.Windows.Forms;
using Newtonsoft.Json;
using Spire.Pdf;
using System.Drawing.Imaging;
using Spire.Pdf.Graphics;
using Gma.QrCodeNet.Encoding.Windows.Render;
using Gma.QrCodeNet.Encoding;
using RestSharp;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Drawing.Text;
using Drawing = System.Drawing;

namespace belritro
{
        public partial class Program
        {
            /// <summary>
            /// tipo picks which list is read. urlp is the full endpoint address, used as the
            /// client's base URL with no extra resource path added.
            /// </summary>
            public string div(string tipo, string urlp)
            {
                // This accumulator is returned as it is. It stays empty when tipo matches none of
                // the handled codes or when the selected list has no entries.
                string c = "";
                var client = new RestClient(urlp);
                var request = new RestRequest(Method.POST);
                request.AddHeader("postman-token", "e0f0a6f4-5b9e-f7cd-d061-3b3ea94a8699");
                request.AddHeader("cache-control", "no-cache");
                request.AddHeader("authorization", "Bearer YOUR_ACCESS_TOKEN");
                request.AddHeader("accept", "application/json");
                request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"uniqid\"\r\n\r\nYOUR_UNIQID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--", ParameterType.RequestBody);
                // Execute sends the request synchronously and returns a response object for the
                // reply. Its body is read as text on the next line.
                IRestResponse response = client.Execute(request);
                // Without a type argument, Json.NET returns a JObject or JArray, so the member
                // accesses below are resolved at run time against JSON property names.
                dynamic respuesta = JsonConvert.DeserializeObject(response.Content.ToString());
                // Every branch except MON reads a named array property nested inside this
                // "resultado" object.
                var result = respuesta.resultado;
                if (tipo == "MEP")
                {
                    var mp = result.medio_pago;
                    foreach (var m in mp)
                    {
                        var id = m.codigo;
                        var name = m.nombre;
                        // Each entry adds one record ending in a semicolon. For entries with
                        // codigo "10" and nombre "A", then "20" and "B", c becomes
                        // "codigo=10|nombre=A;codigo=20|nombre=B;". String concatenation converts
                        // the JSON values to text.
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "FOP")
                {
                    var fp = result.forma_pago;
                    foreach (dynamic f in fp)
                    {
                        var id = f.codigo;
                        var name = f.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "CII")
                {
                    var ci = result.codigo_ciiu;
                    foreach (var cis in ci)
                    {
                        var id = cis.codigo;
                        var name = cis.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "IDE")
                {
                    var id = result.tipo_identificacion;
                    foreach (var champ in id)
                    {
                        var code = champ.codigo;
                        var name = champ.nombre;
                        c = c + "codigo=" + code + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "REG")
                {
                    var tr = result.tipo_regimen;
                    foreach (var reg in tr)
                    {
                        var id = reg.codigo;
                        var name = reg.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";

                    }

                }
                else if (tipo == "CON")
                {
                    var tc = result.tipo_contribuyente;
                    foreach (var cont in tc)
                    {
                        var id = cont.codigo;
                        var name = cont.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "MON")
                {
                    // Unlike the other branches, this one iterates "resultado" itself, so for MON
                    // that object is expected to be the array of entries.
                    var d = result;
                    foreach (var mon in d)
                    {
                        var id = mon.codigo;
                        var name = mon.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "UBI")
                {
                    var l = result.localizacion;
                    foreach (var local in l)
                    {
                        var id = local.codigo;
                        var name = local.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                else if (tipo == "RES")
                {
                    var r = result.responsabilidades;
                    foreach (var resp in r)
                    {
                        var id = resp.codigo;
                        var name = resp.nombre;
                        c = c + "codigo=" + id + "|nombre=" + name + ";";
                    }
                }
                // Records keep the order of the JSON array, and the last record also ends with a
                // trailing semicolon.
                return c;
            }
        }
}
