/*
 * Turns a JSON reply into one pipe-delimited status line by reading its codigo_error field and
 * mapping known codes to a fixed short message and Spanish description. The mapping is a plain
 * chain of comparisons inside one method, so adding a code means adding one more branch before the
 * final else.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Gma.QrCodeNet.Encoding;
using Spire.Pdf;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Data.SqlTypes;
using System.Data.SqlClient;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Returns text shaped as "codigo=N|mensaje=...|descripcion=...", so callers can split on
        /// "|" and then on "=" to get three key/value pairs.
        /// </summary>
        public string MsgError(string res)
        {
            string x = "";
            // Parsing to dynamic lets the field be read by name without a typed class; text that
            // is not valid JSON makes Json.NET throw here, before any branch runs.
            dynamic data = JsonConvert.DeserializeObject<dynamic>(res);
            // Each branch compares codigo_error with a code written as text, so a reply whose code
            // matches none of these strings goes to the final else.
            if (data.codigo_error == "0")
            {
                x = "codigo=0" + "|mensaje=OK" + "|descripcion=La operación ha finalizado correctamente SOFE.";
            }
            else if (data.codigo_error == "11")
            {
                x = "codigo=11" + "|mensaje=Token" + "|descripcion=Token no esta asociado al documento del obligado SOFE.";
            }
            else if (data.codigo_error == "200")
            {
                // Codes 0 and 200 both report success with message OK, and 0 and 11 carry the SOFE
                // suffix in their descriptions, which sets them apart from the HTTP-style codes
                // listed after them.
                x = "codigo=200" + "|mensaje=OK" + "|descripcion=La operación ha finalizado correctamente.";
            }
            else if (data.codigo_error == "201")
            {
                x = "codigo=201" + "|mensaje=Created" + "|descripcion=El recurso se ha creado correctamente.";
            }
            else if (data.codigo_error == "301")
            {
                x = "codigo=301" + "|mensaje=Moved Permanently" + "|descripcion=Se conoce el recurso al que se hace referencia pero ha cambiado su URI.";
            }
            else if (data.codigo_error == "400")
            {
                x = "codigo=400" + "|mensaje=Bad Request" + "|descripcion=Error por parte del cliente genérico. Los datos de solicitud no son válidos.";
            }
            else if (data.codigo_error == "401")
            {
                x = "codigo=401" + "|mensaje=Unautorized" + "|descripcion=Token no autorizado.";
            }
            else if (data.codigo_error == "403")
            {
                x = "codigo=403" + "|mensaje=Forbidden" + "|descripcion=La solicitud se ha formado correctamente, pero el servidor no puede llevar a cabo la operación.";
            }
            else if (data.codigo_error == "404")
            {
                x = "codigo=404" + "|mensaje=Not found" + "|descripcion=La URI especificada es desconocida para el servicio REST.";
            }
            else if (data.codigo_error == "405")
            {
                x = "codigo=405" + "|mensaje=Method Not Allowed" + "|descripcion=El recurso al que se hace referencia no soporta el método HTTP utilizado.";
            }
            else if (data.codigo_error == "406")
            {
                x = "codigo=406" + "|mensaje=Not Acceptable" + "|descripcion=El cliente ha especificado un tipo aceptado no soportado.";
            }
            else if (data.codigo_error == "409")
            {
                x = "codigo=409" + "|mensaje=Conflict" + "|descripcion=La solicitud ha intentado establecer el recurso en un estado incoherente o imposible.";
            }
            else if (data.codigo_error == "415")
            {
                x = "codigo=415" + "|mensaje=Unsupported Media Type" + "|descripcion=El servidor no reconoce el tipo de soporte especificado.";
            }
            else if (data.codigo_error == "423")
            {
                x = "codigo=423" + "|mensaje=Locked" + "|descripcion=No se ha podido llevar a cabo la operación solicitada puesto que el recurso está bloqueado.";
            }
            else if (data.codigo_error == "500")
            {
                x = "codigo=500" + "|mensaje=Internal Server Error" + "|descripcion=Se ha producido un error interno.";
            }
            else
            {
                // Any code not listed above, for example "502", is reported as codigo=999, so
                // callers see a single catch-all code instead of the value the reply carried.
                x = "codigo=999" + "|mensaje=Error no configurado" + "|descripcion=Error no establecido en el Api Rest.";
            }
            return x;
        }
    }
}
