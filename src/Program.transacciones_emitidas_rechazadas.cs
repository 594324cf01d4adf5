/*
 * Fetches the documents issued under a taxpayer document from an e-invoicing web service and keeps
 * those whose creation date falls in a range and whose acceptance state is "N". It can narrow them
 * further by CUFE or by prefix and number, then returns them as JSON. The request sends only
 * documento_obligado, so the date, state and key filters all run locally on the response. Each
 * call appends its return value to res.txt, and each exception to ErrorDll.json, both in the
 * working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RestSharp;
using Newtonsoft.Json;


using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Returns the filtered invoices as a JSON array, or "" on an exception, as for a failed
        /// request. desde and hasta must parse as dates, and they are read before the try block, so
        /// a bad date throws to the caller.
        /// </summary>
        public string transacciones_emitidas_rechazadas(string documento_obligado, string token, string desde, string hasta, string prefijo, string numero, string cufe)
        {
            // Parsing uses the current culture, so the accepted date formats depend on the
            // machine's settings.
            DateTime Desde = DateTime.Parse(desde);
            DateTime Hasta = DateTime.Parse(hasta);

            string auth = "Bearer " + token;
            var client = new RestClient(urlServicio("https://servicios.einvoice.example/api/v2/transacciones_emitidas_v2"));
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "c10fd3fe-799d-958a-c7db-cecbf116e209");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", auth);
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The body is a literal multipart payload whose boundary matches the content-type
            // header. The NIT placeholder in the template is replaced with documento_obligado.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nNIT\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("NIT", documento_obligado), ParameterType.RequestBody);
            IRestResponse response = null;
            string AA = "";
            List<Registro> lres = new List<Registro>();
            try
            {
                response = client.Execute(request);
                // A null Content makes ToString throw, which lands in the catch and yields "".
                AA = response.Content.ToString();
                dynamic t = JsonConvert.DeserializeObject<dynamic>(AA);
                // Only code "0" reaches the loop. Any other code leaves lres empty, so the method
                // returns "[]" rather than "".
                if (t.codigo_error == "0")
                {
                    foreach (var x in t.resultado)
                    {
                        string fc = x.fc;
                        // fc is split at its first space and only the date part is parsed, so FC
                        // carries a midnight time. A hasta given as a plain date therefore still
                        // includes documents created on that day.
                        string[] f = fc.Split(' ');
                        DateTime FC = DateTime.Parse(f[0]);
                        // Both ends of the range are inclusive.
                        if (FC >= Desde && FC <= Hasta)
                        {

                            string status = x.aceptacion_rechazo_estado;
                            // Documents in any other state are skipped, even when they match the
                            // key filters below.
                            if (status == "N")
                            {
                                //  datos cabecera
                                Registro r = new Registro();
                                r.fc = x.fc;
                                r.ip = x.ip;
                                r.milseg_ejecucion = x.milseg_ejecucion;
                                r.tipo_documento = x.tipo_documento;
                                r.uniqid = x.uniqid;
                                r.prefijo = x.prefijo;
                                r.numero_documento = x.numero_documento;
                                r.adquiriente_nombre = x.adquiriente_nombre;
                                r.adquiriente_documento = x.adquiriente_documento;
                                r.fecha_documento = x.fecha_documento;
                                r.url_representacion_xml = x.url_representacion_xml;
                                r.url_representacion_pdf = x.url_representacion_pdf;
                                r.correo_adquiriente = x.correo_adquiriente;
                                r.cufe = x.cufe;
                                r.entorno = x.entorno;
                                r.tipo_factura_electronica = x.tipo_factura_electronica;
                                r.valor_total = x.valor_total;
                                r.aceptacion_rechazo_estado = x.aceptacion_rechazo_estado;
                                r.aceptacion_rechazo_fecha = x.aceptacion_rechazo_fecha;
                                r.aceptacion_rechazo_observaciones = x.aceptacion_rechazo_observaciones;
                                r.aceptacion_rechazo_causal = x.aceptacion_rechazo_causal;
                                r.acuse_recibo = x.acuse_recibo;
                                //  datos cabecera
                                if (cufe != "")
                                {
                                    if (r.cufe == cufe) {
                                        lres.Add(r);
                                    }
                                }
                                else
                                {
                                    // With no key filter given, every "N" document in the date
                                    // range is returned.
                                    if (prefijo == "" && numero == "")
                                    {
                                        lres.Add(r);
                                    }
                                    else
                                    {
                                        // If numero starts with a non-digit, only numero_documento
                                        // is compared and prefijo is ignored. If prefijo is set
                                        // but numero is blank, only prefijo is compared.
                                        if (numero.Trim() != "" && "0123456789".IndexOf(numero.Trim().Substring(0, 1)) == -1)
                                        {
                                            if (numero == r.numero_documento) lres.Add(r);
                                        }
                                        else
                                        {
                                            // The comparisons are exact and case-sensitive, and
                                            // numero is compared untrimmed even though it is
                                            // trimmed for the blank check. For example, prefijo
                                            // "FE" with numero "12" keeps only documents with
                                            // prefijo "FE" and numero_documento "12".
                                            if (prefijo == r.prefijo && (numero.Trim() == "" || numero == r.numero_documento)) lres.Add(r);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // AA is replaced only when no exception occurs; the catch below clears it.
                string jsonrpc = JsonConvert.SerializeObject(lres);
                AA = jsonrpc;
            }
            catch (Exception ex)
            {
                // Failures from the request, the JSON parsing, a missing field or an unparsable fc
                // date all end here.
                AA = "";
                string path = @"ErrorDll.json";
                // The file is opened in append mode, so it is created if absent and earlier
                // entries are kept.
                using (StreamWriter sw = new StreamWriter(path, true))
                {
                    sw.WriteLine(ex);
                }
                Console.WriteLine("{0} Exception caught.", ex);
            }
            // This runs on both paths, so failed calls also leave a blank line in res.txt. An
            // exception while writing this file is not caught and reaches the caller.
            using (StreamWriter sw = new StreamWriter("res.txt", true))
            {
                sw.WriteLine(AA);
            }
            return AA;
        }
    }
    
}
