/*
 * Posts a taxpayer identifier as a multipart form field to a lookup endpoint and flattens the JSON
 * reply into one pipe-delimited string of key=value pairs. The reply's resultado object is read
 * dynamically, and three parts of it are appended in a fixed order: every token entry, then the
 * first billing-range entry, then the basic-information object. Missing fields become empty
 * values, so each present section always emits the same keys. When the reply has no resultado the
 * method returns an empty string, and callers must split the result on "|" and "=" to use it.
 */
using System;
using Newtonsoft.Json;
using RestSharp;
using Spire.Pdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Windows.Forms;

namespace belritro
{
	public partial class Program
	{
        public string Obl(string nit, string urlp)
        {
            // Accumulates the whole result; sections append in the order token, billing range,
            // basic info, so a parser reading the string sees keys in that sequence.
            string datos = "";
            string url2 = "datos_obligado";
            #region InformacionObligado
            // The base URL is joined without adding a separator, so urlp must already end with
            // one: a base ending in "/api/" yields ".../api/datos_obligado".
            string url = urlp + url2;
            var client = new RestClient(url);
            var request = new RestRequest(Method.POST);
            request.AddHeader("postman-token", "adffecd1-80a3-1608-926b-2bdedca22c97");
            request.AddHeader("cache-control", "no-cache");
            // The boundary here must match the one used inside the body below; changing either one
            // alone breaks the multipart parsing on the server.
            request.AddHeader("content-type", "multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW");
            // Replace is case-sensitive, so only the uppercase placeholder value is swapped for
            // nit while the lowercase field name documento_obligado stays intact; nit "900123" is
            // sent as that field's value.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\nOBLIGADO\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("OBLIGADO", nit), ParameterType.RequestBody);
            IRestResponse response = client.Execute(request);
            // Deserializing without a target type gives a JSON token tree read through dynamic, so
            // keys are resolved at run time and a misspelled key yields null instead of a compile
            // error.
            dynamic data = JsonConvert.DeserializeObject(response.Content.ToString());
            // An empty body from a failed request, or an error reply, has no resultado: "".
            if (data?.resultado == null) return datos;
            var resultado = data.resultado;
            var respuesta = data.resultado.RUT;
            var actividad_economica = data.resultado.rango_facturacion;
            var informacion_basica = data.resultado.informacion_basica;
            var Token = data.resultado.token;

            // Count is read directly on token, so the reply is expected to carry it as an array;
            // each element adds its token field, e.g. two entries a and b give "token=a|token=b|".
            if (Token.Count > 0)
            {
                #region recorrido
                

                foreach (var op in Token)
                {
                    datos = datos + "token=" + op.token + "|";

                }
                #endregion

            }

            // rango_facturacion is treated as an array; an empty one adds nothing to the result.
            if (actividad_economica.Count > 0)
            {
                #region recorrido
                // Declared outside the loop so the values picked inside survive to the
                // concatenation after it.
                string fecha_resolucion = "";
                string numero_resolucion = "";
                string rango_inicial = "";
                string rango_final = "";
                string prefijo = "";
                string fecha_vigencia_desde = "";
                string fecha_vigencia_hasta = "";
                string clave_tecnica = "";

                foreach (var op in actividad_economica)
                {
                    // A missing field becomes an empty string, so the key still appears with an
                    // empty value and the set of keys stays fixed.
                    if (op.fecha_resolucion != null)
                    {
                        fecha_resolucion = op.fecha_resolucion;

                    }
                    else
                    {
                        fecha_resolucion = "";
                    }
                    if (op.numero_resolucion != null)
                    {
                        numero_resolucion = op.numero_resolucion;
                    }
                    else
                    {
                        numero_resolucion = "";
                    }
                    if (op.rango_inicial != null)
                    {
                        rango_inicial = op.rango_inicial;
                    }
                    else { rango_inicial = ""; }
                    if (op.rango_final != null)
                    {
                        rango_final = op.rango_final;
                    }
                    else { rango_final = ""; }
                    if (op.prefijo != null)
                    {
                        prefijo = op.prefijo;
                    }
                    else { prefijo = ""; }
                    if (op.fecha_vigencia_desde != null)
                    {
                        fecha_vigencia_desde = op.fecha_vigencia_desde;

                    }
                    else { fecha_vigencia_desde = ""; }
                    if (op.fecha_vigencia_hasta != null)
                    {
                        fecha_vigencia_hasta = op.fecha_vigencia_hasta;
                    }
                    else { fecha_vigencia_hasta = ""; }
                    if (op.clave_tecnica != null)
                    {
                        clave_tecnica = op.clave_tecnica;
                    }
                    else { clave_tecnica = ""; }
                    // Leaving after the first element means only the first billing range is
                    // reported; any later entries are ignored.
                    break;
                }

                // Every pair ends with "|", so the next section can be appended directly without
                // adding a separator.
                datos = datos + "fecha_resolucion=" + fecha_resolucion + "|" + "numero_resolucion=" + numero_resolucion + "|" + "rango_inicial=" + rango_inicial +
                 "|" + "rango_final=" + rango_final + "|" + "prefijo=" + prefijo + "|" + "fecha_vigencia_desde=" + fecha_vigencia_desde + "|" + "fecha_vigencia_hasta=" + fecha_vigencia_hasta + "|" + "clave_tecnica=" + clave_tecnica + "|";
                #endregion
            }
            // Unlike the other two sections this one is a single object, so it is checked for null
            // rather than for a Count.
            if (informacion_basica != null)
            {
                #region recorrido
                string tipo_contribuyente = "";
                string tipo_regimen = "";
                string tipo_documento = "";
                string numero_documento = "";
                string razon_social = "";
                string primer_nombre = "";
                string segundo_nombre = "";
                string apellidos = "";
                string cod_pais = "";
                string pais = "";
                string departamento = "";
                string ciudad = "";
                string zona = "";
                string direccion = "";

                #region datos_persona



                // Same rule as the billing fields: each absent value is written as an empty string
                // so all fourteen keys are always emitted.
                if (informacion_basica.tipo_contribuyente != null)
                {
                    tipo_contribuyente = informacion_basica.tipo_contribuyente;
                }
                else
                {
                    tipo_contribuyente = "";
                }
                if (informacion_basica.tipo_regimen != null)
                {
                    tipo_regimen = informacion_basica.tipo_regimen;
                }
                else
                {
                    tipo_regimen = "";
                }
                if (informacion_basica.tipo_documento != null)
                {
                    tipo_documento = informacion_basica.tipo_documento;
                }
                else
                {
                    tipo_documento = "";
                }
                if (informacion_basica.numero_documento != null)
                {
                    numero_documento = informacion_basica.numero_documento;
                }
                else
                {
                    numero_documento = "";
                }
                if (informacion_basica.razon_social != null)
                {
                    razon_social = informacion_basica.razon_social;
                }
                else
                {
                    razon_social = "";
                }
                if (informacion_basica.primer_nombre != null)
                {
                    primer_nombre = informacion_basica.primer_nombre;
                }
                else
                {
                    primer_nombre = "";
                }
                if (informacion_basica.segundo_nombre != null)
                {
                    segundo_nombre = informacion_basica.segundo_nombre;
                }
                else
                {
                    segundo_nombre = "";
                }
                if (informacion_basica.apellidos != null)
                {
                    apellidos = informacion_basica.apellidos;
                }
                else
                {
                    apellidos = "";
                }
                if (informacion_basica.cod_pais != null)
                {
                    cod_pais = informacion_basica.cod_pais;
                }
                else
                {
                    cod_pais = "";
                }
                if (informacion_basica.pais != null)
                {
                    pais = informacion_basica.pais;
                }
                else
                {
                    pais = "";
                }
                if (informacion_basica.departamento != null)
                {
                    departamento = informacion_basica.departamento;
                }
                else
                {
                    departamento = "";
                }
                if (informacion_basica.ciudad != null)
                {
                    ciudad = informacion_basica.ciudad;
                }
                else
                {
                    ciudad = "";
                }
                if (informacion_basica.zona != null)
                {
                    zona = informacion_basica.zona;
                }
                else
                {
                    zona = "";
                }
                if (informacion_basica.direccion != null)
                {
                    direccion = informacion_basica.direccion;
                }
                else
                {
                    direccion = "";
                }



                #endregion
                // The final pair direccion has no trailing "|", so when this section is present
                // the string ends with a value; without it the string ends with "|".
                datos = datos + "tipo_contribuyente=" + tipo_contribuyente + "|" + "tipo_regimen=" + tipo_regimen + "|" + "tipo_documento=" + tipo_documento + "|" +
                    "numero_documento=" + numero_documento + "|" + "razon_social=" + razon_social + "|" + "primer_nombre=" + primer_nombre + "|" + "segundo_nombre=" + segundo_nombre + "|" +
                    "apellidos=" + apellidos + "|" + "cod_pais=" + cod_pais + "|" + "pais=" + pais + "|" + "departamento=" + departamento + "|" + "ciudad=" + ciudad + "|" + "zona=" + zona + "|" +
                    "direccion=" + direccion;

                #endregion


            }
            #endregion
            // Either an empty string when resultado was absent, or the concatenation of whichever
            // sections were present, each contributing its keys in the order built above.
            return datos;
        }
    }
}
