/*
 * Wraps calls to a remote HTTP API using RestSharp, with four methods that each send one
 * multipart/form-data POST carrying a bearer token and return the raw response body as a string.
 * Each request body is made by filling placeholders in a fixed multipart template with string
 * Replace. reclamoRD first builds a Reclamo object from pipe-delimited key=value strings and sends
 * it as JSON, while deslector_cufeRD turns a JSON response into a pipe-delimited summary. The
 * methods share no state, and on a failed request each logs the exception and returns an empty
 * string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;
using RestSharp;

namespace belritro
{
    public partial class Program
    {

        /// <summary>
        /// Reduces a JSON response to "codigo_error=…|descripcion_error=…|tiempo_ejecucion=…|", for
        /// example {"codigo_error":0,"descripcion_error":"ok","tiempo_ejecucion":15} gives
        /// "codigo_error=0|descripcion_error=ok|tiempo_ejecucion=15|".
        /// </summary>
        public string deslector_cufeRD(string resultado)
        {

            string mensajeRespuesta = "";
            // Parsed as a dynamic object, so the three fields are read by name at runtime and are
            // not checked at compile time.
            dynamic data = JsonConvert.DeserializeObject(resultado);
            if (data != null)
            {
                var codigo_error = data.codigo_error.Value;
                string descripcion_error = data.descripcion_error;
                var tiempo_ejecucion = data.tiempo_ejecucion;
                // Every field ends with "|", including the last, so a caller splitting on '|' gets
                // an empty final element.
                mensajeRespuesta = "codigo_error=" + Convert.ToString(codigo_error) + "|descripcion_error=" + descripcion_error + "|tiempo_ejecucion=" + Convert.ToString(tiempo_ejecucion) + "|";
            }
            return mensajeRespuesta;
        }

        /// <summary>
        /// Sends the cufe as the "lista_cufe" form field together with documento_obligado, and
        /// returns the response body unparsed.
        /// </summary>
        public string lector_cufeRD(string urlp, string token, string documento_obligado, string cufe)
        {
            var client = new RestClient(urlp);

            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "08cb025b-e0ab-86af-1f66-057b94f436bd");
            request.AddHeader("cache-control", "no-cache");
            // Replacing the word token_cliente yields "Bearer " followed by the token.
            request.AddHeader("authorization", "Bearer token_cliente".Replace("token_cliente", token));
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The placeholders are uppercase and Replace is case-sensitive, so the lowercase field
            // names such as "lista_cufe" and "documento_obligado" in the same template are left
            // alone.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"lista_cufe\"\r\n\r\nCUFE\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nDOCUMENTO_OBLIGADO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("CUFE", cufe).Replace("DOCUMENTO_OBLIGADO", documento_obligado), ParameterType.RequestBody);
            IRestResponse response;
            string respuesta = "";
            // A failure inside this block leaves respuesta as "", so an empty return means the
            // request or reading its content threw.
            try
            {
                response = client.Execute(request);
                respuesta = response.Content.ToString();
            }
            catch (Exception e)
            {
                // The relative path puts the log in the process's current working directory, and
                // the append flag keeps earlier entries.
                string logfile = "ErrorDll.json";
                using (StreamWriter w = new StreamWriter(logfile, true))
                {
                    w.WriteLine(e);
                }
                System.Console.WriteLine("{0} Exception caught.", e);
            }

            return respuesta;
        }

        /// <summary>
        /// Posts the form fields "cufe" and "entorno"; the body template has no slot for
        /// documento_obligado.
        /// </summary>
        public string historico_eventosRD(string urlp, string token, string documento_obligado, string cufe, string entorno)
        {
            var client = new RestClient(urlp);

            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "08cb025b-e0ab-86af-1f66-057b94f436bd");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", "Bearer token_cliente".Replace("token_cliente", token));
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // Both values go into the body as-is, without escaping.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cufe\"\r\n\r\nCUFE\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"entorno\"\r\n\r\nENTORNO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("CUFE", cufe).Replace("ENTORNO", entorno), ParameterType.RequestBody);
            IRestResponse response;
            string respuesta = "";
            try
            {
                response = client.Execute(request);
                respuesta = response.Content.ToString();
            }
            catch (Exception e)
            {
                string logfile = "ErrorDll.json";
                using (StreamWriter w = new StreamWriter(logfile, true))
                {
                    w.WriteLine(e);
                }
                System.Console.WriteLine("{0} Exception caught.", e);
            }

            return respuesta;
        }

        /// <summary>
        /// Builds a claim payload with exactly one event and sends it as the "data" form field,
        /// alongside the documento_obligado field.
        /// </summary>
        public string reclamoRD(string urlp, string token, string documento_obligado, string tipo_reclamo, string cufe, string quienRecibio, string generalidades)
        {
            string respuesta = "";
            Reclamo model;
            model = new Reclamo();
            // Every nested object is created before parsing, so serialization always emits the
            // encabezado, referencia and quien_recibio_documento sections even when their inputs
            // are empty.
            model.evento = new Evento_Reclamo[1];
            model.evento[0] = new Evento_Reclamo();
            model.generalidades = new Generalidades_Reclamo();
            model.evento[0].encabezado = new Encabezado_Reclamo();
            model.evento[0].informacion_documento_referencia = new Informacion_Documento_Referencia();
            model.evento[0].quien_recibio_documento = new Quien_Recibio_Documento();

            // Convert.ToInt32 runs outside the try block, so a non-numeric tipo_reclamo throws to
            // the caller instead of being logged.
            if (tipo_reclamo != "")
            {
                model.evento[0].encabezado.tipo_reclamo = Convert.ToInt32(tipo_reclamo);
            }

            if (cufe != "")
            {
                model.evento[0].informacion_documento_referencia.cufe = cufe;
            }


            if (quienRecibio != "")
            {
                // quienRecibio is read as key=value pairs separated by '|', for example
                // "tipo_identificacion=13|nombres=N|" splits into two pairs and a trailing empty
                // segment. Unknown keys are ignored.
                string[] linea = quienRecibio.Split('|');
                for (int i = 0; i < linea.Length; i++)
                {
                    // Skipping empty segments keeps a trailing '|' from being processed.
                    if (linea[i] != "") {
                        string[] linea2 = linea[i].Split('=');
                        if (linea2[0] == "tipo_identificacion")
                        {
                            // An empty tipo_identificacion becomes 0 rather than failing
                            // conversion.
                            if (linea2[1] == "")
                            {
                                linea2[1] = "0";
                            }
                            model.evento[0].quien_recibio_documento.tipo_identificacion = Convert.ToInt32(linea2[1]);
                        }
                        else if (linea2[0] == "identificacion")
                        {
                            model.evento[0].quien_recibio_documento.identificacion = linea2[1];
                        }
                        else if (linea2[0] == "nombres")
                        {
                            model.evento[0].quien_recibio_documento.nombres = linea2[1];
                        }
                        else if (linea2[0] == "apellidos")
                        {
                            model.evento[0].quien_recibio_documento.apellidos = linea2[1];
                        }
                        else if (linea2[0] == "cargo")
                        {
                            model.evento[0].quien_recibio_documento.cargo = linea2[1];
                        }
                        else if (linea2[0] == "area")
                        {
                            model.evento[0].quien_recibio_documento.area = linea2[1];
                        }
                    }
                }
            }

            if (generalidades != "")
            {
                // integrador is created only when generalidades is non-empty, so otherwise it
                // stays unset in the serialized model.
                model.generalidades.integrador = new Integrador_Reclamo();
                string[] linea = generalidades.Split('|');
                for (int i = 0; i < linea.Length; i++)
                {
                    // Unlike the loop above, empty segments are not skipped here; an empty segment
                    // splits to [""] and matches no key.
                    string[] linea2 = linea[i].Split('=');
                    if (linea2[0] == "nombre")
                    {
                        model.generalidades.integrador.nombre = linea2[1];
                    }
                    else if (linea2[0] == "webhook")
                    {
                        model.generalidades.integrador.webhook = linea2[1];
                    }
                    else if (linea2[0] == "tipo")
                    {
                        model.generalidades.integrador.tipo = linea2[1];
                    }
                    else if (linea2[0] == "tipo_ambiente_dian")
                    {
                        // An empty tipo_ambiente_dian becomes 0, the same rule used for
                        // tipo_identificacion.
                        if (linea2[1] == "")
                        {
                            linea2[1] = "0";
                        }
                        model.generalidades.tipo_ambiente_dian = Convert.ToInt32(linea2[1]);
                    }
                    else if (linea2[0] == "identificador_transmision")
                    {
                        model.generalidades.identificador_transmision = linea2[1];
                    }
                }
            }

            // Formatting.None keeps the JSON on one line so it sits cleanly between the boundary
            // lines of the multipart body.
            string factura = JsonConvert.SerializeObject(model, Formatting.None).Trim();
            string credencial = " Bearer " + token;
            var client = new RestClient(urlp);

            var request = new RestRequest(Method.POST);
            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", credencial);
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The lowercase placeholders "factura" and "documentoobligado" differ from the field
            // names "data" and "documento_obligado", so filling them leaves those headers
            // unchanged.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", factura).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
            IRestResponse response = null;
            string resultado = "";
            // As in the other senders, an exception here is appended to ErrorDll.json and printed,
            // and an empty string is returned.
            try
            {
                response = client.Execute(request);
                resultado = response.Content.ToString();
            }
            catch (Exception e)
            {
                string logfile = "ErrorDll.json";
                using (StreamWriter w = new StreamWriter(logfile, true))
                {
                    w.WriteLine(e);
                }
                System.Console.WriteLine("{0} Exception caught.", e);
            }

            return resultado;
        }

        /// <summary>
        /// Posts a paged, sorted search over issued documents, with offset, row count, sort field
        /// and sort order sent as separate form fields.
        /// </summary>
        public string documentos_emitidosRD(string urlp, string token, string documento_obligado, string offset, string cantidad_filas_por_consulta, string ordenado_por, string tipo_orden, string fecha_recepcion_desde, string fecha_recepcion_hasta, string numero_documento, string uniqid)
        {
            string r = "";

            var client = new RestClient(urlp);

            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "08cb025b-e0ab-86af-1f66-057b94f436bd");
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("authorization", "Bearer token_cliente".Replace("token_cliente", token));
            request.AddHeader("accept", "application/json");
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // The "opcion_busqueda" field holds a JSON object whose four values are placed inside
            // quotes by Replace without escaping, so a value containing a quote or backslash
            // changes that JSON.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nDOCUMENTO_OBLIGADO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"offset\"\r\n\r\nOFFSET\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"cantidad_filas_por_consulta\"\r\n\r\nCANTIDAD_FILAS_POR_CONSULTA\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"ordenado_por\"\r\n\r\nORDENADO_POR\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"opcion_busqueda\"\r\n\r\n{\n\t\"fecha_recepcion_desde\": \"FECHA_RECEPCION_DESDE\",\n\t\"fecha_recepcion_hasta\": \"FECHA_RECEPCION_HASTA\",\n\t\"numero_documento\": \"NUMERO_DOCUMENTO\",\n\t\"uniqid\": \"UNIQID\"\n}\n\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"tipo_orden\"\r\n\r\nTIPO_ORDEN\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("DOCUMENTO_OBLIGADO", documento_obligado).Replace("OFFSET", offset).Replace("CANTIDAD_FILAS_POR_CONSULTA", cantidad_filas_por_consulta).Replace("ORDENADO_POR", ordenado_por).Replace("FECHA_RECEPCION_DESDE", fecha_recepcion_desde).Replace("FECHA_RECEPCION_HASTA", fecha_recepcion_hasta).Replace("NUMERO_DOCUMENTO", numero_documento).Replace("UNIQID", uniqid).Replace("TIPO_ORDEN", tipo_orden), ParameterType.RequestBody);
            IRestResponse response;
            string respuesta = "";
            try
            {
                response = client.Execute(request);
                respuesta = response.Content.ToString();
            }
            catch (Exception e)
            {
                string logfile = "ErrorDll.json";
                using (StreamWriter w = new StreamWriter(logfile, true))
                {
                    w.WriteLine(e);
                }
                System.Console.WriteLine("{0} Exception caught.", e);
            }

            // Returns the raw body, or "" if the request threw.
            return respuesta;
        }

    }
}
