/*
 * Turns a set of delimited text blocks that describe one credit note into a JSON payload, posts it
 * to a web service as a multipart form, and returns either the service reply or a locally built
 * error record as JSON text. Control runs in a fixed order: check ruta, stamp the library file
 * version into generalidades, consult the per-note marker files under ruta\webhook, and only when
 * no marker answers, parse every block into a DataNCds object, serialize it, send it and classify
 * the reply. The marker files are the only state kept between calls: a hold marker, a processed
 * marker, a failure counter and a retries-exceeded marker, all named after the trimmed
 * id_nota_credito. Diagnostic output goes to log.txt, json.json and ErrorDll.json in the process
 * working directory, not under ruta.
 */
using System;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using Gma.QrCodeNet.Encoding.Windows.Render;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.codec;
using RestSharp;
using RestSharp.Serializers;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.Dynamic;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using System.Windows.Forms;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Every block argument is a "key=value|key=value|" string, or "N/A" to skip that block.
        /// Repeating blocks (discounts, surcharges, withholdings, taxes, line items) separate their
        /// records with ";". Line-item withholdings additionally separate each withholding with
        /// "!". The return value is always a JSON string: either the service reply or a local
        /// Registro_Error record.
        /// </summary>
        public string nota_creditods(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string impuestos_detalle, string impuestos, string valnc, string generalidades, string informacion_factura, string resp_calidades_atributos, string usuario_aduanero, string recargos, string descuentos, string testid , string cambio_de_moneda, string retenciones,string retenciones_detalle, string ruta)
        {
            // respuestaJSON is the only value returned. Each early answer assigns a serialized
            // Registro_Error to it. On the send path it is cleared and then filled from the reply,
            // so a send that yields no content ends with an empty string being returned.
            string respuestaJSON = "";
            // An empty ruta is rejected before anything else with local code 5. Every marker path
            // and the version lookup depend on this folder. A null ruta would throw here instead.
            if (ruta.Length == 0)
            {
                // Every local answer is built the same way: a code, a description, and a resultado
                // array holding one Resultado whose propiedad and descripcion are empty strings.
                // Because the shape is the same in every branch, the caller can read codigo_error
                // the same way whichever branch produced the answer.
                Registro_Error registro_error = new Registro_Error();
                registro_error.codigo_error = "5";
                registro_error.descripcion_error = "ruta invalida - Control belritro.dll";
                // resultado is given exactly one element rather than being left null, so the
                // serialized record always carries a one-entry list.
                registro_error.resultado = new Resultado[1];
                registro_error.resultado[0] = new Resultado();
                registro_error.resultado[0].propiedad = "";
                registro_error.resultado[0].descripcion = "";
                // Formatting.None writes the record on a single line. This branch reads nothing
                // from disk and creates no folder, so a call with an empty ruta has no side
                // effects at all.
                respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();

            }
            else
            {
                // The version is read from the library file in the given folder. If that file does
                // not exist, generalidades is left untouched and no version is added.
                string path_ = ruta + "\\" + "belritro.dll";
                // The file name is joined to ruta with a single backslash, so ruta is expected
                // without a trailing separator. For example, "C:\app" gives "C:\app\belritro.dll".
                if (System.IO.File.Exists(path_))
                {
                    // The version comes from the version resource of the file found in ruta, not
                    // from the running code. Whatever copy of the file sits in that folder decides
                    // the version number that is sent.
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(path_);
                    string versionn = myFileVersionInfo.FileVersion;
                    versionn = versionn.Replace(".", "").Trim();
                    // An empty generalidades string is left empty. The later parse loop then runs
                    // zero times, and the version in the payload stays at its default value.
                    if (generalidades != "")
                    {
                        // Without a version entry, one is appended. An existing version entry is
                        // overwritten with the file version, and every other entry is kept in its
                        // original order.
                        if (("|" + generalidades).IndexOf("|version=") == -1)
                        {
                            // Appending "|version=...|" after text that already ends in "|"
                            // produces "||". The Replace call below collapses that into a single
                            // "|".
                            generalidades = generalidades + "|version=" + versionn + "|";
                        }
                        else
                        {
                            // generalidades__ keeps the caller's text while generalidades is
                            // emptied and rebuilt entry by entry. Each entry is written back as
                            // key=value followed by "|".
                            string generalidades__ = generalidades; generalidades = "";
                            // For "tipo_ambiente_dian=2|version=7|" the split gives
                            // "tipo_ambiente_dian=2", "version=7" and a final empty piece, which
                            // the check below skips. With file version 2015 the rebuilt text is
                            // "tipo_ambiente_dian=2|version=2015|".
                            string[] generalidades_ = generalidades__.Split('|');
                            for (int p = 0; p < generalidades_.Length; p++)
                            {
                                // Empty pieces come from the trailing "|" or from doubled
                                // separators. Skipping them means this rebuild never writes an
                                // empty entry back.
                                if (generalidades_[p] != "")
                                {
                                    // Only elements 0 and 1 of this split are written back. A
                                    // value that contains "=" is cut at that character, so "a=b=c"
                                    // is rebuilt as "a=b".
                                    string[] propiedadGeneradilades = generalidades_[p].Split('=');
                                    // Both this comparison and the IndexOf test above are
                                    // case-sensitive, so only the exact key "version" is replaced.
                                    // Every matching entry is rewritten, so repeated version
                                    // entries all receive the same file version.
                                    if (propiedadGeneradilades[0] == "version")
                                    {
                                        // Only the key and the file version are written. The
                                        // caller's value for this entry is discarded, so
                                        // "version=7" becomes "version=2015".
                                        generalidades = generalidades + propiedadGeneradilades[0] + "=" + versionn + "|";
                                    }
                                    else
                                    {
                                        // This rebuild expects every non-empty entry to contain
                                        // "=". An entry without one would raise
                                        // IndexOutOfRangeException here, because this part of the
                                        // code has no try/catch around it.
                                        generalidades = generalidades + propiedadGeneradilades[0] + "=" + propiedadGeneradilades[1] + "|";
                                    }
                                }
                            }
                        }

                    }
                    // This Replace runs only when the library file exists. It makes sure the
                    // string keeps a single trailing "|", which the parse loop further down relies
                    // on.
                    generalidades = generalidades.Replace("||", "|");
                }

                // The leading backslash makes the concatenation below produce ruta\webhook. Every
                // marker name is then joined to this folder with another backslash.
                string pathE = "\\webhook"; // PATH DONDE SE LEE EL EVENTO
                string path = ruta + pathE;
                // The webhook folder under ruta holds all the marker files. It is created on
                // demand so that the File.Exists checks and the later CreateText calls have a
                // folder to work in.
                if (!System.IO.Directory.Exists(path))
                {
                    // Directory.CreateDirectory also creates any missing parent folders, so a ruta
                    // that does not exist yet is created along with webhook.
                    Directory.CreateDirectory(path);
                }
                // ncid links the early marker checks to the marker writes after the reply. It must
                // hold the same value in both places, or a later call will not find the markers
                // this call writes.
                string ncid = ""; string orden_compra = "";
                // This pass reads only the id so that the markers can be checked before any other
                // field is parsed. The header is parsed again in full further down.
                string[] encabezado_ = encabezado.Split('|');
                // Unlike the later header pass, this loop reads every piece including the last, so
                // an id given without a trailing "|" is still found here. If the header repeats
                // id_nota_credito, the last occurrence wins.
                for (int r = 0; r < encabezado_.Length; r++)
                {
                    // Empty pieces are skipped before splitting, so the trailing "|" and doubled
                    // separators never reach the key comparison.
                    if (encabezado_[r] != "")
                    {
                        string[] prop = encabezado_[r].Split('=');
                        // The match is exact and case-sensitive. A key spelled "ID_nota_credito"
                        // would leave ncid empty and put the note under the shared marker names.
                        if (prop[0] == "id_nota_credito")
                        {
                            // Each entry is split on "=" and the value is taken as index 1. A
                            // value that itself contains "=" would be cut at that character.
                            ncid = prop[1];
                        }
                    }
                }
                // All marker names are keyed by the trimmed credit-note id taken from the header.
                // If the header has no id_nota_credito entry, ncid stays empty and every such note
                // shares one set of marker files.
                string fileName_ = "Error_99_Nota_Credito_" + ncid.Trim() + ".txt";
                // With ncid " 77 " the trim gives "77", so this path is
                // ruta\webhook\Error_99_Nota_Credito_77.txt. The same trimmed id goes into every
                // marker name and every error description.
                string sourcePath_ = path + "\\" + fileName_;
                string pathProceso = "Error_8_Nota_Credito_" + ncid.Trim() + ".txt";
                // Hold marker path. The same name is rebuilt from ncid when a hold reply is
                // recorded, so the check here and the write after the send always refer to one
                // file.
                string sourcePath_Proceso = path + "\\" + pathProceso;
                string fileStringProcesado = "Error_01_Nota_Credito_" + ncid.Trim() + ".txt";
                // Processed marker path. It matches the name written after a reply that is
                // recognised as already processed, so that reply stops every later send of the
                // same id.
                string sourcePath_Procesado = path + "\\" + fileStringProcesado;
                // existelog gates the whole send path. 0 lets the request be built and posted, and
                // 1 means a marker has already put the answer into respuestaJSON.
                int existelog = 0;
                // The three markers are checked in a fixed order of precedence: retries exceeded
                // (99), then on hold (8), then already processed (1). Only the first marker found
                // decides the answer, and any of them stops the request from being sent.
                if (System.IO.File.Exists(sourcePath_))
                {
                    // With the gate set, no request is built, nothing is written to json.json and
                    // the service is not contacted while this marker exists. This method never
                    // deletes the code 99 marker, so the refusal lasts until the file is removed
                    // by other means.
                    existelog = 1;
                    //MENSAJE INICIAL (Excedio intentos())
                    Registro_Error registro_error = new Registro_Error();
                    registro_error.codigo_error = "99";
                    // The description carries the trimmed note id, so a caller handling several
                    // notes can tell which one was refused.
                    registro_error.descripcion_error = "Excedio Intentos - Nota_Credito_" + ncid.Trim() + " Control belritro.dll";
                    registro_error.resultado = new Resultado[1];
                    registro_error.resultado[0] = new Resultado();
                    registro_error.resultado[0].propiedad = "";
                    registro_error.resultado[0].descripcion = "";
                    respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                }
                else if (System.IO.File.Exists(sourcePath_Proceso))
                {
                    // GetLastWriteTime reports local time, the same clock that DateTime.Today
                    // uses. The comparison below is therefore between two local calendar days.
                    DateTime lastModified = System.IO.File.GetLastWriteTime(sourcePath_Proceso);
                    DateTime today = DateTime.Today;
                    // The date strings pad month and day to two digits. The check only asks whether
                    // the marker was last written on the same calendar day as today, going by
                    // local time.
                    string fecha_archivo = lastModified.Year + "" + lastModified.Month.ToString("00") + "" + lastModified.Day.ToString("00");
                    // Both strings are the year, the two-digit month and the two-digit day joined
                    // without separators. Equal strings mean the same calendar day, and the time
                    // of day plays no part.
                    string fecha_hoy = today.Year + "" + today.Month.ToString("00") + "" + today.Day.ToString("00");
                    // A hold marker from today blocks the send. A hold marker from an earlier day
                    // is deleted and the note is sent again, so a code 28 or 98 is retried at most
                    // once per day.
                    if (fecha_archivo == fecha_hoy)
                    {
                        // The hold marker is left in place. Every further call on the same day
                        // takes this branch again, and the first call on a later day deletes it.
                        existelog = 1;
                        Registro_Error registro_error = new Registro_Error();
                        // Code 8 is returned as a string, as every local code in this method is.
                        registro_error.codigo_error = "8";
                        registro_error.descripcion_error = "En Espera - Nota_Credito_" + ncid.Trim() + " Control belritro.dll";
                        registro_error.resultado = new Resultado[1];
                        registro_error.resultado[0] = new Resultado();
                        registro_error.resultado[0].propiedad = "";
                        registro_error.resultado[0].descripcion = "";
                        respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                    }
                    else
                    {
                        // Deleting the stale hold marker and leaving existelog at 0 is what lets
                        // the send go ahead further down.
                        System.IO.File.Delete(sourcePath_Proceso);
                        // existelog is already 0 when this branch runs. The assignment only
                        // restates that the send goes ahead once the stale hold marker is gone.
                        existelog = 0;
                    }


                }
                else if (System.IO.File.Exists(sourcePath_Procesado))
                {
                    // The processed marker is checked last. A note with both a hold marker from
                    // today and a processed marker therefore answers with code 8, not code 1.
                    existelog = 1;
                    Registro_Error registro_error = new Registro_Error();
                    // Same code and shape as the record built after a processed reply further
                    // down. Only the description text differs between the two.
                    registro_error.codigo_error = "1";
                    registro_error.descripcion_error = "Registro Procesado - Nota_Credito_" + ncid.Trim() + " Control belritro.dll";
                    registro_error.resultado = new Resultado[1];
                    registro_error.resultado[0] = new Resultado();
                    registro_error.resultado[0].propiedad = "";
                    registro_error.resultado[0].descripcion = "";
                    respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                }




                // This block is reached with existelog 0, either because no marker exists or
                // because a stale hold marker was just deleted. Everything inside it builds, sends
                // and classifies exactly one request.
                if (existelog == 0)
                {
                    // Any non-empty testid replaces the given URL with the fixed test endpoint.
                    // The same testid is also sent as the testSetId form field below.
                    if (testid != "")
                    {
                        // The caller's urlp is replaced by the result of urlServicio, so in test
                        // mode the URL argument has no effect on where the request goes.
                        urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/nota_credito");
                    }
                    // Every nested object is created up front, so the field assignments below
                    // never run into a null parent, even when a block is "N/A".
                    DataNCds datitos = new DataNCds();
                    // datitos is the root of the serialized payload. It holds generalidades at the
                    // top level and a nota_credito array with exactly one element, index 0, which
                    // every block below fills.
                    datitos.generalidades = new Generalidadesvp();
                    datitos.nota_credito = new Nota_Creditods[1];
                    datitos.nota_credito[0] = new Nota_Creditods();
                    datitos.nota_credito[0].valor_nota_credito = new Valor_Nota_Creditods();
                    datitos.nota_credito[0].encabezado = new EncabezadoNCds(); //Encabezado
                    datitos.nota_credito[0].informacion_adquiriente = new Informacion_Adquirienteds(); //informacion adquiriente
                    // RUT is created even when no RUT data is given. It is then serialized as an
                    // object whose lists keep their default values.
                    datitos.nota_credito[0].informacion_adquiriente.RUT = new rut(); //informacion adquiriente
                    datitos.nota_credito[0].informacion_factura = new Informacion_Factura();
                    datitos.generalidades.notificacion = new Notificacion();
                    datitos.generalidades.rg_px_cufe = new Rg_coordenadas();
                    datitos.generalidades.rg_px_qr = new Rg_coordenadas();
                    datitos.generalidades.integrador = new Integrador();
                    // Created before the check below, so the currency part is always filled,
                    // either from the block or from fixed defaults when the block is "N/A".
                    datitos.nota_credito[0].cambio_de_moneda = new Cambio_De_Monedavp();
                    //CAMBIO DE MONEDA
                    if (cambio_de_moneda != "N/A")
                    {
                        string[] data_cambio_de_moneda = cambio_de_moneda.Split('|');
                        // The loop stops at Length - 1, which assumes the string ends with "|".
                        // For "codigo=USD|fecha_cambio=x|" the split gives 3 pieces and only the
                        // first 2 are read. Without the trailing "|", the last field would be
                        // skipped.
                        for (int i = 0; i < data_cambio_de_moneda.Length - 1; i++)
                        {
                            // Each field is split on "=" and matched by exact key. Unknown keys
                            // are ignored, and a key given twice keeps its last value.
                            string[] propCM = data_cambio_de_moneda[i].Split('=');
                            if (propCM[0] == "codigo")
                            {
                                // The currency values are copied as text with no format check, so
                                // the date and the base rate reach the payload exactly as written.
                                datitos.nota_credito[0].cambio_de_moneda.codigo = propCM[1];
                            }
                            else if (propCM[0] == "fecha_cambio")
                            {
                                datitos.nota_credito[0].cambio_de_moneda.fecha_cambio = propCM[1];
                            }
                            else if (propCM[0] == "valor_base_trm")
                            {
                                datitos.nota_credito[0].cambio_de_moneda.valor_base_trm = propCM[1];
                            }
                        }
                    }
                    else
                    {
                        // With "N/A" the note is sent in COP with a base rate of "0.00", whatever
                        // currency the header's moneda field names.
                        datitos.nota_credito[0].cambio_de_moneda.codigo = "COP";
                        datitos.nota_credito[0].cambio_de_moneda.valor_base_trm = "0.00";
                        DateTime dt = DateTime.Now;
                        // The date comes from the local clock at the moment of the call, written
                        // with the custom pattern yyyy-MM-dd: a four-digit year, then the month
                        // and the day as two digits each, joined by hyphens.
                        datitos.nota_credito[0].cambio_de_moneda.fecha_cambio = dt.ToString("yyyy-MM-dd");

                    }
                    //termino cabmio de moneda


                    //DESCUENTOS
                    if (descuentos != "N/A")
                    {
                        // Records are separated by ";" and each record must be terminated by one,
                        // so "a;b;" gives 3 pieces and 2 discounts. The array size and the loop
                        // bound both rely on that trailing ";".
                        string[] data_descuentos = descuentos.Split(';');
                        // An empty descuentos string splits into one piece, so the array has
                        // length 0 and the payload carries an empty discount list rather than
                        // null.
                        datitos.nota_credito[0].descuentos = new Descuentos[data_descuentos.Length - 1]; 
                        for (int i = 0; i < data_descuentos.Length-1; i++)
                        {
                            // Each record object is created before its fields are read. A record
                            // with none of the known keys still appears in the list, with default
                            // values.
                            datitos.nota_credito[0].descuentos[i] = new Descuentos();
                            string[] prop_descuentosBig = data_descuentos[i].Split('|');
                            // Inside a record every "|" piece is read, including the trailing one.
                            // An empty piece splits into one element, which matches no key and is
                            // skipped.
                            for (int h = 0; h < prop_descuentosBig.Length; h++)
                            {
                                // The value is element 1 of the split, so
                                // "valor_total_descuento=100" stores "100". Keys are matched
                                // exactly and case-sensitively.
                                string[] prop_descuentos = prop_descuentosBig[h].Split('=');
                                if (prop_descuentos[0] == "codigo_descuento")
                                {
                                    // This Convert.ToInt32 call has no try/catch around it, so a
                                    // non-numeric discount code aborts the whole method with an
                                    // exception.
                                    datitos.nota_credito[0].descuentos[i].codigo_descuento = Convert.ToInt32(prop_descuentos[1]);
                                }
                                else if (prop_descuentos[0] == "porcentaje_descuento")
                                {
                                    // Percentages and amounts are stored as text exactly as given.
                                    // No rounding or numeric validation happens here, so the
                                    // caller controls the decimal separator.
                                    datitos.nota_credito[0].descuentos[i].porcentaje_descuento = prop_descuentos[1];
                                }
                                else if (prop_descuentos[0] == "valor_base_calculo_descuento")
                                {
                                    datitos.nota_credito[0].descuentos[i].valor_base_calculo_descuento = prop_descuentos[1];
                                }
                                else if (prop_descuentos[0] == "valor_total_descuento")
                                {
                                    datitos.nota_credito[0].descuentos[i].valor_total_descuento = prop_descuentos[1];
                                }
                            }
                        }
                    }
                    //termino descuentos

                    //RECARGOS
                    if (recargos != "N/A")
                    {
                        // Surcharges follow the same "record;record;" layout as discounts, and the
                        // last empty piece is not allocated.
                        string[] data_recargos = recargos.Split(';');
                        // As with discounts, an empty recargos string gives an empty array rather
                        // than null.
                        datitos.nota_credito[0].recargos = new Recargos[data_recargos.Length - 1];
                        for (int i = 0; i < data_recargos.Length-1; i++)
                        {
                            // Every surcharge object is created before its fields are read, so its
                            // position in the array always matches its position in the input.
                            datitos.nota_credito[0].recargos[i] = new Recargos();
                            string[] prop_recargosBig = data_recargos[i].Split('|');
                            for (int h = 0; h < prop_recargosBig.Length; h++)
                            {
                                // A field name not listed below is ignored without any log entry.
                                string[] prop_recargos = prop_recargosBig[h].Split('=');
                                if (prop_recargos[0] == "nombre_recargo")
                                {
                                    // All four surcharge fields are strings, so nothing in this
                                    // block is converted and no entry is written to log.txt.
                                    datitos.nota_credito[0].recargos[i].nombre_recargo = prop_recargos[1];
                                }
                                else if (prop_recargos[0] == "porcentaje_recargo")
                                {
                                    datitos.nota_credito[0].recargos[i].porcentaje_recargo = prop_recargos[1];
                                }
                                else if (prop_recargos[0] == "valor_base_calculo_recargo")
                                {
                                    datitos.nota_credito[0].recargos[i].valor_base_calculo_recargo = prop_recargos[1];
                                }
                                else if (prop_recargos[0] == "valor_total_recargo")
                                {
                                    datitos.nota_credito[0].recargos[i].valor_total_recargo = prop_recargos[1];
                                }
                            }
                        }
                    }
                    //termino recargos

                    if (generalidades != "N/A")
                    {
                        // Entries come from the string normalised above and must end with "|".
                        // Every value in this block is compared with "N/A" before it is assigned.
                        string[] prop = generalidades.Split('|');
                        // When the library file was found, the rebuild or append above guarantees
                        // the trailing "|". When it was not found and the caller's text lacks the
                        // trailing "|", the last entry is never read.
                        for (int i = 0; i < prop.Length - 1; i++)
                        {
                           
                            // Keys are matched exactly. Unknown keys, including keys that belong
                            // to other blocks, are ignored.
                            string[] prop_f = prop[i].Split('=');
                            if (prop_f[0] == "integrador_nombre")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    // integrador was created up front, so this assignment always
                                    // has a parent object.
                                    datitos.generalidades.integrador.nombre = prop_f[1];
                                }
                            }
                            else if (prop_f[0] == "integrador_tipo")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    // The integrator type is copied as text. "N/A" leaves it at
                                    // its default instead of writing an empty string.
                                    datitos.generalidades.integrador.tipo = prop_f[1];
                                }
                            }
                            else if (prop_f[0] == "tipo_ambiente_dian")
                            {
                                // There is no else branch, so "N/A" for tipo_ambiente_dian leaves
                                // the Int32 at its default value in the payload.
                                if (prop_f[1] != "N/A")
                                {
                                    // The environment number and the version are parsed as int
                                    // without a try/catch. A non-numeric value throws out of the
                                    // method.
                                    datitos.generalidades.tipo_ambiente_dian = Convert.ToInt32(prop_f[1]);
                                }
                            }
                            else if (prop_f[0] == "version")
                            {
                                // The value reaches "N/A" only when the library file was missing.
                                // Otherwise the code above has already put the file version here
                                // in place of whatever the caller gave.
                                if (prop_f[1] != "N/A")
                                {
                                    // This receives the dot-free file version written into
                                    // generalidades above. A version string that is too long for
                                    // Int32 would overflow here.
                                    datitos.generalidades.version = Convert.ToInt32(prop_f[1]);
                                }
                            }
                            
                            else if (prop_f[0] == "identificador_transmision")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The identifier is copied as text. Nothing here checks
                                        // that it is unique or non-empty.
                                        datitos.generalidades.identificador_transmision = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        // Every field failure in this method is appended to
                                        // log.txt in the process working directory, and parsing
                                        // continues with the next field. The payload is sent
                                        // without the failed field.
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.identificador_transmision -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (prop_f[0] == "rg_tipo")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // rg_tipo is copied as given. The "N/A" case is handled in
                                        // the else branch below.
                                        datitos.generalidades.rg_tipo = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_tipo -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // For rg_tipo, rg_base_64, correo_obligado and con_copia,
                                    // "N/A" is sent as an empty string. Other keys in this block
                                    // given "N/A" keep the default value of their property.
                                    datitos.generalidades.rg_tipo = "";
                                }
                            }
                            else if (prop_f[0] == "rg_base_64")
                            {
                                // base64 is only called for a value other than "N/A", so "N/A"
                                // never reaches it and is replaced by an empty string instead.
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The rg_base_64 value is passed through base64() before
                                        // it is stored. Any exception from that call is only
                                        // logged to log.txt, and the field is left unset.
                                        datitos.generalidades.rg_base_64 = base64(prop_f[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_base_64 -" + ex);
                                        }
                                    }
                                }
                                else datitos.generalidades.rg_base_64 = "";
                            }

                            else if (prop_f[0] == "rg_px_qr_x")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The QR position and size are kept as text on the
                                        // rg_px_qr object created up front. For all three keys,
                                        // "N/A" leaves the value at its default.
                                        datitos.generalidades.rg_px_qr.x = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_qr -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "rg_px_qr_y")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The y coordinate is read from its own key and does not
                                        // depend on rg_px_qr_x being present.
                                        datitos.generalidades.rg_px_qr.y = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_qr.y -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "rg_px_qr_size")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The size is stored as text, not as a number, so any unit
                                        // or format the caller uses passes through unchanged.
                                        datitos.generalidades.rg_px_qr.size = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_qr.size -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "rg_px_cufe_x")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The CUFE position fields mirror the QR ones: x, y and
                                        // size are stored as text on rg_px_cufe, and "N/A" leaves
                                        // each one at its default.
                                        datitos.generalidades.rg_px_cufe.x = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_cufe.x -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "rg_px_cufe_y")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // Each coordinate has its own key, so the x, y and size
                                        // entries may appear in any order within generalidades.
                                        datitos.generalidades.rg_px_cufe.y = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_cufe.y -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "rg_px_cufe_size")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The CUFE size is stored as text, as the QR size is.
                                        datitos.generalidades.rg_px_cufe.size = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.rg_px_cufe.size -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "notificacion_es_automatico")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // es_automatico is stored as text and not converted to a
                                        // boolean, so "true", "1" or any other spelling is passed
                                        // on unchanged.
                                        datitos.generalidades.notificacion.es_automatico = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.notificacion_es_automatico -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (prop_f[0] == "notificacion_correo_obligado")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The address is stored as given. A value holding several
                                        // addresses is not split here.
                                        datitos.generalidades.notificacion.correo_obligado = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.notificacion_correo_obligado -" + ex);
                                        }
                                    }
                                }
                                else datitos.generalidades.notificacion.correo_obligado = "";
                            }

                            else if (prop_f[0] == "asunto")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // asunto has no "N/A" branch, so "N/A" leaves the subject
                                        // at its default, unlike correo_obligado and con_copia,
                                        // which become empty strings.
                                        datitos.generalidades.notificacion.asunto = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.notificacion.asunto -" + ex);
                                        }
                                    }
                                }

                            }

                            else if (prop_f[0] == "con_copia")
                            {
                                if (prop_f[1] != "N/A")
                                {
                                    try
                                    {
                                        // The copy recipients are stored as a single text value,
                                        // exactly as given.
                                        datitos.generalidades.notificacion.con_copia = prop_f[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito generalidades.notificacion.con_copia -" + ex);
                                        }
                                    }
                                }
                                else datitos.generalidades.notificacion.con_copia = "";
                            }

                        }
                    }
                    //RETENCIONES 
                    if (retenciones != "N/A")
                    {
                        // Document-level withholdings use ";" between records and "|" between
                        // fields, the same as discounts.
                        string[] data_retenciones = retenciones.Split(';');
                        // Example: "codigo=6|porcentaje=2.5|;codigo=5|porcentaje=15|;" splits into
                        // three pieces, so two withholding objects are created and the final empty
                        // piece is ignored. An empty string gives an empty array.
                        datitos.nota_credito[0].retenciones = new Retencion_Detalle[data_retenciones.Length - 1];
                        for (int i = 0; i < data_retenciones.Length-1; i++)
                        {
                            // The same Retencion_Detalle type is used here and for the line-item
                            // withholdings, so both lists serialize with the same field names.
                            datitos.nota_credito[0].retenciones[i] = new Retencion_Detalle();
                            string[] prop_rBigt = data_retenciones[i].Split('|');
                            for (int h = 0; h < prop_rBigt.Length; h++)
                            {
                                // Fields are matched exactly. A field given twice in one record
                                // keeps its last value.
                                string[] prop_ret = prop_rBigt[h].Split('=');
                                if (prop_ret[0] == "codigo")
                                {
                                    if (prop_ret[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Unlike the discount code, this conversion is inside
                                            // a try block. A non-numeric code is logged and the
                                            // record keeps its default code.
                                            datitos.nota_credito[0].retenciones[i].codigo = Convert.ToInt32(prop_ret[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito - retenciones codigo -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (prop_ret[0] == "porcentaje")
                                {
                                    if (prop_ret[1] != "N/A")
                                    {
                                        try
                                        {
                                            // porcentaje, valor_base and valor_retenido are text
                                            // fields. Here "N/A" leaves them at their defaults,
                                            // unlike the totals block, where "N/A" becomes an
                                            // empty string.
                                            datitos.nota_credito[0].retenciones[i].porcentaje = prop_ret[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito - retenciones porcentaje -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (prop_ret[0] == "valor_base")
                                {
                                    if (prop_ret[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The base value is copied as text. It is not checked
                                            // against the percentage or the withheld amount.
                                            datitos.nota_credito[0].retenciones[i].valor_base = prop_ret[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito - retenciones valor_base -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (prop_ret[0] == "valor_retenido")
                                {
                                    if (prop_ret[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The withheld amount is stored as given and is not
                                            // recomputed from valor_base and porcentaje.
                                            datitos.nota_credito[0].retenciones[i].valor_retenido = prop_ret[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                // This log text says nota_debito while the block is
                                                // parsing a credit note, so a search of log.txt for
                                                // "nota_credito" will not find these entries.
                                                writer.WriteLine("Error nota_debito - retenciones valor_retenido -" + ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //termino retenciones

                    if (valnc != "N/A")
                    {
                        // The totals are a single record of "key=value|" pairs that must end with
                        // "|". In this block "N/A" is sent as an empty string.
                        string[] valores_nota_credito = valnc.Split('|');
                        // Example: "valor_base=100|total_nota_credito=119|" splits into three
                        // pieces and the loop reads the first two. A key not listed below is
                        // ignored.
                        for (int i = 0; i < valores_nota_credito.Length-1; i++)
                        {
                            // The split takes the key from element 0 and the value from element 1.
                            // Keys are compared exactly.
                            string[] prop_vfc = valores_nota_credito[i].Split('=');
                            if (prop_vfc[0] == "valor_base")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // Each total is stored as text, so the caller controls the
                                        // number format, including the decimal separator.
                                        datitos.nota_credito[0].valor_nota_credito.valor_base = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_base -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty string, not null, is written for "N/A", so the
                                    // field is present in the payload with an empty value.
                                    datitos.nota_credito[0].valor_nota_credito.valor_base = "";
                                }
                            }
                            else if (prop_vfc[0] == "valor_base_calculo_impuestos")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The base for tax calculation is copied as given. No
                                        // total in this block is derived from another.
                                        datitos.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_base_calculo_impuestos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = "";
                                }
                            }
                            else if (prop_vfc[0] == "valor_base_mas_impuestos")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The base-plus-taxes total is stored as text, independent
                                        // of the two base values above.
                                        datitos.nota_credito[0].valor_nota_credito.valor_base_mas_impuestos = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_base_calculo_impuestos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_base_mas_impuestos = "";
                                }
                            }
                            
                            else if (prop_vfc[0] == "valor_descuento_total")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The discount total is not checked against the sum of the
                                        // discount records parsed earlier.
                                        datitos.nota_credito[0].valor_nota_credito.valor_descuento_total = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_descuento total -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_descuento_total = "";
                                }
                            }
                            else if (prop_vfc[0] == "valor_total_recargos")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The surcharge total is likewise independent of the
                                        // surcharge records.
                                        datitos.nota_credito[0].valor_nota_credito.valor_total_recargos = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_recargos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_total_recargos = "";
                                }

                            }
                            else if (prop_vfc[0] == "valor_total_impuesto_1")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // valor_total_impuesto_1 is the only tax total read here.
                                        // Any other numbered total key matches nothing in this
                                        // chain and is ignored.
                                        datitos.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_1 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = "";
                                }
                            }
                            else if (prop_vfc[0] == "valor_total_reteiva")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The VAT withholding total is copied as text.
                                        datitos.nota_credito[0].valor_nota_credito.valor_total_reteiva = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_reteiva -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_total_reteiva = "";
                                }

                            }
                            else if (prop_vfc[0] == "valor_total_reterenta")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // The income withholding total is stored in
                                        // valor_total_reterenta.
                                        datitos.nota_credito[0].valor_nota_credito.valor_total_reterenta = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            // The log label for this key reads retefuente although
                                            // the key is valor_total_reterenta.
                                            writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_retefuente-" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_total_reterenta = "";
                                }

                            }
                            else if (prop_vfc[0] == "total_nota_credito")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // total_nota_credito is stored as given. It is not
                                        // compared with the line items.
                                        datitos.nota_credito[0].valor_nota_credito.total_nota_credito = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_nota_credito.total_nota_credito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.total_nota_credito = "";
                                }

                            }
                            else if (prop_vfc[0] == "valor_total_a_pagar")
                            {
                                if (prop_vfc[1] != "N/A")
                                {
                                    try
                                    {
                                        // valor_total_a_pagar is stored as text. None of the
                                        // totals is checked against the item totals or the tax
                                        // totals.
                                        datitos.nota_credito[0].valor_nota_credito.valor_total_a_pagar = prop_vfc[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito valor_total_a_pagar -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].valor_nota_credito.valor_total_a_pagar = "";
                                }

                            }

                        }
                    }
                    // Document-level taxes. Each ";"-terminated record becomes one Impuestos
                    // entry.
                    if (impuestos != "N/A")
                    {
                        // Taxes at document level are separated by ";" with a trailing ";". For
                        // these records "N/A" gives code 0 and empty strings for the other fields.
                        string[] impuestos_consolidados = impuestos.Split(';');
                        // "codigo_impuesto=1|porcentaje_impuesto=19|;" gives two pieces and a
                        // one-element array. An empty string gives an empty array.
                        datitos.nota_credito[0].impuestos = new Impuestos[impuestos_consolidados.Length - 1];
                        for (int im = 0; im < impuestos_consolidados.Length - 1; im++)
                        {
                            // Each tax object is created before its fields are read, so a record
                            // with no known keys still occupies its slot with default values.
                            datitos.nota_credito[0].impuestos[im] = new Impuestos();
                            // Every "|" piece is read, so an individual record does not need a
                            // trailing "|".
                            string[] propImpuesto = impuestos_consolidados[im].Split('|');
                            for (int h = 0; h < propImpuesto.Length; h++)
                            {
                                string[] p_i = propImpuesto[h].Split('=');
                                if (p_i[0] == "codigo_impuesto")
                                {
                                    if (p_i[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The code is converted to Int32 inside a try block. A
                                            // failure is logged and the entry keeps its default
                                            // code.
                                            datitos.nota_credito[0].impuestos[im].codigo_impuesto = Convert.ToInt32(p_i[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito impuestos.codigo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // "N/A" sets the code explicitly to 0, the same value an
                                        // unset Int32 would carry.
                                        datitos.nota_credito[0].impuestos[im].codigo_impuesto = 0;
                                    }
                                }
                                else if (p_i[0] == "porcentaje_impuesto")
                                {
                                    if (p_i[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The percentage is text. "N/A" becomes an empty
                                            // string, as do the two value fields below.
                                            datitos.nota_credito[0].impuestos[im].porcentaje_impuesto = p_i[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito impuestos.porcentaje_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].impuestos[im].porcentaje_impuesto = "";
                                    }
                                }
                                else if (p_i[0] == "valor_base_calculo_impuesto")
                                {
                                    if (p_i[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].impuestos[im].valor_base_calculo_impuesto = p_i[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito impuestos.valor_base_calculo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].impuestos[im].valor_base_calculo_impuesto = "";
                                    }
                                }
                                else if (p_i[0] == "valor_total_impuesto")
                                {
                                    if (p_i[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].impuestos[im].valor_total_impuesto = p_i[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito impuestos.valor_total_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].impuestos[im].valor_total_impuesto = "";
                                    }
                                }
                            }
                        }
                    }
                    // The whole header block, including the notes, is skipped when encabezado is
                    // "N/A", even though the marker ids were already read from it above.
                    if (encabezado != "N/A")
                    {
                        // Notes are only processed inside the header block, so notes given
                        // together with a header of "N/A" are dropped.
                        if (notas != "N/A")
                        {
                            // Notes are ";"-separated groups of "name:value|" pairs. Each group is
                            // turned into one single-quoted object string, so "titulo:A|texto:B|"
                            // becomes "{'titulo':'A','texto':'B'}".
                            string[] notitas_all = notas.Split(';');
                            int size = 1;
                            if (notitas_all.Length > 1)
                            {
                                size = notitas_all.Length - 1;
                            }
                            else
                            {
                                size = notitas_all.Length;
                            }

                            // Only one slot is allocated. Each pass of the loop below rewrites
                            // nota[0] with every group's pairs gathered so far, so the array
                            // always ends up holding a single string.
                            datitos.nota_credito[0].encabezado.nota = new string[1];
                            // Example: "titulo:A|;titulo:B|;" gives "{'titulo':'A'}" after the
                            // first pass and "{'titulo':'A','titulo':'B'}" after the second, which
                            // is what gets sent.
                            datitos.nota_credito[0].encabezado.nota[0] = "";
                            // Declared outside the loop, so pairs from every group accumulate.
                            // Each pass rebuilds nota[0] from all pairs read so far.
                            string cadena_a_concatenar = "";
                            for (int n = 0; n < notitas_all.Length-1 ; n++)
                            {
                                string[] propiedadNotas = notitas_all[n].Split('|');
                                //CADENA DESDE .NET Y JSON
                                Cadena cadena = new Cadena();
                                cadena.Relleno = "";
                                // Cleared at the start of each pass and overwritten at its end, so
                                // only the text from the final pass remains.
                                datitos.nota_credito[0].encabezado.nota[0] = "";
                                string linea_auxiliar = "";
                                string totalconcatenado = "";
                                // Pieces are read in order until the first empty one. A group
                                // written without a trailing "|" is read to its last piece.
                                for (int l = 0; l < propiedadNotas.Length; l++)
                                {
                                    if (propiedadNotas[l] != "")
                                    {
                                        // Pairs are split on their first ":", so a value may
                                        // contain ":".
                                        string[] propNotas = propiedadNotas[l].Split(new[] { ':' }, 2);
                                        // The name and the value are placed between single quotes
                                        // exactly as given, with no further change to either.
                                        linea_auxiliar = "'" + propNotas[0] + "':'" + propNotas[1] + "'";
                                        cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                                    }
                                    else
                                    {
                                        // The first empty piece ends the group. With the trailing
                                        // "|" layout, that is the end of the list.
                                        break;
                                    }
                                }
                                Cadena cadena_ = new Cadena();
                                // The trailing comma is trimmed. Groups with no pairs so far
                                // leave cadena_a_concatenar empty, and give "{}".
                                totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                                // "<puntoycoma>" is how a ";" is written inside a note, because a
                                // literal ";" would split the note list. It is restored only after
                                // the group has been assembled.
                                datitos.nota_credito[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                            }
                        }
                        else
                        {
                           int size = 1;
                            // With no notes, the header still carries a one-element array holding
                            // an empty string, never null.
                            datitos.nota_credito[0].encabezado.nota = new string[size];
                            OtrosNotas otrosNotas = new OtrosNotas();
                            // With "N/A" notes the single element is an empty string, so the
                            // serialized header still carries a one-element note list.
                            datitos.nota_credito[0].encabezado.nota[0] = "";
                        }

                        // The header is split again from the original text. Nothing from the first
                        // pass except ncid is reused here.
                        string[] encabezado_all = encabezado.Split('|');
                        // Header entries must end with "|" like the other blocks. This second pass
                        // fills the payload from the same string that supplied the marker id.
                        for (int e = 0; e < encabezado_all.Length-1; e++)
                        {
                            // Keys are matched exactly. A key given twice keeps its last value.
                            string[] prop_encabezado = encabezado_all[e].Split('=');
                            if (prop_encabezado[0] == "id_nota_credito")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The id sent in the payload comes from this pass and is
                                        // not trimmed, while the marker names use the trimmed
                                        // ncid. " 77 " is therefore sent with its spaces but
                                        // tracked as "77".
                                        datitos.nota_credito[0].encabezado.id_nota_credito = prop_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.id_nota_credito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // An "N/A" id is sent as an empty string.
                                    datitos.nota_credito[0].encabezado.id_nota_credito = "";
                                }

                            }
                            else if (prop_encabezado[0] == "fecha")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The date is copied as text with no format check.
                                        datitos.nota_credito[0].encabezado.fecha = prop_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.fecha -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].encabezado.fecha = "";
                                }

                            }
                            else if (prop_encabezado[0] == "fecha_vencimiento")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The due date is stored as given. "N/A" becomes an empty
                                        // string.
                                        datitos.nota_credito[0].encabezado.fecha_vencimiento = prop_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.fecha_vencimiento -" + ex);
                                        }
                                    }
                                }

                                else
                                {
                                    datitos.nota_credito[0].encabezado.fecha_vencimiento = "";
                                }
                            }
                            else if (prop_encabezado[0] == "hora")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The time is copied as text.
                                        datitos.nota_credito[0].encabezado.hora = prop_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.hora -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].encabezado.hora = "";
                                }
                            }
                            else if (prop_encabezado[0] == "moneda")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The header currency is independent of
                                        // cambio_de_moneda.codigo. Neither value is ever copied
                                        // into the other.
                                        datitos.nota_credito[0].encabezado.moneda = prop_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.moneda -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].encabezado.moneda = "";
                                }
                            }
                            else if (prop_encabezado[0] == "tipo_nota_credito")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // Inside a try block, so a non-numeric type is logged and
                                        // the field keeps its default instead of the "N/A" default
                                        // of 2.
                                        datitos.nota_credito[0].encabezado.tipo_nota_credito = Convert.ToInt32(prop_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.tipo_nota_credito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // The defaults for "N/A" differ by field: tipo_nota_credito 2,
                                    // metodo_de_pago 1, tipo_de_pago -999.
                                    datitos.nota_credito[0].encabezado.tipo_nota_credito = 2;
                                }
                            }
                            else if (prop_encabezado[0] == "metodo_de_pago")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The payment method is converted to Int32. A failure is
                                        // logged, and the Int32 default stays in place.
                                        datitos.nota_credito[0].encabezado.metodo_de_pago = Convert.ToInt32(prop_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.metodo_de_pago -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // "N/A" gives payment method 1.
                                    datitos.nota_credito[0].encabezado.metodo_de_pago = 1;
                                }
                            }
                            else if (prop_encabezado[0] == "tipo_de_pago")
                            {
                                if (prop_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The payment type is converted to Int32 in the same way.
                                        datitos.nota_credito[0].encabezado.tipo_de_pago = Convert.ToInt32(prop_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito encabezado.tipo_de_pago -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // "N/A" gives -999.
                                    datitos.nota_credito[0].encabezado.tipo_de_pago = -999;
                                }
                            }
                        }
                    }
                    // Invoice data is read only when this block is not "N/A"; otherwise
                    // informacion_factura keeps the default values of its fields.
                    if (informacion_factura != "N/A")
                    {
                        string[] informacion_factura_all = informacion_factura.Split('|');
                        // This loop reads every piece, including the last. A string without the
                        // trailing "|" works here, and an empty final piece is harmless because it
                        // matches no key.
                        for (int i = 0; i < informacion_factura_all.Length ; i++)
                        {
                            // Keys are matched exactly. A key given twice keeps its last value.
                            string[] prop_if = informacion_factura_all[i].Split('=');
                            if (prop_if[0] == "id_factura")
                            {
                                if (prop_if[1] != "N/A")
                                {
                                    try
                                    {
                                        // id_factura is copied as text. "N/A" becomes an empty
                                        // string.
                                        datitos.nota_credito[0].informacion_factura.id_factura = prop_if[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_factura.id_factura -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_factura.id_factura = "";
                                }
                            }
                            else if (prop_if[0] == "codigo_unico_factura")
                            {
                                if (prop_if[1] != "N/A")
                                {
                                    try
                                    {
                                        // The code is copied as text with no length or format
                                        // check.
                                        datitos.nota_credito[0].informacion_factura.codigo_unico_factura = prop_if[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_factura.codigo_unico_factura -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_factura.codigo_unico_factura = "";
                                }
                            }
                            else if (prop_if[0] == "fecha")
                            {
                                if (prop_if[1] != "N/A")
                                {
                                    try
                                    {
                                        // This date is read under the key fecha, which is also a
                                        // header key. The two blocks are split separately, so the
                                        // keys do not interfere.
                                        datitos.nota_credito[0].informacion_factura.fecha = prop_if[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_factura.fecha -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_factura.fecha = "";
                                }

                            }
                            else if (prop_if[0] == "hora")
                            {
                                if (prop_if[1] != "N/A")
                                {
                                    try
                                    {
                                        // The invoice time is stored as given.
                                        datitos.nota_credito[0].informacion_factura.hora = prop_if[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacio_factura.hora -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_factura.hora = "";
                                }
                            }
                        }
                    }
                    // All buyer data sits under this check: the name, the RUT lists and the
                    // customs user. "N/A" here drops all of them.
                    if (informacion_adquiriente != "N/A")
                    {
                        // The buyer's name block is read only when informacion_adquiriente itself
                        // is not "N/A". A name given without buyer details is dropped.
                        if (nombre != "N/A")
                        {
                            //INFORMACION ADQUIRIENTE
                            datitos.nota_credito[0].informacion_adquiriente.nombre = new Nombre();
                            // Example: "razon_social=X|primer_nombre=N/A|" gives razon_social "X"
                            // and primer_nombre "".
                            string[] nombreV_prop = nombre.Split('|');
                            // Name pieces are all read, so the trailing "|" is optional here.
                            for (int x = 0; x < nombreV_prop.Length; x++)
                            {
                                // Keys are matched exactly. Unknown name keys are ignored.
                                string[] prop_nombre = nombreV_prop[x].Split('=');
                                if (prop_nombre[0] == "razon_social")
                                {
                                    if (prop_nombre[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The company name and the personal name fields are
                                            // independent. Both can be filled in the same call.
                                            datitos.nota_credito[0].informacion_adquiriente.nombre.razon_social = prop_nombre[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito informacion_adquiriente.nombre.razon_social -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.nombre.razon_social = "";
                                    }
                                }
                                else if (prop_nombre[0] == "primer_nombre")
                                {
                                    if (prop_nombre[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = prop_nombre[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito informacion_adquiriente.nombre.primer_nombre -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = "";
                                    }

                                }
                                else if (prop_nombre[0] == "segundo_nombre")
                                {
                                    if (prop_nombre[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = prop_nombre[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito informacion_adquiriente.nombre.segundo_nombre -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = "";
                                    }
                                }
                                else if (prop_nombre[0] == "apellido")
                                {
                                    if (prop_nombre[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].informacion_adquiriente.nombre.apellido = prop_nombre[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito informacion_adquiriente.nombre.apellido -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.nombre.apellido = "";
                                    }

                                }
                            }
                        }
                        // The buyer fields are split separately from the name block, which has
                        // already been handled.
                        string[] informacion_adquiriente_all = informacion_adquiriente.Split('|');
                        // Buyer fields must end with "|". Numeric fields fall back to 0 on "N/A",
                        // and identificacion falls back to the string "0".
                        for (int k = 0; k < informacion_adquiriente_all.Length-1; k++)
                        {
                            // Keys are compared exactly. A field given twice keeps its last value.
                            string[] prop_info = informacion_adquiriente_all[k].Split('=');
                            if (prop_info[0] == "tipo_contribuyente")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // tipo_contribuyente, tipo_regimen, tipo_identificacion
                                        // and procedencia are converted to Int32 inside try
                                        // blocks. A failure is logged and the field keeps its
                                        // default.
                                        datitos.nota_credito[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(prop_info[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.tipo_contribuyente -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.tipo_contribuyente = 0;
                                }

                            }
                            else if (prop_info[0] == "tipo_regimen")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(prop_info[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.tipo_regimen -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.tipo_regimen = 0; ;
                                }

                            }
                            else if (prop_info[0] == "tipo_identificacion")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        datitos.nota_credito[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(prop_info[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.tipo_identificacion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.tipo_identificacion = 0;
                                }
                            }
                            else if (prop_info[0] == "identificacion")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // identificacion stays text, so leading zeros and any
                                        // check digits are kept exactly as written.
                                        datitos.nota_credito[0].informacion_adquiriente.identificacion = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.identificacion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.identificacion = "0";
                                }
                            }
                            else if (prop_info[0] == "procedencia")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // procedencia is converted to Int32.
                                        datitos.nota_credito[0].informacion_adquiriente.procedencia = Convert.ToInt32(prop_info[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.identificacion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // Convert.ToInt32("0") is simply 0.
                                    datitos.nota_credito[0].informacion_adquiriente.procedencia = Convert.ToInt32("0");
                                }
                            }
                            else if (prop_info[0] == "correo_electronico")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The e-mail address is copied as given.
                                        datitos.nota_credito[0].informacion_adquiriente.correo_electronico = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.correo_electronico -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.correo_electronico = "";
                                }

                            }
                            else if (prop_info[0] == "numero_movil")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The mobile number is stored as text.
                                        datitos.nota_credito[0].informacion_adquiriente.numero_movil = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.numero_movil -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.numero_movil = "";
                                }
                            }
                            else if (prop_info[0] == "nombre_pais")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // nombre_pais and pais are separate keys, as are
                                        // nombre_ciudad and ciudad and nombre_departamento and
                                        // departamento. Each field is copied only from its own
                                        // key.
                                        datitos.nota_credito[0].informacion_adquiriente.nombre_pais = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.nombre_pais -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.nombre_pais = "";
                                }
                            }
                            else if (prop_info[0] == "nombre_ciudad")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The city name is copied as text.
                                        datitos.nota_credito[0].informacion_adquiriente.nombre_ciudad = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.nombre_ciudad -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.nombre_ciudad = "";
                                }
                            }
                            else if (prop_info[0] == "nombre_departamento")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The department name is copied as text.
                                        datitos.nota_credito[0].informacion_adquiriente.nombre_departamento = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.nombre_departamento -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.nombre_departamento = "";
                                }
                            }
                            else if (prop_info[0] == "departamento")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // departamento is stored independently of
                                        // nombre_departamento.
                                        datitos.nota_credito[0].informacion_adquiriente.departamento = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.departamento -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.departamento = "";
                                }
                            }
                            else if (prop_info[0] == "zona")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // zona is copied as text.
                                        datitos.nota_credito[0].informacion_adquiriente.zona = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.zona -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.zona = "";
                                }
                            }
                            else if (prop_info[0] == "ciudad")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // ciudad is stored independently of nombre_ciudad.
                                        datitos.nota_credito[0].informacion_adquiriente.ciudad = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.ciudad -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.ciudad = "";
                                }
                            }
                            else if (prop_info[0] == "direccion")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The address is copied as given. Any ";" inside it would
                                        // already have split the call's arguments differently,
                                        // because this block is split on "|" only.
                                        datitos.nota_credito[0].informacion_adquiriente.direccion = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.direccion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.direccion = "";
                                }
                            }
                            else if (prop_info[0] == "codigo_postal")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // The postal code is text, so leading zeros are kept.
                                        datitos.nota_credito[0].informacion_adquiriente.codigo_postal = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            // The log labels for codigo_postal and
                                            // detalles_tributarios both say direccion.
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.direccion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.codigo_postal = "";
                                }
                            }
                            else if (prop_info[0] == "detalles_tributarios")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // detalles_tributarios is a single text value, stored as
                                        // given.
                                        datitos.nota_credito[0].informacion_adquiriente.detalles_tributarios = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.direccion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.detalles_tributarios = "";
                                }
                            }
                            else if (prop_info[0] == "pais")
                            {
                                if (prop_info[1] != "N/A")
                                {
                                    try
                                    {
                                        // pais is stored independently of nombre_pais.
                                        datitos.nota_credito[0].informacion_adquiriente.pais = prop_info[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                        {
                                            writer.WriteLine("Error nota_credito informacion_adquiriente.pais -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    datitos.nota_credito[0].informacion_adquiriente.pais = "";
                                }
                            }
                        }
                        // Only read when buyer data is present. "N/A" leaves the RUT list at its
                        // default.
                        if (resp_calidades_atributos != "N/A")
                        {
                            // The string is split on "|" and each raw piece is stored as an array
                            // element, with no "=" parsing. "R-99|O-13|" gives 2 elements, because
                            // the last empty piece is not allocated.
                            string[] propiedades_Rut = resp_calidades_atributos.Split('|');
                            // An empty string gives an empty array. Elements are stored in input
                            // order.
                            datitos.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[propiedades_Rut.Length - 1];
                            for (int i = 0; i < propiedades_Rut.Length - 1; i++)
                            {
                                try
                                {
                                    // Each element is the raw piece, so any "=" or other character
                                    // inside it is kept.
                                    datitos.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos[i] = propiedades_Rut[i];
                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                    {
                                        writer.WriteLine("Error nota_credito informacion_adquiriente.resp_calidades_atributos -" + ex);
                                    }
                                }
                            }
                        }
                        // Only read when buyer data is present. "N/A" leaves the list at its
                        // default.
                        if (usuario_aduanero != "N/A")
                        {
                            string[] usuario_aduanero_ = usuario_aduanero.Split('|');
                            // The same layout as resp_calidades_atributos: a list of plain values,
                            // each ending in "|".
                            datitos.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero = new string[usuario_aduanero_.Length - 1];
                            for (int i = 0; i < usuario_aduanero_.Length - 1; i++)
                            {
                                try
                                {
                                    // Each customs user value is stored as written, in input
                                    // order.
                                    datitos.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero[i] = usuario_aduanero_[i];
                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                    {
                                        writer.WriteLine("Error nota_credito informacion_adquiriente.usuario_aduanero -" + ex);
                                    }
                                }
                            }
                        }
                    }
                    // With detalle_factura "N/A", impuestos_detalle and retenciones_detalle are
                    // not read at all.
                    if (detalle_factura != "N/A")
                    {
                        // Line items, line taxes and line withholdings are parallel ";"-lists
                        // matched by position. Item i uses piece i of each list; an item with no
                        // piece of its own ("N/A", or fewer pieces than items) gets none.
                        string[] detalle_factura_s = detalle_factura.Split(';');
                        // Split without its own "N/A" check. Pieces are matched to items by index
                        // in the loop below.
                        string[] impuestos_detalle_s = impuestos_detalle.Split(';');
                        // "item1;item2;" gives two items. The final empty piece is never
                        // allocated.
                        datitos.nota_credito[0].detalle_factura = new Detalle_FacturaNCds[detalle_factura_s.Length - 1];
                        // When retenciones_detalle is "N/A", the item slots stay null until the
                        // loop below creates them.
                        if (retenciones_detalle != "N/A")
                        {
                            // Piece i of this split belongs to item i, so the caller must keep
                            // both lists in the same order.
                            string[] data_retenciones_detalle = retenciones_detalle.Split(';');
                            // This pass creates every item object, even for items whose
                            // withholding piece is "N/A" or missing.
                            for (int i = 0; i < detalle_factura_s.Length-1; i++)
                            {
                                // The item object is created here first, so the later pass keeps
                                // it and adds the remaining fields to it.
                                datitos.nota_credito[0].detalle_factura[i] = new Detalle_FacturaNCds();
                                // Within one item's piece, withholdings are separated by "!" with
                                // a trailing "!", and their fields by "|". A piece
                                // "codigo=1|porcentaje=2!codigo=3|porcentaje=4!" gives 2
                                // withholdings.
                                string[] prop_retdeBig = (i < data_retenciones_detalle.Length ? data_retenciones_detalle[i] : "").Split('!');
                                // An item whose piece is "N/A" splits into one piece on "!", so it
                                // gets an empty withholding list. An item past the end of the list
                                // gets "" and also an empty list.
                                datitos.nota_credito[0].detalle_factura[i].retenciones_detalle = new Retencion_Detalle[prop_retdeBig.Length-1];
                                for (int h = 0; h < prop_retdeBig.Length-1; h++)
                                {
                                    // Each withholding object is created before its fields are
                                    // read, so its slot always holds an object.
                                    datitos.nota_credito[0].detalle_factura[i].retenciones_detalle[h] = new Retencion_Detalle();
                                    // Every "|" piece is read, so a single withholding does not
                                    // need a trailing "|".
                                    string[] prop_retde = prop_retdeBig[h].Split('|');
                                    for (int j = 0; j < prop_retde.Length; j++)
                                    {
                                        // Keys are matched exactly. A field given twice keeps its
                                        // last value.
                                        string[] prop_retdesG = prop_retde[j].Split('=');
                                        
                                        if (prop_retdesG[0] == "codigo")
                                        {
                                            if (prop_retdesG[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // The code is converted to Int32 inside a try block.
                                                    // A failure is logged and the code keeps its
                                                    // default.
                                                    datitos.nota_credito[0].detalle_factura[i].retenciones_detalle[h].codigo = Convert.ToInt32(prop_retdesG[1]);
                                                }
                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        writer.WriteLine("Error nota_credito - detalle_factura retenciones_detalles codigo  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (prop_retdesG[0] == "porcentaje")
                                        {
                                            if (prop_retdesG[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // The percentage is text. "N/A" leaves it at its
                                                    // default, because this block has no else branch.
                                                    datitos.nota_credito[0].detalle_factura[i].retenciones_detalle[h].porcentaje = prop_retdesG[1];
                                                }
                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        writer.WriteLine("Error nota_credito - detalle_factura retenciones_detalles porcentaje  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (prop_retdesG[0] == "valor_base")
                                        {
                                            if (prop_retdesG[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // The base value is stored as given.
                                                    datitos.nota_credito[0].detalle_factura[i].retenciones_detalle[h].valor_base = prop_retdesG[1];
                                                }
                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        writer.WriteLine("Error nota_credito - detalle_factura retenciones_detalles valor base  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (prop_retdesG[0] == "valor_retenido")
                                        {
                                            if (prop_retdesG[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // The withheld amount is stored as given and not
                                                    // recomputed.
                                                    datitos.nota_credito[0].detalle_factura[i].retenciones_detalle[h].valor_retenido = prop_retdesG[1];
                                                }
                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        writer.WriteLine("Error nota_credio - detalle_factura retenciones_detalles valor retenido  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // This loop runs whether or not withholdings were given. Items already
                        // created by the withholding pass are kept, so their retenciones_detalle
                        // survives.
                        for (int i = 0; i < detalle_factura_s.Length-1; i++)
                        {
                            // When retenciones_detalle is "N/A", every slot is null at this point.
                            // When it was given, every slot already exists and is reused.
                            if (datitos.nota_credito[0].detalle_factura[i] == null)
                            {
                                datitos.nota_credito[0].detalle_factura[i] = new Detalle_FacturaNCds();
                            }
                            // Each item gets exactly one tax object. A line tax record with
                            // several taxes keeps only the last value seen for each key.
                            datitos.nota_credito[0].detalle_factura[i].impuestos_detalle = new Impuestos_Detalle();
                            // cargo_descuento and codificacion_estandar are always created, so
                            // items without those keys still carry objects with default values.
                            datitos.nota_credito[0].detalle_factura[i].cargo_descuento = new Cargo_Descuento();
                            datitos.nota_credito[0].detalle_factura[i].codificacion_estandar = new Codificacion_Estandar();
                            // impuestos_detalle is split without its own "N/A" check; an "N/A"
                            // string there has only one piece, and items past it get an empty one.
                            string[] propImpuestosDetalle = (i < impuestos_detalle_s.Length ? impuestos_detalle_s[i] : "").Split('|');
                            // Example:
                            // "codigo_impuesto=1|porcentaje_impuesto=19|valor_base_impuesto=100|valor_impuesto=19|"
                            // fills one tax object. An "N/A" piece matches no key and leaves the
                            // defaults.
                            for (int h = 0; h < propImpuestosDetalle.Length; h++)
                            {
                                // Keys are compared exactly. A repeated key overwrites the earlier
                                // value, because there is only one tax object per item.
                                string[] propid = propImpuestosDetalle[h].Split('=');
                                if (propid[0] == "codigo_impuesto")
                                {
                                    if (propid[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The code is converted to Int32 inside a try block. A
                                            // failure is logged and the default stays.
                                            datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.codigo_impuesto = Convert.ToInt32(propid[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.codigo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // "N/A" sets the code to 0.
                                        datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.codigo_impuesto = 0;
                                    }

                                }
                                else if (propid[0] == "porcentaje_impuesto")
                                {
                                    if (propid[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Percentage and values are text. "N/A" becomes an
                                            // empty string.
                                            datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.porcentaje_impuesto = propid[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.porcentaje_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.porcentaje_impuesto = "";
                                    }

                                }
                                else if (propid[0] == "valor_base_impuesto")
                                {
                                    if (propid[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.valor_base_impuesto = propid[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.valor_base_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.valor_base_impuesto = "";
                                    }

                                }
                                else if (propid[0] == "valor_impuesto")
                                {
                                    if (propid[1] != "N/A")
                                    {
                                        try
                                        {
                                            datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.valor_impuesto = propid[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.valor_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].impuestos_detalle.valor_impuesto = "";
                                    }

                                }
                            }
                            // The item's own fields. Every "|" piece is read, so a trailing "|" is
                            // optional here.
                            string[] propDetalleFactura = detalle_factura_s[i].Split('|');
                            for (int j = 0; j < propDetalleFactura.Length; j++)
                            {
                                // Split on every "="; the value is element 1.
                                string[] p = propDetalleFactura[j].Split('=');
                                if (p[0] == "marca")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // marca is copied as text. "N/A" becomes an empty
                                            // string.
                                            datitos.nota_credito[0].detalle_factura[i].marca = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito - detalle_factura marca  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].marca = "";
                                    }
                                }
                                else if (p[0] == "modelo")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // modelo is copied as text.
                                            datitos.nota_credito[0].detalle_factura[i].modelo = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota credito - detalle_factura modelo  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].modelo = "";
                                    }
                                }
                                else if (p[0] == "cod_grupo_bien_servicio")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The group code is the only Int32 in the coding
                                            // fields. A failure is logged and the default stays.
                                            datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(p[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota credito - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An "N/A" group code is sent as 999, while the other
                                        // coding fields become empty strings.
                                        datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = 999;
                                    }
                                }
                                else if (p[0] == "nombre_grupo_bien_servicio")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The group name is text.
                                            datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota credito - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = "";
                                    }
                                }
                                else if (p[0] == "cod_segmento_bien_servicio")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The segment code is text, unlike the group code, so
                                            // leading zeros are kept.
                                            datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota credito - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = "";
                                    }
                                }
                                else if (p[0] == "cod_bien_servicio")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The product code is text.
                                            datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = "";
                                    }
                                }
                                else if (p[0] == "numero_linea")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // numero_linea is converted to Int32. It is not
                                            // checked against the item's position in the list.
                                            datitos.nota_credito[0].detalle_factura[i].numero_linea = Convert.ToInt32(p[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.numero_linea -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].numero_linea = 0;
                                    }
                                }
                                else if (p[0] == "cantidad")
                                {
                                    // "N/A" gives a quantity of 0.
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The incoming quantity always uses "." as the decimal
                                            // mark. It is swapped for SeparadorDecimal so that
                                            // decimal.Parse reads it in the current culture, so
                                            // "2.5" parses as 2.5 even where the culture uses ",".
                                            datitos.nota_credito[0].detalle_factura[i].cantidad = decimal.Parse(p[1].Replace(".", SeparadorDecimal));
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.cantidad -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // 0M is a decimal zero.
                                        datitos.nota_credito[0].detalle_factura[i].cantidad = 0M;
                                    }
                                }
                                else if (p[0] == "unidad_de_cantidad")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The unit code is copied as given.
                                            datitos.nota_credito[0].detalle_factura[i].unidad_de_cantidad = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.unidad_de_cantidad -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].unidad_de_cantidad = "";
                                    }
                                }
                                else if (p[0] == "valor_unitario")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_unitario is text, unlike cantidad, so no
                                            // decimal separator conversion happens here.
                                            datitos.nota_credito[0].detalle_factura[i].valor_unitario = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.valor_unitario -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].valor_unitario = "";
                                    }
                                }
                                else if (p[0] == "descripcion")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Example: "A<intercalado>B<salto>C" becomes "A ~|~ B
                                            // \r\n C". "<inicio>" becomes " ~|~~|~ ".
                                            var descr_n = p[1];
                                            // The placeholder markers are expanded into the "~|~"
                                            // separators and line breaks expected in the
                                            // description text. They stand in for characters that
                                            // would otherwise break the "|" and ";" splitting.
                                            // "~*~" is mapped to the same text as "<intercalado>".
                                            datitos.nota_credito[0].detalle_factura[i].descripcion = descr_n.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.descripcion -" + ex);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].descripcion = "";
                                    }
                                }
                                else if (p[0] == "valor_total_detalle_con_cargo_descuento")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // This total is copied as text.
                                            datitos.nota_credito[0].detalle_factura[i].valor_total_detalle_con_cargo_descuento = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.valor_total_detalle_con_cargo_descuento -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].valor_total_detalle_con_cargo_descuento = "";
                                    }
                                }
                                else if (p[0] == "valor_total_detalle")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The line total is stored as given. It is not
                                            // recomputed from quantity and unit price.
                                            datitos.nota_credito[0].detalle_factura[i].valor_total_detalle = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.valor_total_detalle -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].valor_total_detalle = "";
                                    }
                                }
                                else if (p[0] == "cargo_es_descuento")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Convert.ToBoolean accepts only "True" or "False" in
                                            // any letter case. Any other value is logged to
                                            // log.txt, and the field keeps its default.
                                            datitos.nota_credito[0].detalle_factura[i].cargo_descuento.es_descuento = Convert.ToBoolean(p[1]); ;
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.cargo descuento es -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // "N/A" sets es_descuento to false explicitly.
                                        datitos.nota_credito[0].detalle_factura[i].cargo_descuento.es_descuento = Convert.ToBoolean("False");
                                    }

                                }
                                else if (p[0] == "cargo_porcentaje_cargo_descuento")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The percentage is text.
                                            datitos.nota_credito[0].detalle_factura[i].cargo_descuento.porcentaje_cargo_descuento = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.cargo descuento porcentaje -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].cargo_descuento.porcentaje_cargo_descuento = "";
                                    }
                                }
                                else if (p[0] == "cargo_valor_base_cargo_descuento")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The base is text.
                                            datitos.nota_credito[0].detalle_factura[i].cargo_descuento.valor_base_cargo_descuento = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.cargo descuento valor base -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].cargo_descuento.valor_base_cargo_descuento = "";
                                    }
                                }
                                else if (p[0] == "cargo_valor_cargo_descuento")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The charge or discount value is text.
                                            datitos.nota_credito[0].detalle_factura[i].cargo_descuento.valor_cargo_descuento = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.cargo descuento valor cargo -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].cargo_descuento.valor_cargo_descuento = "";
                                    }
                                }
                                else if (p[0] == "nota_detalle")
                                {
                                    if (p[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The item note is copied as given.
                                            datitos.nota_credito[0].detalle_factura[i].nota_detalle = p[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                            {
                                                writer.WriteLine("Error nota_credito detalle_factura.nota_detalle -" + ex);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        datitos.nota_credito[0].detalle_factura[i].nota_detalle = "";
                                    }
                                }
                            }
                        }

                    }
                    // Newtonsoft writes null properties by default, so blocks that were skipped as
                    // "N/A" appear as null in the payload.
                    var datax_convertido = JsonConvert.SerializeObject(datitos, Newtonsoft.Json.Formatting.None).Trim();
                    // The last payload is overwritten in json.json in the working directory on
                    // every send, so the file only ever holds the most recent note.
                    using (StreamWriter writer = new StreamWriter("json.json", false))
                    {
                        // WriteLine appends a newline after the JSON. The write happens before the
                        // send, so the file holds the payload even when the send fails.
                        writer.WriteLine(datax_convertido);
                    }
                    // The value starts with a space before "Bearer" and carries the caller's token
                    // unchanged.
                    var Authorization = " Bearer " + token;
                    // The client targets urlp, which is the caller's URL, or the test URL when
                    // testid is set.
                    var client_all = new RestSharp.RestClient(urlp);
                    // Every call sends POST. There is no retry inside this method.
                    var request = new RestSharp.RestRequest(RestSharp.Method.POST);
                    // The accept header asks the service for a JSON reply, which the parsing below
                    // expects.
                    request.AddHeader("accept", "application/json");
                    request.AddHeader("authorization", Authorization);
                    // The body is a multipart form built by hand. The JSON and the
                    // document_obligado value are inserted by text replacement, so the boundary
                    // line must match the boundary given in the content type exactly.
                    string prueba_ = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", datax_convertido).Replace("documentoobligado", documento_obligado);
                    if (testid == "")
                    {
                        // The form is attached as the raw body, and the parameter name becomes the
                        // Content-Type header. Without testid the form has two fields:
                        // documento_obligado and data.
                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", datax_convertido).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
                    }
                    else
                    {
                        // In test mode a third field, testSetId, carries testid.
                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", datax_convertido).Replace("documentoobligado", documento_obligado).Replace("TESTID", testid), ParameterType.RequestBody);
                    }
                    // Cleared so that on the send path the result depends only on the reply.
                    respuestaJSON = "";
                    try
                    {
                        // Transport failures are usually reported by RestSharp through the
                        // response rather than thrown. Content is then empty, and the code below
                        // finds no reply to act on.
                        var response_app = client_all.Execute(request);
                        // Content is already a string. ToString returns that text unchanged.
                        respuestaJSON = response_app.Content.ToString();
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the send are appended to ErrorDll.json in the working
                        // directory, and respuestaJSON stays empty.
                        string sourcePath = "ErrorDll.json";
                        // Opened in append mode, so the file collects exceptions across calls.
                        using (StreamWriter writer = new StreamWriter(sourcePath, true))
                        {
                            // The whole exception text, including its stack trace, is written.
                            writer.WriteLine(e);
                        }
                        Console.WriteLine("{0} Exception caught.", e);
                    }

                    // The reply is parsed as dynamic JSON only to read codigo_error and
                    // descripcion_error. An empty reply, left by a failed Execute, deserializes to
                    // null, so no marker file is touched and the method returns the empty string.
                    // A reply that is not JSON is left null too, and returned as it is.
                    dynamic respuesta_json = null;
                    // Only JsonException is caught. Anything else raised while parsing leaves the
                    // method.
                    try { respuesta_json = JsonConvert.DeserializeObject<dynamic>(respuestaJSON); } catch (JsonException) { }
                    if (respuesta_json != null)
                    {
                        // Read through dynamic member access on the parsed reply.
                        var codigo_error = respuesta_json.codigo_error;
                        // The failure counter is only touched on the failure branch below. Success
                        // and hold replies leave an existing counter as it is, so failures add up
                        // across calls even with successes in between.
                        var descripcion_error = respuesta_json.descripcion_error;
                        // Codes 28 and 98 put the note on hold. A fresh "Error_8" marker is
                        // written, and for the rest of that calendar day further calls answer with
                        // code 8 without contacting the service.
                        if (codigo_error == "28" || codigo_error == "98")
                        {
                            // The path is rebuilt from ncid with the same name used in the early
                            // check.
                            pathProceso = "Error_8_Nota_Credito_" + ncid.Trim() + ".txt";
                            sourcePath_Proceso = path + "\\" + pathProceso;
                            // CreateText overwrites any existing file, so its write time becomes
                            // now and a new one-day hold begins. The failure counter is not
                            // touched on this path.
                            using (StreamWriter writer_ = System.IO.File.CreateText(sourcePath_Proceso))
                            {
                                // Only the file's existence and write time matter. Its text is
                                // never read.
                                writer_.Write("En Espera");
                            }
                        }
                        else
                        {
                            // Code "0" is treated as success and no marker is written, so a later
                            // call with the same id will be sent again. Only the "Error_01" marker
                            // blocks a repeat after a success.
                            if (codigo_error != "0")
                            {
                                // The reply is scanned for fragments of words rather than whole
                                // words, so either capitalisation of the first letter matches. Any
                                // of the three fragments marks the note as already processed on
                                // the service side.
                                if (respuestaJSON.IndexOf("rocesado") != -1 || respuestaJSON.IndexOf("teriormente") != -1 || respuestaJSON.IndexOf("egistrado") != -1)
                                {
                                    // This marker is what the "Registro Procesado" check at the
                                    // top of the method looks for on later calls. Its file name
                                    // must match the name built before the checks, or the note
                                    // will be sent again.
                                    String fileStringProcesado_P = "Error_01_Nota_Credito_" + ncid.Trim() + ".txt";
                                    // Written in the same webhook folder as the other markers.
                                    String sourcePath_Procesado_P = path + "\\" + fileStringProcesado_P;
                                    // CreateText replaces any existing file of that name.
                                    using (StreamWriter writer_ = System.IO.File.CreateText(sourcePath_Procesado_P))
                                    {
                                        writer_.Write("Procesado");
                                    }
                                    // Built only after the marker is written, so the caller's
                                    // answer and the marker agree.
                                    Registro_Error registro_error = new Registro_Error();
                                    registro_error.codigo_error = "1";
                                    registro_error.descripcion_error = "Ya esta procesada Nota_Credito_" + ncid.Trim() + " Control belritro.dll";
                                    registro_error.resultado = new Resultado[1];
                                    registro_error.resultado[0] = new Resultado();
                                    registro_error.resultado[0].propiedad = "";
                                    registro_error.resultado[0].descripcion = "";
                                    // The service reply is replaced by a local record with code 1,
                                    // so the caller sees the same shape as the early "already
                                    // processed" answer.
                                    respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                                }
                                //AQUI INCREMENTO 
                                else
                                {
                                    //CONSOLIDADO DE 5 INTENTOS
                                    String fileStringP = "Error_02_Nota_Credito_" + ncid.Trim() + ".txt";
                                    // This file counts failed attempts. It holds one "1|" token
                                    // per failure, and line breaks are stripped before the tokens
                                    // are counted.
                                    String sourcePath_P = path + "\\" + fileStringP;
                                    // numeroI stays 0 on the first failure, so the limit is only
                                    // tested on later failures.
                                    int numeroI = 0;
                                    // The first failure only creates the file with a single token,
                                    // and the limit is not checked on that call.
                                    if (!System.IO.File.Exists(sourcePath_P))
                                    {
                                        // The first token is written without a newline.
                                        using (StreamWriter writer_ = System.IO.File.CreateText(sourcePath_P))
                                        {
                                            writer_.Write("1|");
                                        }
                                    }
                                    else
                                    {
                                        // WriteLine appends a newline after each token. The reader
                                        // below strips all CR and LF characters so that these line
                                        // breaks do not change the count.
                                        using (StreamWriter writer = System.IO.File.AppendText(sourcePath_P))
                                        {
                                            // The token is appended before the count is read, so
                                            // the count includes this failure.
                                            writer.WriteLine("1|");
                                        }

                                        // On the second failure the file holds "1|" then "1|" and
                                        // a line break. After stripping that is "1|1|", which
                                        // splits into three pieces and gives numeroI = 2.
                                        string readText = System.IO.File.ReadAllText(sourcePath_P);
                                        String conca = readText.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");

                                        // Only the number of pieces matters. The token text itself
                                        // is never read.
                                        string[] numeroIntentosFacturaV_P = conca.Split('|');
                                        // The count is the number of tokens. The text "1|1|1|"
                                        // splits into 4 pieces, which gives 3 attempts, because
                                        // the last piece after the trailing "|" is empty.
                                        numeroI = numeroIntentosFacturaV_P.Length - 1;
                                        // The limit is first reached on the sixth failure, when
                                        // six tokens give numeroI = 6. The counter file is deleted
                                        // and the "Error_99" marker is written in its place, so
                                        // every later call is refused with code 99 before any
                                        // request is built.
                                        if (numeroI > 5)
                                        {
                                            // Deleting the counter means a later removal of the
                                            // code 99 marker starts a fresh count.
                                            System.IO.File.Delete(sourcePath_P);
                                            String fileStringProceso_P = "Error_99_Nota_Credito_" + ncid.Trim() + ".txt";
                                            String sourcePath_Proceso_P = path + "\\" + fileStringProceso_P;
                                            // This marker is the one the first check of a later
                                            // call finds, and it refuses the note with code 99.
                                            using (StreamWriter writer_ = System.IO.File.CreateText(sourcePath_Proceso_P))
                                            {
                                                writer_.Write("Excedio intentos");
                                            }
                                            //MENSAJE INICIAL(Excedio Intentos) 
                                            Registro_Error registro_error = new Registro_Error();
                                            // Code 99 matches the code of the early refusal, but
                                            // the description text differs.
                                            registro_error.codigo_error = "99";
                                            registro_error.descripcion_error = "Excedio intentos Nota_Credito_" + ncid.Trim() + " Control belritro.dll";
                                            registro_error.resultado = new Resultado[1];
                                            registro_error.resultado[0] = new Resultado();
                                            registro_error.resultado[0].propiedad = "";
                                            registro_error.resultado[0].descripcion = "";
                                            // On the failure that reaches the limit, the caller
                                            // gets the local code 99 record instead of the service
                                            // reply. On every earlier failure the raw service
                                            // reply is returned unchanged.
                                            respuestaJSON = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                                        }


                                    }

                                }

                            }



                        }
                    }
                }
            }
            // The result is one of three things: a local record (codes 5, 99, 8 or 1), the raw
            // service reply, or an empty string when the send produced no content.
            return respuestaJSON;
        }
    }
}
