/*
 * Flattens a JSON event-query response into one delimited string: top-level status fields become
 * name=value pairs split by "|", and each resultado entry becomes colon-paired fields split by "!"
 * and ended by ";".
 */
using System.IO.Compression;
using System.Net.Sockets;
using Newtonsoft.Json;
using RestSharp;

using System.Drawing.Imaging;
using System.Drawing.Printing;
using Spire.Pdf;
using Spire.Pdf.Texts;
using Spire.Pdf.Exporting.XPS.Schema;
using Spire.Pdf.Graphics;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;


namespace belritro
{
    public partial class Program
    {
        //descomponer el json y convertirlo en string

        public string deseventos(string descomponer)
        {
            // Parsing has no schema, so each field below is looked up by name at run time through
            // the dynamic object.
            dynamic descomp = JsonConvert.DeserializeObject(descomponer);
            string final = "";
            // A null parse, such as from the literal text null, skips all formatting and returns
            // the empty string.
            if (descomp != null)
            {
                final = final + "codigo_error" + "=" + descomp.codigo_error.Value + "|" + "descripcion_error" + "=" + (string)descomp.descripcion_error.Value + "|" + "tiempo_ejecucion" + "=" + descomp.tiempo_ejecucion.Value + "|" + "transaccion" + "=" + descomp.transaccion.Value + "|";

                string resultado = "";
                for (int i = 0; i < descomp.resultado.Count; i++)
                {
                    // Each entry keeps a fixed field order, and its last field ends with ";"
                    // instead of "!".
                    resultado = resultado + "numero" + ":" + descomp.resultado[i].numero.Value + "!" + "codigo" + ":" + descomp.resultado[i].codigo.Value + "!" + "descripcion" + ":" + descomp.resultado[i].descripcion.Value + "!" + "fecha" + ":" + descomp.resultado[i].fecha.Value + "!" + "cude" + ":" + descomp.resultado[i].cude.Value + "!" + "emisor_nombre" + ":" + descomp.resultado[i].emisor_nombre.Value + "!" + "emisor_identificacion" + ":" + descomp.resultado[i].emisor_identificacion.Value + "!" + "receptor_nombre" + ":" + descomp.resultado[i].receptor_nombre.Value + "!" + "receptor_identificacion" + ":" + descomp.resultado[i].receptor_identificacion.Value + ";";

                }
                // With two entries this gives resultado=A;B;| where A and B are the entry strings,
                // so the whole result ends with "|".
                final = final + "resultado=" + resultado + "|";
            }

            return final;
        }



    }
}
