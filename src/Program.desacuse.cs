/*
 * Turns a JSON response string into one pipe-delimited line of key=value pairs, taking top-level
 * error fields and the nested resultado object's fields.
 */
using Spire.Pdf;
using RestSharp;
using Newtonsoft.Json;
using System.Security.Cryptography.X509Certificates;
using System;
using System.Security.Cryptography;
using System.Xml.XPath;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Windows.Forms;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace belritro
{
    public partial class Program
    {
        public string desacuse(string resultado)
        {
            string mensaje = "";
            // Dynamic parsing reads fields by name without a response class; leaf values come out
            // through .Value.
            dynamic final = JsonConvert.DeserializeObject(resultado);
            if (!(final == null))
            {
                mensaje = "codigo_error=" + Convert.ToString(final.codigo_error.Value) + "|descripcion_error=" + (string)final.descripcion_error.Value + "|tiempo_ejecucion=" + final.tiempo_ejecucion.Value;
                // This part starts with "|" to join the first part, and ends with a trailing "|".
                mensaje = mensaje + "|cude=" + final.resultado.cude.Value + "|numero_evento=" + final.resultado.numero_evento.Value + "|url_representacion_xml=" + final.resultado.url_representacion_xml.Value + "|entorno=" + final.entorno + "|ErrorMessgae_DIAN=" + final.ErrorMessage_DIAN.Value + "|";
            }
            // Stays empty when parsing yields null.
            return mensaje;
        }
    }
}
