/*
 * Turns the caller's delimited text blocks into one Datafacvp object graph, serializes it with
 * Json.NET and posts it through RestSharp as a hand-built multipart body with a bearer token.
 * Before building anything, it reads the invoice prefix and id from the header and checks three
 * marker files named after them. Any one of those markers ends the call with a locally serialized
 * Registro_Error and no request. After a send, the reply's codigo_error decides which marker or
 * retry counter is written, so calls for the same invoice share state only through those files.
 * Diagnostic copies go to log.txt, json.json and ErrorDll.json in the working directory.
 */
using System;
using System.IO;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.Pdf.Widget;
using ImageFormat = iTextSharp.text.Image;
using RestSharp;
using Newtonsoft.Json;


namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Builds one national invoice from delimited text blocks, posts it to the invoicing
        /// service and returns the service's JSON, or a locally built error record. Most blocks are
        /// "key=value" pairs joined by '|'; the repeating blocks are records joined by ';'. The
        /// literal "N/A" means "not supplied", either for a whole block or for a single value.
        /// Marker files under ruta\webhook stop the same invoice being sent again once it is
        /// processed, waiting, or over its retry limit.
        /// </summary>
        public string factura_nacionalvp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string descuentos, string retenciones, string recargos, string retenciones_detalle, string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos, string usuario_aduanero, string testid, string cambio_de_moneda, string documento_referencia, string ruta)
        {
            // Stays empty only if no branch below assigns it. For example, a failed HTTP call
            // leaves it empty and the method returns "".
            string json_respuesta = "";

            // Every marker file lives under ruta, so without it the method stops here and sends
            // nothing. It returns error code "5" in the same Registro_Error shape the other local
            // results use.
            if (ruta.Length == 0)
            {
                // The check above reads ruta.Length, so a null ruta throws NullReferenceException
                // before any result is built. Only an empty string reaches this local record. Like
                // every local result in this method, it carries a one-element resultado array
                // whose entry has empty propiedad and descripcion, so a caller reads the same
                // fields whatever the outcome.
                Registro_Error RegErr = new Registro_Error();
                // codigo_error is stored as text, so "5" is written as a JSON string. That matches
                // the string codes ("28", "98", "0") the reply is compared against later.
                RegErr.codigo_error = "5";
                RegErr.descripcion_error = "ruta invalida - Control belritro.dll";
                RegErr.resultado = new Resultado[1];
                RegErr.resultado[0] = new Resultado();
                RegErr.resultado[0].propiedad = "";
                RegErr.resultado[0].descripcion = "";
                // Nothing else runs on this path: no folder is created, no marker is read and no
                // request is sent. This serialized record is what the final return hands back.
                json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();
            }
            else
            {

                // The library's own file version is written into the "version" entry of
                // generalidades. If the file is not found there, generalidades is left exactly as
                // the caller passed it.
                var rutaArchivo = ruta + "\\belritro.dll";
                // ruta is joined with a literal backslash here and for the webhook folder, so it
                // is treated as a Windows folder path given without a trailing separator. The
                // version lookup is optional. When the file is absent, the send still happens with
                // generalidades as the caller passed it.
                if (System.IO.File.Exists(rutaArchivo))
                {
                    // FileVersionInfo reads the version resource of the file at that path, not of
                    // the running assembly. The version sent therefore follows whatever file sits
                    // in ruta.
                    var myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(rutaArchivo);
                    var myFileVersion = myFileVersionInfo.FileVersion;
                    myFileVersion = myFileVersion.Replace(".", "").Trim();
                    // An empty generalidades is left empty, so no version is added to it.
                    if(generalidades != "")
                    {
                        // A '|' is put in front so that a "version" pair at the very start is
                        // found, and a key that merely ends in "version" is not. For example,
                        // "version=5|a=1|" is searched as "|version=5|a=1|" and matches, while
                        // "subversion=5|" is searched as "|subversion=5|" and does not.
                        if (("|" + generalidades).IndexOf("|version=") == -1)
                        {
                            // When no version entry exists, one is appended with a closing '|'.
                            // The trailing '|' matters because the generalidades loop below stops
                            // at Length - 1 and expects a final empty piece. If the input already
                            // ended in '|', this produces "||", which line 69 collapses.
                            generalidades = generalidades + "|version=" + myFileVersion + "|";
                        }else{
                            // When a version entry exists, the string is rebuilt pair by pair with
                            // only that value replaced, and every pair is re-terminated with '|'.
                            // Only the text between the first and second '=' of each pair survives
                            // the rebuild. A non-empty piece with no '=' at all would make
                            // lista2[1] out of range.
                            string generalidadesTemp = generalidades;
                            // generalidades is emptied and rebuilt from the copy. Every pair that
                            // survives comes back in its original order, each followed by exactly
                            // one '|'.
                            generalidades = "";
                            string[] lista = generalidadesTemp.Split('|');
                            for (int p = 0; p < lista.Length; p++)
                            {
                                // Skipping empty pieces here is what keeps an empty string from
                                // reaching Split('=') and the lookup of lista2[1].
                                if (lista[p] != "")
                                {
                                    string[] lista2 = lista[p].Split('=');
                                    // Every "version" pair is rewritten, so duplicates each
                                    // receive the file's version. For example, "a=1|version=9|" is
                                    // rebuilt as "a=1|version=1032|".
                                    if(lista2[0] == "version")
                                    {
                                        generalidades = generalidades + lista2[0] + "=" + myFileVersion + "|";
                                    }else{
                                        // A pair with an empty value such as "k=" is kept as "k=",
                                        // because Split still returns an empty second element for
                                        // it.
                                        generalidades = generalidades + lista2[0] + "=" + lista2[1] + "|";
                                    }
                                }
                            }
                        }
                    }
                    // Collapses the doubled separator that appending produces when the input
                    // already ended in '|'. For example, "a=1|" plus "|version=1032|" gives
                    // "a=1||version=1032|", which becomes "a=1|version=1032|".
                    generalidades = generalidades.Replace("||", "|");
                }

                // Marker files for every invoice are kept in this one folder.
                var pathaux = ruta + "\\webhook";

                // The folder is created on first use, so that the File.Exists checks and the
                // CreateText calls below always have a folder to work in.
                if (!Directory.Exists(pathaux))
                {
                    // Directory.CreateDirectory also creates any missing parent folders, so a ruta
                    // that does not exist yet is created together with webhook.
                    Directory.CreateDirectory(pathaux);
                }

                // Both stay empty when the header lacks the key. With encabezado "N/A", neither
                // key is found, so every such call shares the marker names Error_99_Factura_.txt,
                // Error_8_Factura_.txt and Error_01_Factura_.txt.
                string id_factura = "";
                string prefijo = "";

                // The header is scanned once here, before anything else is built, only to get
                // prefijo and id_factura. Those two values name the marker files. A pair without
                // '=' would fail at partidaslinea[1].
                var lineasencabezado = encabezado.Split('|');
                // This scan visits every piece, including the empty one after a trailing '|',
                // which the check below skips. The full header parse later stops one piece short
                // instead, so the two passes can see different pairs.
                for (int i = 0; i < lineasencabezado.Length; i++)
                {
                    if (lineasencabezado[i] != "")
                    {
                        // Only the key and the first value are used. For example, a pair
                        // "id_factura=7=8" gives id 7.
                        var partidaslinea = lineasencabezado[i].Split('=');
                        if (partidaslinea[0] == "id_factura")
                        {
                            // Unlike prefijo, id_factura is taken as is even when its value is
                            // "N/A". It is not trimmed here; trimming happens only where the
                            // marker names are built.
                            id_factura = partidaslinea[1];
                        }
                        else if (partidaslinea[0] == "prefijo" && partidaslinea[1] != "N/A")
                        {
                            // If a key appears twice, the later pair wins, because each match
                            // simply overwrites the variable.
                            prefijo = partidaslinea[1];
                        }
                    }
                }

                // Marker file names join the trimmed prefix and id with no separator between them.
                // For example, prefijo "FE" and id "101" give Error_99_Factura_FE101.txt. Because
                // of this, two invoices whose prefix and id join to the same text share the same
                // markers.
                var nombrearchivoError = "Error_99_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                // The three marker paths are computed once, before any check. The waiting and
                // processed markers written after the reply are named from the same prefix and id,
                // so they land on these same paths.
                var archivoError = pathaux + "\\" + nombrearchivoError;

                // Error_8 means the invoice is waiting. It is written when the service answers
                // with code 28 or 98, and it blocks resending only on the calendar day it was
                // written.
                var nombrearchivoError2 = "Error_8_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                var archivoError2 = pathaux + "\\" + nombrearchivoError2;


                // Error_01 means the invoice is already processed. It is written when the service
                // reports the invoice as processed or registered, and it blocks the invoice from
                // then on.
                var nombrearchivoError3 = "Error_01_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                var archivoError3 = pathaux + "\\" + nombrearchivoError3;

                // valorexcedio is a flag, not a count. 1 means a marker blocked the send, and
                // json_respuesta already holds the local error.
                int valorexcedio = 0;

                // The order of the checks sets precedence: exceeded, then waiting, then processed.
                // Only the first marker found decides the result.
                if (File.Exists(archivoError))
                {
                    // Error_99 is never deleted in this method. Once written, it ends every later
                    // call for this invoice here, before any object is built or any request is
                    // sent.
                    valorexcedio = 1;
                    Registro_Error RegErr = new Registro_Error();
                    RegErr.codigo_error = "99";
                    // The description names the invoice with the same trimmed prefix and id used
                    // in the file name, so the caller can see which marker stopped the send.
                    RegErr.descripcion_error = "Excedio Intentos - Factura_" + prefijo.Trim() + id_factura.Trim() + " Control belritro.dll";
                    RegErr.resultado = new Resultado[1];
                    RegErr.resultado[0] = new Resultado();
                    RegErr.resultado[0].propiedad = "";
                    RegErr.resultado[0].descripcion = "";
                    json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();
                }
                else if (File.Exists(archivoError2))
                {
                    // Only the calendar day of the marker's last write is compared, not the
                    // elapsed time. A marker written late in the evening stops being a block
                    // shortly after midnight.
                    System.DateTime lastModified = System.IO.File.GetLastWriteTime(archivoError2);
                    // DateTime.Today and GetLastWriteTime both use local time, so the comparison
                    // follows the machine's local calendar, not UTC.
                    System.DateTime TodayNow = System.DateTime.Today;

                    // Year, month and day are joined with month and day padded to two digits, so
                    // only equality with today's string is tested here.
                    string ret_lastModified = lastModified.Year.ToString() + lastModified.Month.ToString("00") + lastModified.Day.ToString("00");
                    // For example, a marker written this morning gives the same eight-character
                    // string as today, so the invoice waits. A marker from any earlier day gives a
                    // different string, so the marker is deleted and the send goes ahead.
                    string ret_TodayNow = TodayNow.Year.ToString() + TodayNow.Month.ToString("00") + TodayNow.Day.ToString("00");

                    if (ret_lastModified == ret_TodayNow)
                    {
                        valorexcedio = 1;
                        Registro_Error RegErr = new Registro_Error();
                        RegErr.codigo_error = "8";
                        RegErr.descripcion_error = "En Espera - Factura_" + prefijo.Trim() + id_factura.Trim() + " Control belritro.dll";
                        RegErr.resultado = new Resultado[1];
                        RegErr.resultado[0] = new Resultado();
                        RegErr.resultado[0].propiedad = "";
                        RegErr.resultado[0].descripcion = "";
                        json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();
                    }
                    else
                    {
                        // A waiting marker from an earlier day is removed and the invoice is sent
                        // again. Deleting it here means a new code 28 or 98 answer will write a
                        // fresh marker dated today.
                        System.IO.File.Delete(archivoError2);
                        // valorexcedio is already 0 on this path. Setting it again makes plain
                        // that the invoice goes on to be built and sent in this same call.
                        valorexcedio = 0;
                    }
                }
                else if (File.Exists(archivoError3))
                {
                    // Error_01 is checked last. An invoice that has both a waiting marker dated
                    // today and a processed marker therefore reports "8", not "1".
                    valorexcedio = 1;
                    Registro_Error RegErr = new Registro_Error();
                    RegErr.codigo_error = "1";
                    RegErr.descripcion_error = "Registro Procesado - Factura_" + prefijo.Trim() + id_factura.Trim() + " Control belritro.dll";
                    RegErr.resultado = new Resultado[1];
                    RegErr.resultado[0] = new Resultado();
                    RegErr.resultado[0].propiedad = "";
                    RegErr.resultado[0].descripcion = "";
                    json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();
                }

                // Every path above that sets valorexcedio has already filled json_respuesta, so
                // skipping this block returns that local record unchanged.
                if (valorexcedio == 0)
                {
                    // Any non-empty testid replaces the caller's URL with the fixed test endpoint.
                    // It also switches the request body to the variant that carries testSetId.
                    if (testid != "")
                    {
                        // In test mode the caller's urlp is discarded, and the address comes from
                        // urlServicio, a member of this class, applied to a fixed text. Without
                        // testid, the caller's urlp is used exactly as given.
                        urlp = urlServicio("https://servicios-habilitacion.example/api/vp/factura_nacional");
                    }

                    // Every nested object is created up front so the property assignments below
                    // never hit a null parent. A block marked "N/A" therefore still serializes as
                    // an object with default members, not as null.
                    Datafacvp factura = new Datafacvp();
                    factura.generalidades = new Generalidadesvp();
                    // facturas always has exactly one element, so every write below goes through
                    // facturas[0], and one call sends one invoice.
                    factura.facturas = new Facturasvp[1];
                    factura.facturas[0] = new Facturasvp();
                    factura.facturas[0].valor_factura = new Valor_Facturavp();
                    factura.facturas[0].encabezado = new Encabezadovp();
                    factura.facturas[0].cambio_de_moneda = new Cambio_De_Monedavp();
                    factura.facturas[0].informacion_adquiriente = new Informacion_Adquirientevp();
                    // RUT must exist before the purchaser block assigns resp_calidades_atributos
                    // and usuario_aduanero to it, because those lists are set on RUT directly.
                    factura.facturas[0].informacion_adquiriente.RUT = new rut();
                    factura.generalidades.notificacion = new Notificacion();
                    factura.generalidades.integrador = new Integrador();
                    // The CUFE and QR positions use the same Rg_coordenadas type but two separate
                    // instances, so their x, y and size values are set independently.
                    factura.generalidades.rg_px_cufe = new Rg_coordenadas();
                    factura.generalidades.rg_px_qr = new Rg_coordenadas();
                    // documento_referencia is created before the check below, so both the parsed
                    // branch and the default branch only assign its fields.
                    factura.facturas[0].documento_referencia = new Documento_Referencia();
                    // The reference-document block is '|'-separated pairs that end with a trailing
                    // '|'. The loop skips the last piece because of that trailing separator. For
                    // example, "fecha=X|tipo_documento=Y|" has three pieces, and only two are
                    // read.
                    if (documento_referencia != "N/A")
                    {
                        var linearefdocu = documento_referencia.Split('|');
                        for (int u = 0; u < linearefdocu.Length - 1; u++)
                        {
                            var linearefdocu_parts = linearefdocu[u].Split('=');
                            // Keys are compared exactly, including letter case, and an unknown key
                            // is ignored. The value index [1] is read only after a key has
                            // matched, so an unmatched piece without '=' causes no error.
                            if (linearefdocu_parts[0] == "fecha")
                            {
                                // fecha is copied as given, and no date format is checked. Only
                                // the default branch formats a date itself.
                                factura.facturas[0].documento_referencia.fecha = linearefdocu_parts[1];
                            }
                            else if (linearefdocu_parts[0] == "numero_documento")
                            {
                                factura.facturas[0].documento_referencia.numero_documento = linearefdocu_parts[1];
                            }
                            else if (linearefdocu_parts[0] == "tipo_documento")
                            {
                                factura.facturas[0].documento_referencia.tipo_documento = linearefdocu_parts[1];
                            }
                        }
                    }else {
                        // With no reference document, today's local date is sent with type "R1"
                        // and an empty document number.
                        DateTime now = DateTime.Now;
                        // DateTime.Now is local time. "yyyy-MM-dd" gives a four-digit year and a
                        // two-digit month and day, joined by '-'.
                        factura.facturas[0].documento_referencia.fecha = now.ToString("yyyy-MM-dd");
                        factura.facturas[0].documento_referencia.numero_documento = "";
                        factura.facturas[0].documento_referencia.tipo_documento = "R1";
                    }

                    // Same trailing-'|' format as the reference-document block.
                    if (cambio_de_moneda != "N/A")
                    {
                        var linearefcamb= cambio_de_moneda.Split('|');
                        for (int u = 0; u < linearefcamb.Length - 1; u++)
                        {
                            var linearefcamb_parts = linearefcamb[u].Split('=');
                            // A text without a trailing '|' loses its last pair. For example,
                            // "codigo=USD|valor_base_trm=4000" splits into two pieces, and only
                            // codigo is read.
                            if (linearefcamb_parts[0] == "codigo")
                            {
                                // The "COP" default applies only when the whole block is "N/A".
                                // When the block is given but lacks a codigo pair, the currency
                                // code stays at its default value rather than "COP".
                                factura.facturas[0].cambio_de_moneda.codigo = linearefcamb_parts[1];
                            }
                            else if (linearefcamb_parts[0] == "fecha_cambio")
                            {
                                factura.facturas[0].cambio_de_moneda.fecha_cambio = linearefcamb_parts[1];
                            }
                            else if (linearefcamb_parts[0] == "valor_base_trm")
                            {
                                factura.facturas[0].cambio_de_moneda.valor_base_trm = linearefcamb_parts[1];
                            }
                        }
                    }else {
                        // With no exchange block, the currency defaults to COP with base rate
                        // "0.00", dated today.
                        factura.facturas[0].cambio_de_moneda.codigo = "COP";
                        factura.facturas[0].cambio_de_moneda.valor_base_trm = "0.00";
                        DateTime now = DateTime.Now;
                        factura.facturas[0].cambio_de_moneda.fecha_cambio = now.ToString("yyyy-MM-dd");
                    }

                    // Surcharges are ';'-separated records, and each record is '|'-separated
                    // pairs. The array is sized Length - 1 because the text is expected to end
                    // with ';'. For example, "a=1|b=2;c=3;" yields two records.
                    if (recargos != "N/A"){
                        // An empty recargos is not treated as "N/A". "" splits into one piece,
                        // which makes a zero-length array, so an empty list is sent. A text
                        // without a final ';' also loses its last record; "a=1" alone gives no
                        // records.
                        var lineasrecargos = recargos.Split(';');
                        factura.facturas[0].recargos = new Recargos[lineasrecargos.Length - 1];
                        for (int i = 0; i < lineasrecargos.Length - 1; i++)
                        {
                            // Each record gets a fresh Recargos even when none of its pairs match.
                            // A record like "x=1;" therefore still adds an element with default
                            // values.
                            factura.facturas[0].recargos[i] = new Recargos();
                            // Unlike the outer list, every piece is read here, including a
                            // trailing empty one. An empty piece splits to a single element,
                            // matches no key, and is skipped.
                            var partidaslineavalor = lineasrecargos[i].Split('|');
                            // Every piece of the record is visited, so a record may end with '|'
                            // or not. "nombre_recargo=A|porcentaje_recargo=5" yields both values.
                            for (int z = 0; z < partidaslineavalor.Length; z++)
                            {
                                // Keys with no match, including empty pieces, fall through every
                                // branch and are ignored. The value index is read only inside a
                                // matched branch.
                                var subpartes = partidaslineavalor[z].Split('=');

                                if (subpartes[0] == "nombre_recargo")
                                {
                                    // A value of "N/A" leaves the property at its default rather
                                    // than setting it to the literal text.
                                    if(subpartes[1]!= "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].recargos[i].nombre_recargo = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            // Errors are appended to log.txt in the process's
                                            // current directory, not under ruta. Then continue
                                            // moves on to the next pair of the same record.
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                // A StreamWriter opened with append set to true
                                                // creates log.txt when it is missing and adds to it
                                                // otherwise. Each line names the block and the field
                                                // and carries the full exception text.
                                                sw.WriteLine("Error factura_nacional - recargos nombre_recargo -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                 
                                }
                                else if (subpartes[0] == "porcentaje_recargo")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Percentages and amounts are kept as the caller's
                                            // text, so their decimal separator and number of
                                            // decimals reach the JSON unchanged. No numeric check
                                            // is made here.
                                            factura.facturas[0].recargos[i].porcentaje_recargo = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - recargos porcentaje_recargo -" + ex);
                                            }
                                            continue;
                                        }
                                    }

                                }
                                else if (subpartes[0] == "valor_base_calculo_recargo")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].recargos[i].valor_base_calculo_recargo = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - recargos valor_base_calculo_recargo -" + ex);
                                            }
                                            continue;
                                        }
                                    }

                                }
                                else if (subpartes[0] == "valor_total_recargo")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].recargos[i].valor_total_recargo = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - recargos valor_total_recargo -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   
                                }
                            }
                        }
                    }

                    // Invoice-level retentions follow the same record layout as surcharges: ';'
                    // between records, '|' between pairs, and a trailing ';'.
                    if (retenciones != "N/A") {
                        var lineasretenciones = retenciones.Split(';');
                        // Invoice-level retentions use Retencion_Detalle, the same type as
                        // per-line retentions. Both are therefore read with the same four keys:
                        // codigo, porcentaje, valor_base and valor_retenido.
                        factura.facturas[0].retenciones = new Retencion_Detalle[lineasretenciones.Length - 1];
                        for (int i = 0; i < lineasretenciones.Length - 1; i++)
                        {
                            factura.facturas[0].retenciones[i] = new Retencion_Detalle();

                            var partidaslineavalor = lineasretenciones[i].Split('|');
                            // As with surcharges, every piece is read. A trailing '|' inside a
                            // record adds only an empty piece, which matches nothing.
                            for (int z = 0; z < partidaslineavalor.Length; z++)
                            {
                                var subpartes = partidaslineavalor[z].Split('=');
                                if (subpartes[0] == "codigo")
                                {
                                    // A literal "N/A" value leaves codigo unassigned here, whereas
                                    // the tax block below assigns 0 explicitly for the same input.
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            // codigo must be an integer. A non-numeric value
                                            // throws here, the exception is logged, and codigo
                                            // keeps its default.
                                            factura.facturas[0].retenciones[i].codigo = Convert.ToInt32(subpartes[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - retenciones codigo -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                  
                                }
                                else if (subpartes[0] == "porcentaje")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].retenciones[i].porcentaje = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - retenciones porcentaje -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   
                                }
                                else if (subpartes[0] == "valor_base")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].retenciones[i].valor_base = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - retenciones valor_base -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   
                                }
                                else if (subpartes[0] == "valor_retenido")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].retenciones[i].valor_retenido = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - retenciones valor_retenido -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   
                                }
                            }
                        }
                    }

                    // Discounts follow the same record layout: ';' between records, '|' between
                    // pairs, and a trailing ';'.
                    if(descuentos != "N/A")
                    {
                        // Only codigo_descuento is turned into an integer; percentage, base and
                        // total stay text.
                        var lineasdescuentos = descuentos.Split(';');
                        // The same counting rule as the other record lists applies. "a=1;b=2;"
                        // gives three pieces and so two Descuentos, while a text without the final
                        // ';' loses its last record.
                        factura.facturas[0].descuentos = new Descuentos[lineasdescuentos.Length - 1];
                        for (int i = 0; i < lineasdescuentos.Length - 1; i++)
                        {
                            // A Descuentos object exists for every record before its pairs are
                            // read, so a record with no known keys still adds an element with
                            // default values.
                            factura.facturas[0].descuentos[i] = new Descuentos();
                            var partidasdescuento = lineasdescuentos[i].Split('|');
                            for (int z = 0; z < partidasdescuento.Length; z++)
                            {
                                var subpartes = partidasdescuento[z].Split('=');

                                if (subpartes[0] == "codigo_descuento")
                                {
                                    // Convert.ToInt32 accepts an optional sign and surrounding
                                    // spaces but no decimals. "7" and " 7 " give 7. "7.0" or ""
                                    // throw FormatException, and a value beyond the Int32 range
                                    // throws OverflowException. In each failing case the exception
                                    // is logged.
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            // A non-numeric codigo_descuento is logged and left at
                                            // its default.
                                            factura.facturas[0].descuentos[i].codigo_descuento = Convert.ToInt32(subpartes[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - descuentos codigo_descuento -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                  
                                }
                                else if (subpartes[0] == "porcentaje_descuento")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].descuentos[i].porcentaje_descuento = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - descuentos porcentaje_descuento -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   
                                }
                                else if (subpartes[0] == "valor_base_calculo_descuento")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].descuentos[i].valor_base_calculo_descuento = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - descuentos valor_base_calculo_descuento -" + ex);
                                            }
                                            continue;
                                        }
                                       
                                    }
                                   
                                }
                                else if (subpartes[0] == "valor_total_descuento")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].descuentos[i].valor_total_descuento = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - descuentos valor_total_descuento -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }

                    // Even a caller's "N/A" reaches this block when the library file exists,
                    // because line 49 has already appended a version to it. The "N/A" piece then
                    // matches no key and is ignored.
                    if (generalidades != "N/A"){

                        // When the caller passed "" and the library file exists, generalidades
                        // stays "", because the version step skips an empty string. "" then splits
                        // into one empty piece, the loop reads nothing, and only the freshly
                        // created integrador and notificacion are sent.
                        var lineageneralidades = generalidades.Split('|');
                        // These replace the objects created at line 180, so only values parsed
                        // from this string end up in integrador and notificacion.
                        factura.generalidades.integrador = new Integrador();
                        factura.generalidades.notificacion = new Notificacion();
                        // The loop stops at Length - 1, which relies on generalidades ending in
                        // '|'. Lines 49, 61 and 63 guarantee that ending whenever the string was
                        // rebuilt.
                        for (int i = 0; i < lineageneralidades.Length - 1; i++)
                        {
                            // A matching key read without any '=' would make lineas_por_par[1] out
                            // of range. That lookup sits outside the try, so the exception leaves
                            // the method.
                            var lineas_por_par = lineageneralidades[i].Split('=');
                            // Each recognised key fills one field on its own, so the pairs may
                            // come in any order and any subset may be given. The rest stay at
                            // their defaults.
                            if (lineas_por_par[0] == "integrador_tipo")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // integrador.tipo and integrador.nombre are set from
                                        // separate keys on the integrador object created just
                                        // above this loop.
                                        factura.generalidades.integrador.tipo = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generelidades integrador tipo -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            
                            }
                            else if (lineas_por_par[0] == "integrador_nombre")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.integrador.nombre = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generelidades integrador nombre -" + ex);
                                        }
                                        continue;
                                    }
                                }
                             
                            }
                            else if (lineas_por_par[0] == "tipo_ambiente_dian")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // The environment value must be an integer. Otherwise it
                                        // is logged and left unset.
                                        factura.generalidades.tipo_ambiente_dian = Convert.ToInt32(lineas_por_par[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generelidades tipo_ambiente_dian -" + ex);
                                        }
                                        continue;
                                    }
                                }
                              
                            }
                            else if (lineas_por_par[0] == "version")
                            {

                                // version arrives here either from the caller or from the version
                                // step. A version text whose digits exceed the Int32 range throws
                                // OverflowException, is logged, and leaves version unset.
                                if (lineas_por_par[1] != "N/A")
                                {

                                    try
                                    {
                                        // This is where the dot-less file version from line 44 is
                                        // read back as an integer.
                                        factura.generalidades.version = Convert.ToInt32(lineas_por_par[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generelidades version -" + ex);
                                        }
                                        continue;
                                    }

                                }
                              
                            }
                            else if (lineas_por_par[0] == "identificador_transmision")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // identificador_transmision is copied as text, and its
                                        // form is not checked.
                                        factura.generalidades.identificador_transmision = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades identificador_transmision -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                
                            }
                            else if (lineas_por_par[0] == "rg_tipo")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // rg_tipo is copied as text. Only the "N/A" branch sets it
                                        // to an empty string.
                                        factura.generalidades.rg_tipo = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_tipo -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    // rg_tipo, rg_base_64 and con_copia are set to "" on "N/A"
                                    // rather than left at their defaults, so those fields are sent
                                    // as empty strings.
                                    factura.generalidades.rg_tipo = "";
                                }
                                    
                            }
                            else if (lineas_por_par[0] == "rg_base_64")
                            {
                                // Only a value other than "N/A" is passed to base64. On "N/A" the
                                // field is set to "" directly, so base64 never receives that
                                // literal.
                                if (lineas_por_par[1] != "N/A") {

                                    try
                                    {
                                        // The value is passed through base64(), a member of this
                                        // class, before it is stored.
                                        factura.generalidades.rg_base_64 = base64(lineas_por_par[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_base_64 -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                    factura.generalidades.rg_base_64 = "";
                            }
                            else if (lineas_por_par[0] == "rg_px_qr_x")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // QR and CUFE coordinates and sizes are kept as text, and
                                        // nothing here checks that they are numbers.
                                        factura.generalidades.rg_px_qr.x = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_x -" + ex);
                                        }
                                        continue;
                                    }
                                }
                               
                            }
                            else if (lineas_por_par[0] == "rg_px_qr_y")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.rg_px_qr.y = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_y -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                
                            }
                            else if (lineas_por_par[0] == "rg_px_qr_size")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // size is stored on the same QR coordinates object as x
                                        // and y, so a partial set of these keys still produces one
                                        // rg_px_qr object.
                                        factura.generalidades.rg_px_qr.size = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_qr_size -" + ex);
                                        }
                                        continue;
                                    }
                                }
                               
                            }
                            else if (lineas_por_par[0] == "rg_px_cufe_x")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.rg_px_cufe.x = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_x -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            }
                            else if (lineas_por_par[0] == "rg_px_cufe_y")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.rg_px_cufe.y = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_y -" + ex);
                                        }
                                        continue;
                                    }

                                }
                               
                            }
                            else if (lineas_por_par[0] == "rg_px_cufe_size")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.rg_px_cufe.size = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades rg_px_cufe_size -" + ex);
                                        }
                                        continue;
                                    }

                                }
                                
                            }else if (lineas_por_par[0] == "notificacion_es_automatico")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // es_automatico is copied as text, so the caller's
                                        // spelling of the flag reaches the JSON unchanged.
                                        factura.generalidades.notificacion.es_automatico = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades notificacion_es_automatico -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            }else if (lineas_por_par[0] == "notificacion_correo_obligado")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.notificacion.correo_obligado = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades notificacion_correo_obligado -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            }else if (lineas_por_par[0] == "asunto")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        // asunto and con_copia are stored on notificacion even
                                        // though their keys carry no "notificacion_" prefix.
                                        factura.generalidades.notificacion.asunto = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades asunto -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            }else if (lineas_por_par[0] == "con_copia")
                            {
                                if (lineas_por_par[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.generalidades.notificacion.con_copia = lineas_por_par[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - generalidades con_copia -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                    factura.generalidades.notificacion.con_copia = "";
                            }
                        }
                    }

                    // Invoice totals are '|'-separated pairs with a trailing '|', and all values
                    // are kept as strings. Fields from valor_base onward become "" on "N/A"; the
                    // first four keep their default.
                    if (valor_factura != "N/A") {
                        // A fresh Valor_Facturavp replaces the one made at the start, so fields
                        // absent from this text stay at their defaults.
                        factura.facturas[0].valor_factura = new Valor_Facturavp();
                        var lineasvalor_factura = valor_factura.Split('|');
                        // The last piece is skipped, so the block must end in '|'. For example,
                        // "valor_base=10|total_factura=12" reads only valor_base and leaves
                        // total_factura unset.
                        for (int i = 0; i < lineasvalor_factura.Length - 1; i++)
                        {
                            var partidaslineavalor = lineasvalor_factura[i].Split('=');
                            if (partidaslineavalor[0] == "valor_total_a_pagar")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_a_pagar = partidaslineavalor[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter w = new StreamWriter("log.txt", true))
                                        {
                                            // These first four cases log without continue. Since
                                            // the case is already the last statement of the
                                            // iteration, the effect is the same.
                                            w.WriteLine("Error factura_nacional - valor_factura  valor_total_a_pagar" + e.ToString());
                                        }
                                    }
                                }
                            
                            }
                            else if (partidaslineavalor[0] == "valor_total_reteica")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_reteica = partidaslineavalor[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter w = new StreamWriter("log.txt", true))
                                        {
                                            w.WriteLine("Error factura_nacional - valor_factura  valor_total_reteica" + e.ToString());
                                        }
                                    }

                                }
                            
                            }
                            else if (partidaslineavalor[0] == "valor_total_retefuente")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_retefuente = partidaslineavalor[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter w = new StreamWriter("log.txt", true))
                                        {
                                            w.WriteLine("Error factura_nacional - valor_factura  valor_total_retefuente" + e.ToString());
                                        }
                                    }

                                }
                               
                            }
                            else if (partidaslineavalor[0] == "valor_total_reteiva")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_reteiva = partidaslineavalor[1];
                                    }
                                    catch (Exception e)
                                    {
                                        using (StreamWriter w = new StreamWriter("log.txt", true))
                                        {
                                            w.WriteLine("Error factura_nacional - valor_factura  valor_total_reteiva" + e.ToString());
                                        }
                                    }

                                }
                               
                            }
                            else if (partidaslineavalor[0] == "valor_base_mas_impuestos")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_base_mas_impuestos = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_base_mas_impuestos -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                    
                            }
                            else if (partidaslineavalor[0] == "valor_base")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_base = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_base -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].valor_factura.valor_base = "";
                                }
                              
                            }
                            else if (partidaslineavalor[0] == "valor_base_calculo_impuestos")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_base_calculo_impuestos = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_base_calculo_impuestos -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].valor_factura.valor_base_calculo_impuestos = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "valor_anticipo")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_anticipo = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_anticipo -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].valor_factura.valor_anticipo = "";
                                }
                               
                            }
                            else if (partidaslineavalor[0] == "valor_descuento_total")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_descuento_total = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_descuento_total -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_descuento_total = "";
                            }
                            else if (partidaslineavalor[0] == "valor_total_recargos")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_recargos = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_recargos -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_total_recargos = "";
                            }
                            else if (partidaslineavalor[0] == "valor_total_impuesto_1")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_1 = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_total_impuesto_1 = "";
                            }
                            else if (partidaslineavalor[0] == "valor_total_impuesto_2")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_2 = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_2 -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_total_impuesto_2 = "";
                            }
                            else if (partidaslineavalor[0] == "valor_total_impuesto_3")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_3 = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_3 -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_total_impuesto_3 = "";
                            }
                            else if (partidaslineavalor[0] == "valor_total_impuesto_4")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_4 = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_4 -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.valor_total_impuesto_4 = "";
                            }
                            else if (partidaslineavalor[0] == "total_factura")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].valor_factura.total_factura = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                           sw.WriteLine("Error factura_nacional - valor_factura total_factura -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                    factura.facturas[0].valor_factura.total_factura = "";
                            }
                        }
                    }

                    // Taxes follow the ';' record and '|' pair layout with a trailing ';'. On
                    // "N/A", codigo_impuesto becomes 0 and the string fields become "".
                    if(impuestos != "N/A") {
                        // Records are built as in the other lists. An empty impuestos sends a
                        // zero-length array rather than leaving the property unassigned.
                        var lineasimpuestos = impuestos.Split(';');
                        factura.facturas[0].impuestos = new Impuestos[lineasimpuestos.Length - 1];
                        for (int i = 0; i < lineasimpuestos.Length - 1; i++)
                        {
                            factura.facturas[0].impuestos[i] = new Impuestos();
                            // Every piece of a tax record is read, so a trailing '|' inside the
                            // record is harmless.
                            var impuestosl = lineasimpuestos[i].Split('|');
                            for (int z = 0; z < impuestosl.Length; z++)
                            {
                                var subpartes = impuestosl[z].Split('=');
                                if (subpartes[0] == "codigo_impuesto")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            // codigo_impuesto is parsed as an integer, so "01"
                                            // gives 1, and leading zeros in the caller's code are
                                            // not sent.
                                            factura.facturas[0].impuestos[i].codigo_impuesto = Convert.ToInt32(subpartes[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - impuestos codigo_impuesto -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                        factura.facturas[0].impuestos[i].codigo_impuesto = 0;
                                       
                                }
                                else if (subpartes[0] == "porcentaje_impuesto")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].impuestos[i].porcentaje_impuesto = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - impuestos porcentaje_impuesto -" + ex);
                                            }
                                            continue;

                                        }
                                    }
                                    else
                                        factura.facturas[0].impuestos[i].porcentaje_impuesto = "";
                                }
                                else if (subpartes[0] == "valor_base_calculo_impuesto")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].impuestos[i].valor_base_calculo_impuesto = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - impuestos valor_base_calculo_impuesto -" + ex);
                                            }
                                            continue;

                                        }
                                    }
                                    else
                                        factura.facturas[0].impuestos[i].valor_base_calculo_impuesto = "";
                                    
                                }
                                else if (subpartes[0] == "valor_total_impuesto")
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].impuestos[i].valor_total_impuesto = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - impuestos valor_total_impuesto -" + ex);
                                            }
                                            continue;

                                        }
                                    }
                                    else
                                        factura.facturas[0].impuestos[i].valor_total_impuesto = "";
                                }
                            }
                        }
                    }

                    //encabezado
                    if (encabezado != "N/A")
                    {
                        // This replaces the header object created at line 176.
                        factura.facturas[0].encabezado = new Encabezadovp();
                        // Notes are read only inside the header branch. With encabezado "N/A", the
                        // notes are ignored and nota is never set.
                        if (notas != "N/A") {
                            // Notes are ';'-separated entries, and each entry is '|'-separated
                            // "name:value" parts ending in '|'. The entries are gathered into one
                            // JSON-like string with single quotes, for example "a:1|b:2|;c:3|;"
                            // becomes "{'a':'1','b':'2','c':'3'}".
                            var lineasnotas = notas.Split(';');
                            // nota always has one element. cadena_a_concatenar is declared outside
                            // the entry loop, so each entry rewrites nota[0] with every part
                            // gathered so far, and after the last entry nota[0] holds all of them.
                            factura.facturas[0].encabezado.nota = new string[1];
                            factura.facturas[0].encabezado.nota[0] = "";
                            var cadena_a_concatenar = "";
                            // The piece after the final ';' is skipped, so notes without a closing
                            // ';' lose their last entry. "a:1|" alone yields no note text, and
                            // nota[0] stays "".
                            for (int i = 0; i < lineasnotas.Length - 1; i++)
                            {
                                var partidaslineas = lineasnotas[i].Split('|');
                                
                                Cadena NuevaCadena = new Cadena();
                                NuevaCadena.Relleno = "";
                                // Each entry first resets nota[0] to Relleno, which was just set
                                // to "", before the merged text is written back into it.
                                factura.facturas[0].encabezado.nota[0] = NuevaCadena.Relleno;


                                var linea_auxiliar = "";
                                var totalconcatenado = "";
                                // Within an entry the last '|'-piece is skipped, so each part must
                                // be closed by '|'. For example, "a:1|b:2" reads only a:1.
                                for (int z = 0; z < partidaslineas.Length - 1; z++)
                                {
                                    // Only the first ':' separates name from value.
                                    var lineaesplit = partidaslineas[z].Split(new[] { ':' }, 2);
                                    // Single quotes are added around name and value without
                                    // escaping, so a quote inside a value is copied as is. A part
                                    // such as "hora:10:30" gives "'hora':'10:30'". A part with no
                                    // ':' would make lineaesplit[1] out of range.
                                    linea_auxiliar = "'" + lineaesplit[0] + "':'" + lineaesplit[1] + "'";
                                    cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                                }
                                Cadena NuevaCadena1 = new Cadena();
                                // TrimEnd drops the final comma. Entries with no parts so far
                                // leave cadena_a_concatenar empty, and give "{}".
                                totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                                factura.facturas[0].encabezado.nota[0] = totalconcatenado;
                                
                                // "<pyc>" stands in for ';' inside notes, because a literal ';'
                                // would have split the note list. It is turned back into ';' only
                                // after splitting.
                                factura.facturas[0].encabezado.nota[0] = factura.facturas[0].encabezado.nota[0].Replace("<pyc>", ";");
                            }
                        }else{
                            // With no notes, one empty note is still sent, so that nota is never
                            // null or empty.
                            factura.facturas[0].encabezado.nota = new string[1];
                            // Both branches leave nota as a one-element array; here its only
                            // element is the empty Relleno text.
                            factura.facturas[0].encabezado.nota[0] = "";
                            Cadena NuevaCadena = new Cadena();
                            NuevaCadena.Relleno = "";
                            factura.facturas[0].encabezado.nota[0] = NuevaCadena.Relleno;
                            OtrosNotas otros = new OtrosNotas();
                        }

                        // The header is parsed again in full here. The first pass only took
                        // id_factura and prefijo for the marker names.
                        lineasencabezado = encabezado.Split('|');
                        // This pass stops one piece short, while the first scan read every piece.
                        // For example, with "prefijo=FE|id_factura=101" and no trailing '|', the
                        // markers use FE101 but the header object gets only prefijo.
                        for (int i = 0; i < lineasencabezado.Length-1; i++)
                        {
                            var partidaslinea = lineasencabezado[i].Split('=');
                            // Each recognised key is assigned on its own, so the order of pairs
                            // does not matter, and a key given twice keeps its later value.
                            if (partidaslinea[0] == "id_factura")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        // id_factura is copied here without Trim, so spaces around
                                        // it reach the JSON, while the marker names use the
                                        // trimmed form.
                                        factura.facturas[0].encabezado.id_factura = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                           sw.WriteLine("Error factura_nacional - encabezado id_factura -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    // An "N/A" id is sent as "" in the JSON, while the first scan
                                    // kept "N/A" as id_factura for the marker names.
                                    factura.facturas[0].encabezado.id_factura = "";
                                }
                            }else if (partidaslinea[0] == "fecha"){

                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        // fecha and hora are sent exactly as the caller wrote
                                        // them; no date or time format is checked here.
                                        factura.facturas[0].encabezado.fecha = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado fecha -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.fecha = "";
                                }
                                   
                            } else if (partidaslinea[0] == "hora")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.hora = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado hora -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.hora = "";
                                }
                                   
                            }else if (partidaslinea[0] == "moneda")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.moneda = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado moneda -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.moneda = "";
                                }
                            }else if (partidaslinea[0] == "tipo_factura")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        // tipo_factura and the payment fields must be integer
                                        // text. On failure the error is logged, and the field
                                        // keeps the default of the fresh header object.
                                        factura.facturas[0].encabezado.tipo_factura = Convert.ToInt32(partidaslinea[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado tipo_factura -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    // An "N/A" invoice type is sent as 0.
                                    factura.facturas[0].encabezado.tipo_factura = 0;
                                }
                            }else if (partidaslinea[0] == "metodo_de_pago")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        // metodo_de_pago has no "N/A" branch, so "N/A" leaves it
                                        // at its default. tipo_factura, by contrast, is set to 0
                                        // on "N/A".
                                        factura.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(partidaslinea[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado tipo_factura -" + ex);
                                        }
                                        continue;
                                    }
                                }
                            }
                            else if (partidaslinea[0] == "tipo_de_pago")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(partidaslinea[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    // A missing payment type is sent as 41 rather than left at its
                                    // default.
                                    factura.facturas[0].encabezado.tipo_de_pago = 41;
                                }
                            }
                            else if (partidaslinea[0] == "identificador_de_pago")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.identificador_de_pago = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado tipo_de_pago -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.identificador_de_pago = "";
                                }
                            }
                            else if (partidaslinea[0] == "numero_resolucion_facturacion")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.numero_resolucion_facturacion = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado numero_resolucion_facturacion -" + ex);
                                        }
                                        continue;
                                    }

                                }
                                else
                                {
                                    factura.facturas[0].encabezado.numero_resolucion_facturacion = "";
                                }
                            }else if (partidaslinea[0] == "fecha_vencimiento")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.fecha_vencimiento = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                           sw.WriteLine("Error factura_nacional - encabezado fecha_vencimiento -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.fecha_vencimiento = "";
                                }
                            }else if (partidaslinea[0] == "numero_orden")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].encabezado.numero_orden = partidaslinea[1];
                                        // numero_orden may carry ';' encoded as "<pyc>", for the
                                        // same reason as the notes.
                                        factura.facturas[0].encabezado.numero_orden = factura.facturas[0].encabezado.numero_orden.Replace("<pyc>", ";");
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado numero_orden -" + ex);
                                        }
                                        continue;
                                    }
                                }
                                else
                                {
                                    factura.facturas[0].encabezado.numero_orden = "";
                                }
                            }else if (partidaslinea[0] == "prefijo")
                            {
                                if (partidaslinea[1] != "N/A")
                                {
                                    try
                                    {
                                        // The prefix sent here is not trimmed, while the marker
                                        // names trim it. "FE " is therefore sent as "FE " but
                                        // names its markers with FE.
                                        factura.facturas[0].encabezado.prefijo = partidaslinea[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - encabezado prefijo -" + ex);
                                        }
                                        continue;
                                    }
                                }else
                                {
                                    factura.facturas[0].encabezado.prefijo = "";
                                }
                            }
                        }
                    }

                    //informacion adquiriente
                    if (informacion_adquiriente != "N/A") {
                        
                        // Responsibility codes are plain '|'-separated values ending in '|', with
                        // no "key=". Each piece is copied as is. On "N/A", a single empty string
                        // is sent instead of an empty array.
                        if(resp_calidades_atributos != "N/A"){
                            // Each piece is copied without splitting on '='. "A|B|" gives
                            // ["A","B"], "" gives an empty array, and "A|B" without the final '|'
                            // gives only ["A"].
                            var lineaResp_Calidades_Atribu = resp_calidades_atributos.Split('|');
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[lineaResp_Calidades_Atribu.Length-1];
                            for(int v = 0; v < lineaResp_Calidades_Atribu.Length-1;v++)
                            {
                                factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[v] = lineaResp_Calidades_Atribu[v];
                            }
                        }else{
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[1];
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0]="";
                        }

                        // Customs-user codes use the same plain '|'-separated list format as the
                        // responsibility codes, with the same single-empty-string default.
                        if(usuario_aduanero != "N/A"){
                            // An empty usuario_aduanero gives a zero-length array, unlike "N/A",
                            // which gives one empty string.
                            var UsuAduanero = usuario_aduanero.Split('|');
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[UsuAduanero.Length-1];
                            for(int v = 0; v < UsuAduanero.Length-1;v++)
                            {
                                factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[v] = UsuAduanero[v];
                            }
                        }else{
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[1];
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0]="";
                        }

                        // The name block is read in full, including a trailing empty piece, which
                        // matches no key. If nombre is "N/A", the nombre object is never created
                        // and stays at its default.
                        if(nombre != "N/A"){
                            var partidasnombre = nombre.Split('|');
                            // Nombre is created only when a name text is supplied. razon_social
                            // and the personal name parts can be mixed in one text, and each is
                            // kept if present.
                            factura.facturas[0].informacion_adquiriente.nombre = new Nombre();
                            for (int z = 0; z < partidasnombre.Length; z++)
                            {
                                // A name containing '=' is cut at it. For example,
                                // "razon_social=A=B" sends "A".
                                var subpartes = partidasnombre[z].Split('=');
                                if(subpartes[0] == "razon_social" )
                                {
                                    if (subpartes[1] != "N/A") {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.razon_social = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - informacion_adquiriente razon_social -" + ex);
                                            }
                                            continue;
                                        }
                                    }else{
                                        // On "N/A" each name part becomes "", so a Nombre that
                                        // exists never carries the literal text.
                                        factura.facturas[0].informacion_adquiriente.nombre.razon_social ="";
                                    }
                                     
                                }
                                else if(subpartes[0] == "primer_nombre" )
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - informacion_adquiriente primer_nombre -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = "";
                                    }
                                   
                                }
                                else if(subpartes[0] == "segundo_nombre" )
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - informacion_adquiriente segundo_nombre -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = "";
                                    }
                                    
                                }
                                else if(subpartes[0] == "apellido" )
                                {
                                    if (subpartes[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.apellido = subpartes[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - informacion_adquiriente apellido -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre.apellido = "";
                                    }
                                        

                                }
                            }
                        }
                       

                        // Purchaser fields are '|'-separated pairs with a trailing '|'. This whole
                        // purchaser section is skipped when informacion_adquiriente is "N/A",
                        // including the RUT lists and nombre.
                        var lineasinformacion_adquiriente = informacion_adquiriente.Split('|');

                        // The purchaser pairs are read after the RUT lists and the name. Those
                        // writes touch different members, so none of them depends on the order of
                        // pairs in this text.
                        for (int i = 0; i < lineasinformacion_adquiriente.Length - 1; i++)
                        {
                            var partidaslineavalor = lineasinformacion_adquiriente[i].Split('=');

                            if (partidaslineavalor[0] == "tipo_contribuyente")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        // The three type codes are integers. "N/A" sets 0, and
                                        // text that is not an integer is logged and left at the
                                        // default of the fresh purchaser object.
                                        factura.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(partidaslineavalor[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - valor_factura valor_total_impuesto_1 -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.tipo_contribuyente = 0;
                                }
                            }
                            else if (partidaslineavalor[0] == "tipo_regimen")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {

                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(partidaslineavalor[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente tipo_regimen -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.tipo_regimen = 0;
                                }
                            }
                            else if (partidaslineavalor[0] == "tipo_identificacion")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(partidaslineavalor[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente tipo_identificacion -" + ex);
                                        }
                                        continue;
                                    }

                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.tipo_identificacion = 0;
                                }
                            }
                            else if (partidaslineavalor[0] == "identificacion")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.identificacion = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente identificacion -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    // A missing identification is sent as the string "0", not as
                                    // an empty string.
                                    factura.facturas[0].informacion_adquiriente.identificacion = "0";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "correo_electronico")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        // Email and phone are copied as text, and their format is
                                        // not checked.
                                        factura.facturas[0].informacion_adquiriente.correo_electronico = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente correo_electronico -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.correo_electronico = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "numero_movil")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.numero_movil = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente numero_movil -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.numero_movil = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "nombre_ciudad")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_ciudad = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre ciudad -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre_ciudad = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "nombre_departamento")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_departamento = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre_departamento -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre_departamento = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "nombre_pais")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_pais = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente nombre pais -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.nombre_pais = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "departamento")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        // departamento and nombre_departamento, and likewise
                                        // ciudad and nombre_ciudad, are separate keys filled
                                        // independently; neither is derived from the other.
                                        factura.facturas[0].informacion_adquiriente.departamento = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente departamento -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.departamento = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "zona")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.zona = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente zona -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.zona = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "ciudad")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.ciudad = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente ciudad -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.ciudad = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "direccion")
                            {
                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.direccion = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente direccion -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.direccion = "";
                                }
                                   
                            }
                            else if (partidaslineavalor[0] == "pais")
                            {

                                if (partidaslineavalor[1] != "N/A")
                                {
                                    try
                                    {
                                        factura.facturas[0].informacion_adquiriente.pais = partidaslineavalor[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error factura_nacional - informacion_adquiriente pais -" + ex);
                                        }
                                        continue;

                                    }
                                }
                                else
                                {
                                    factura.facturas[0].informacion_adquiriente.pais = "";
                                }
                                   
                            }
                        }
                    }

                    //detalle linea factura
                    if(detalle_factura != "N/A") {
                        // Detail lines are ';'-separated records ending in ';'.
                        // retenciones_detalle is split the same way and matched to the lines by
                        // position; a line with no group of its own (N/A, or fewer groups than
                        // lines) gets no retentions. Within a group, each retention ends with '!'.
                        var lineasdetalle_factura = detalle_factura.Split(';');
                        // retenciones_detalle is split even when only the detail lines are given.
                        // "N/A" splits into a single group "N/A", which holds no '!', so the first
                        // line gets no retentions.
                        var lineasdetalle_factura_secundario = retenciones_detalle.Split(';');
                        // The line array is sized from the ';' count. "a=1;b=2;" gives two lines,
                        // and a text without the final ';' drops its last line.
                        factura.facturas[0].detalle_factura = new Detalle_Facturavp[lineasdetalle_factura.Length - 1];

                        for (int i = 0; i < lineasdetalle_factura.Length - 1; i++)
                        {
                            factura.facturas[0].detalle_factura[i] = new Detalle_Facturavp();

                            var lineasdetalle_secundariael1 = (i < lineasdetalle_factura_secundario.Length ? lineasdetalle_factura_secundario[i] : "").Split('!');
                            // The retention array is sized Length - 1 because every retention in a
                            // group is terminated by '!'. For example, "codigo=1|porcentaje=2!"
                            // yields one retention, and "" yields none.
                            factura.facturas[0].detalle_factura[i].retenciones_detalle = new Retencion_Detalle[lineasdetalle_secundariael1.Length - 1];

                            for (int x = 0; x < lineasdetalle_secundariael1.Length - 1; x++)
                            {
                                factura.facturas[0].detalle_factura[i].retenciones_detalle[x] = new Retencion_Detalle();

                                // The pairs of each retention are split by '|', and every piece is
                                // read, so a trailing '|' before '!' is harmless.
                                var partidaslineavalor_secundario = lineasdetalle_secundariael1[x].Split('|');
                                for (int z = 0; z < partidaslineavalor_secundario.Length; z++)
                                {
                                    var subpartesv = partidaslineavalor_secundario[z].Split('=');

                                    // codigo is the only retention field parsed as an integer;
                                    // percentages and amounts are copied as text.
                                    if (subpartesv[0] == "codigo")
                                    {
                                        if (subpartesv[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].retenciones_detalle[x].codigo = Convert.ToInt32(subpartesv[1]);
                                            }
                                            catch (Exception ex)
                                            {
                                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                {
                                                    sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles codigo  -" + ex);
                                                }
                                                continue;
                                            }
                                           
                                        }
                                       
                                    }
                                    else if (subpartesv[0] == "porcentaje")
                                    {
                                        if (subpartesv[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].retenciones_detalle[x].porcentaje = subpartesv[1];
                                            }
                                            catch (Exception ex)
                                            {
                                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                {
                                                    sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles porcentaje  -" + ex);
                                                }
                                                continue;
                                            }
                                        }
                                      
                                    }
                                    else if (subpartesv[0] == "valor_base")
                                    {
                                        if (subpartesv[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].retenciones_detalle[x].valor_base = subpartesv[1];
                                            }
                                            catch (Exception ex)
                                            {
                                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                {
                                                    sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor base  -" + ex);
                                                }
                                                continue;
                                            }
                                        }
                                  
                                    }
                                    else if (subpartesv[0] == "valor_retenido")
                                    {
                                        if (subpartesv[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].retenciones_detalle[x].valor_retenido = subpartesv[1];
                                            }
                                            catch (Exception ex)
                                            {
                                                using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                {
                                                    sw.WriteLine("Error factura_nacional - detalle_factura retenciones_detalles valor retenido  -" + ex);
                                                }
                                                continue;
                                            }
                                        }
                                  
                                    }
                                }
                            }
                        }

                        // This second pass over the same lines fills in the scalar fields. It
                        // creates the five nested objects first, so the prefixed keys such as
                        // valores_unitarios_... always have a parent to write into.
                        for (int i = 0; i < lineasdetalle_factura.Length - 1; i++)
                        {
                            factura.facturas[0].detalle_factura[i].valores_unitarios = new Valores_Unitariosvp();
                            factura.facturas[0].detalle_factura[i].impuestos_detalle = new Impuestos_Detalle();
                            factura.facturas[0].detalle_factura[i].cargo_descuento = new Cargo_Descuento();
                            factura.facturas[0].detalle_factura[i].regalo = new Regalo();
                            factura.facturas[0].detalle_factura[i].codificacion_estandar = new Codificacion_Estandar();

                            // Unlike the header, every piece of a line is read, so a line may end
                            // with '|' or not. "cantidad=1|valor_unitario=5" yields both values.
                            var lineasdetalle_secundario = lineasdetalle_factura[i].Split('|');
                            for (int z = 0; z < lineasdetalle_secundario.Length; z++)
                            {
                                var partidas = lineasdetalle_secundario[z].Split('=');
                                // Keys are matched in full, so prefixed keys such as
                                // impuestos_detalle_codigo_impuesto never collide with the
                                // invoice-level codigo_impuesto.
                                if (partidas[0] == "marca")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].marca = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura marca  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].marca = "";
                                    }
                                        
                                }
                                else if (partidas[0] == "modelo")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].modelo = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura modelo  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].modelo = "";
                                    }
                                        
                                }
                                else if (partidas[0] == "cod_grupo_bien_servicio")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // cod_grupo_bien_servicio is the only code in
                                            // codificacion_estandar parsed as an integer; the
                                            // segment and item codes stay text.
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // A missing product group code is sent as 999.
                                        factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = 999;
                                    }
                                    

                                }
                                else if (partidas[0] == "nombre_grupo_bien_servicio")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = "";
                                    }
                                        

                                }
                                else if (partidas[0] == "cod_segmento_bien_servicio")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The segment code is text, so a leading zero is kept,
                                            // unlike cod_grupo_bien_servicio.
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = "";
                                    }
                                        

                                }
                                else if (partidas[0] == "cod_bien_servicio")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = "";
                                    }
                                        

                                }
                                else if (partidas[0] == "valor_total_detalle_con_cargo_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_total_detalle_con_cargo_descuento has no "N/A"
                                            // branch, so "N/A" leaves it at its default rather
                                            // than setting "".
                                            factura.facturas[0].detalle_factura[i].valor_total_detalle_con_cargo_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_total_detalle_con_cargo_descuento  -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                    
                                }
                                else if (partidas[0] == "valores_unitarios_valor_a_pagar")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The valores_unitarios keys are stored without their
                                            // prefix. For example, valores_unitarios_valor_a_pagar
                                            // fills valores_unitarios.valor_a_pagar.
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_a_pagar = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_a_pagar  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_reteica")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_reteica = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_reteica  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_retefuente")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_retefuente = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_retefuente  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_reteiva")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_reteiva = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_reteiva  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                        
                                }
                                else if (partidas[0] == "valores_unitarios_valor_impuesto_4")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_4 = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_4  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_impuesto_3")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_3 = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_3  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_impuesto_2")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_2 = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_2  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_impuesto_1")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_1 = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_1  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                        
                                }
                                else if (partidas[0] == "valores_unitarios_valor_con_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_con_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_con_descuento  -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                       
                                }
                                else if (partidas[0] == "valores_unitarios_valor_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valores_unitarios.valor_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_descuento  -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                        
                                }
                                else if (partidas[0] == "impuestos_detalle_valor_impuesto")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].impuestos_detalle.valor_impuesto = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_impuesto -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                       
                                }
                                else if (partidas[0] == "impuestos_detalle_valor_base_impuesto")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].impuestos_detalle.valor_base_impuesto = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                        
                                }
                                else if (partidas[0] == "impuestos_detalle_porcentaje_impuesto")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].impuestos_detalle.porcentaje_impuesto = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                        
                                }
                                else if (partidas[0] == "impuestos_detalle_codigo_impuesto")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The line's tax code is parsed as an integer, so "01"
                                            // becomes 1, the same rule as the invoice-level tax
                                            // code.
                                            factura.facturas[0].detalle_factura[i].impuestos_detalle.codigo_impuesto = Convert.ToInt32(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura codigo_impuesto -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                        
                                }
                                else if (partidas[0] == "cargo_descuento_valor_cargo_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The three cargo_descuento amounts are kept as text;
                                            // only es_descuento below is converted.
                                            factura.facturas[0].detalle_factura[i].cargo_descuento.valor_cargo_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_cargo_descuento -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                       
                                }
                                else if (partidas[0] == "cargo_descuento_valor_base_cargo_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].cargo_descuento.valor_base_cargo_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_base_cargo_descuento -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                        
                                }
                                else if (partidas[0] == "cargo_descuento_porcentaje_cargo_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].cargo_descuento.porcentaje_cargo_descuento = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura porcentaje_cargo_descuento -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                        
                                }
                                else if (partidas[0] == "cargo_descuento_es_descuento")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // es_descuento and es_regalo go through
                                            // Convert.ToBoolean, so they accept only "True" or
                                            // "False" in any letter case. Anything else is logged
                                            // and leaves the property false.
                                            factura.facturas[0].detalle_factura[i].cargo_descuento.es_descuento = Convert.ToBoolean(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura es_descuento -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                       
                                }
                                else if (partidas[0] == "regalo_precio_referencia")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].regalo.precio_referencia = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura precio_referencia -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                       
                                }
                                else if (partidas[0] == "regalo_cod_precio_referencia")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // cod_precio_referencia must be integer text. Other
                                            // text is logged, and the field keeps its default.
                                            factura.facturas[0].detalle_factura[i].regalo.cod_precio_referencia = Convert.ToInt32(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura cod_precio_referencia -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                       
                                }
                                else if (partidas[0] == "regalo_es_regalo")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].regalo.es_regalo = Convert.ToBoolean(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura regalo_es_regalo -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                        
                                }
                                else if (partidas[0] == "numero_linea")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // numero_linea is not checked against the line's
                                            // position, so the caller's numbering is sent as
                                            // given. "N/A" sends 0.
                                            factura.facturas[0].detalle_factura[i].numero_linea = Convert.ToInt32(partidas[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura numero_linea -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   else
                                    {
                                        factura.facturas[0].detalle_factura[i].numero_linea = 0;
                                    }
                                       
                                }
                                else if (partidas[0] == "cantidad")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Quantity is the only decimal parsed numerically. The
                                            // '.' in the input is replaced with SeparadorDecimal
                                            // before decimal.Parse, so that parsing follows that
                                            // separator rather than a fixed '.'. For example, with
                                            // "," as the separator, "2.5" is parsed from "2,5".
                                            factura.facturas[0].detalle_factura[i].cantidad = decimal.Parse(partidas[1].Replace(".", SeparadorDecimal));
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura cantidad -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                   else
                                    {
                                        // On "N/A" the quantity is set to 0, so the line is sent
                                        // with a zero quantity rather than without one.
                                        factura.facturas[0].detalle_factura[i].cantidad = 0;
                                    }

                                }
                                else if (partidas[0] == "unidad_de_cantidad")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].unidad_de_cantidad = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura unidad_de_cantidad -" + ex);
                                            }
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].unidad_de_cantidad = "";
                                    }
                                        
                                }
                                else if (partidas[0] == "valor_unitario")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].detalle_factura[i].valor_unitario = partidas[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor_unitario -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].valor_unitario = "";
                                    }

                                }
                                else if (partidas[0] == "descripcion")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        // The description is taken from the second '='-part only,
                                        // so any '=' inside a description cuts it off there.
                                        var partidasDescr = partidas[1];
                                        try{
                                            // Description placeholders are expanded before
                                            // sending: "<inicio>" becomes " ~|~~|~ ",
                                            // "<intercalado>" and "~*~" become " ~|~ ", and
                                            // "<salto>" becomes a CRLF line break. A literal '|'
                                            // or ';' could not appear in the input, because those
                                            // characters split the fields.
                                            factura.facturas[0].detalle_factura[i].descripcion = partidasDescr.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                                        }catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura descripion -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].descripcion = "";
                                    }

                                }
                                else if (partidas[0] == "valor_total_detalle")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try{
                                            factura.facturas[0].detalle_factura[i].valor_total_detalle = partidas[1];
                                        }catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura valor total detalle -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].valor_total_detalle = "";
                                    }

                                }
                                else if (partidas[0] == "nota_detalle")
                                {
                                    if (partidas[1] != "N/A")
                                    {
                                        try{
                                            factura.facturas[0].detalle_factura[i].nota_detalle = partidas[1];
                                        }catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + ex);
                                            }
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].detalle_factura[i].nota_detalle = "";
                                    }
                                       
                                }
                            }
                        }
                    }

                    // datos is the exact text inserted into the request body and written to
                    // json.json, so that file shows what was sent with this call.
                    var datos = JsonConvert.SerializeObject(factura).Trim();
                    // The serialized invoice overwrites json.json in the current directory on
                    // every send, so only the most recent request is kept there.
                    using (StreamWriter w = new StreamWriter("json.json", false))
                    {
                        //Solo para colocar el archivo en el diagnostico del server
                        w.WriteLine(datos);
                    }

                    // The token is sent as a Bearer authorization header, with the leading space
                    // kept as written.
                    var auth = " Bearer " + token;

                    //API DIAN V2.1 PARAMETROS

                    var client = new RestClient(urlp);

                    // The request targets urlp itself, with no resource path added, and it is
                    // always a POST.
                    var request = new RestRequest(Method.POST);

                    // The accept header asks for a JSON reply, which the marker logic below
                    // parses.
                    request.AddHeader("accept", "application/json");
                    request.AddHeader("authorization", auth);
                    // The multipart body is written by hand with a fixed boundary. The words
                    // "factura" and "documentoobligado" are placeholders replaced by the JSON and
                    // the obligated-party document on line 2914. Replace acts on the whole body,
                    // so the placeholders must not appear anywhere else in the template.
                    var body = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";

                    // The JSON is inserted first, so the later Replace of "documentoobligado" also
                    // scans the invoice JSON. The template itself holds each placeholder once.
                    body = body.Replace("factura", datos).Replace("documentoobligado", documento_obligado);

                    // Without testid, the body carries two parts, documento_obligado and data.
                    // With testid, a third part named testSetId is added.
                    if (testid == "")
                    {
                        // For a RequestBody parameter, RestSharp uses the parameter name as the
                        // Content-Type, which is how the boundary reaches the server.
                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", body, ParameterType.RequestBody);
                    }
                    else
                    {
                        var body_2 = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";

                        // TESTID is replaced last, after the JSON and the document are inserted,
                        // so that Replace also acts on the whole text.
                        body_2 = body_2.Replace("factura", datos).Replace("documentoobligado", documento_obligado).Replace("TESTID", testid);

                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", body_2, ParameterType.RequestBody);

                    }

                    try
                    {
                        // Only a thrown exception reaches the catch below. A non-success HTTP
                        // status still returns normally, and its body is handled like any other
                        // answer.
                        IRestResponse response = client.Execute(request);
                        // Content holds the raw reply text whatever the status code, so an error
                        // page from the server also lands in json_respuesta.
                        json_respuesta = response.Content.ToString();

                    }
                    catch (Exception ex)
                    {
                        // Exceptions are appended to ErrorDll.json in the current directory.
                        // json_respuesta then stays "", so the marker logic below does nothing and
                        // "" is returned.
                        var nombrearchivo1 = "ErrorDll.json";
                        // ErrorDll.json is opened for append, so the exceptions from every failed
                        // send accumulate there one after another.
                        using (StreamWriter w = new StreamWriter(nombrearchivo1, true))
                        {
                            //Solo para colocar el archivo en el diagnostico del server
                            w.WriteLine(ex);
                        }
                        Console.WriteLine("{0} Exception caught.", ex);
                    }

                    // The answer is read as a dynamic object only to look at codigo_error. For an
                    // empty answer, or one that is not JSON such as a gateway's HTML error page,
                    // respuesta_json stays null, no marker is written and the answer is returned.
                    dynamic respuesta_json = null;
                    try { respuesta_json = JsonConvert.DeserializeObject<dynamic>(json_respuesta); } catch (JsonException) { }
                    // When the reply is valid JSON without a codigo_error member, the dynamic
                    // lookup gives null. Null is neither "28", "98" nor "0", so the text checks
                    // below decide the outcome.
                    if (respuesta_json != null) { 
                        // Codes 28 and 98 mark the invoice as waiting. The Error_8 file then
                        // blocks it for the rest of today, and line 147 clears the marker on a
                        // later day.
                        if (respuesta_json.codigo_error == "28" || respuesta_json.codigo_error == "98")
                        {
                            var nombrearchivoError5 = "Error_8_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                            var archivoError5 = pathaux + "\\" + nombrearchivoError5;

                            // CreateText overwrites any earlier marker, which also sets its last
                            // write time to now, so the one-day wait starts again from this reply.
                            using (StreamWriter w = System.IO.File.CreateText(archivoError5))
                            {
                                w.Write("En Espera");
                            }
                        }
                        else
                        {
                            // A codigo_error of "0" writes no marker and returns the service's
                            // JSON unchanged. Nothing here then stops a later call for the same
                            // invoice from sending it again.
                            if (respuesta_json.codigo_error != "0")
                            {
                                // The text checks leave out the first letter so they match either
                                // letter case. "rocesado" matches Procesado or procesado, and
                                // "egistrado" matches Registrado or registrado. Any non-zero
                                // answer containing one of these words is taken as already
                                // processed.
                                if ((json_respuesta.IndexOf("rocesado") != -1 || json_respuesta.IndexOf("teriormente") != -1) || json_respuesta.IndexOf("egistrado") != -1)
                                {

                                    var nombrearchivoError3_ = "Error_01_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                                    // archivoError3 is set to the same path computed before the
                                    // checks, because the prefix and id have not changed since
                                    // then.
                                    archivoError3 = pathaux + "\\" + nombrearchivoError3_;

                                    // Writing Error_01 makes every later call for this invoice
                                    // return code "1" without sending. The service's answer is
                                    // replaced by a local record with the same code.
                                    using (StreamWriter w = System.IO.File.CreateText(archivoError3))
                                    {
                                        w.Write("Procesado");
                                    }
                                    Registro_Error RegErr = new Registro_Error();
                                    RegErr.codigo_error = "1";
                                    RegErr.descripcion_error = "Ya esta procesada Factura_" + prefijo.Trim() + id_factura.Trim();
                                    RegErr.resultado = new Resultado[1];
                                    RegErr.resultado[0] = new Resultado();
                                    RegErr.resultado[0].propiedad = "";
                                    RegErr.resultado[0].descripcion = "";
                                    json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();


                                }
                                else
                                {
                                    // Error_02 counts failed attempts. It holds one "1|" per
                                    // failure, and line 3000 adds a line break after each appended
                                    // one.
                                    string nombrearchivoIntentos = "Error_02_Factura_" + prefijo.Trim() + id_factura.Trim() + ".txt";
                                    // The counter file uses the same prefix-and-id naming as the
                                    // markers. Error_02 on its own never blocks a send; only the
                                    // Error_99 it leads to does.
                                    string path = pathaux + "\\" + nombrearchivoIntentos;
                                    if (!File.Exists(path))
                                    {
                                        // Create a file to write to.
                                        using (StreamWriter sw = System.IO.File.CreateText(path))
                                        {
                                            // The first failure writes "1|" without a line break,
                                            // and the count is not checked yet, so that failure is
                                            // never the one that exceeds the limit.
                                            sw.Write("1|");
                                        }
                                    }
                                    else
                                    {
                                        // AppendText adds to the end of the counter, and WriteLine
                                        // puts a line break after the new "1|".
                                        using (StreamWriter sw = File.AppendText(path))
                                        {
                                            sw.WriteLine("1|");
                                        }
                                        // The whole counter file is read again after each append,
                                        // so the count comes from the file's content, not from a
                                        // value kept in memory between calls.
                                        var lines = File.ReadAllText(path);
                                        // Line breaks are stripped before counting, so the count
                                        // equals the number of '|' characters. For example,
                                        // "1|1|\r\n1|\r\n" becomes "1|1|1|", which splits into
                                        // four pieces, so maximo is 3.
                                        var textolimpio = lines.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                                        var cont = textolimpio.Split('|');
                                        var maximo = cont.Length - 1;
                                        // The counter is created on the first failure and appended
                                        // from the second, so maximo equals the number of failed
                                        // attempts so far. On the sixth failure, the counter is
                                        // deleted and Error_99 is written, which blocks the
                                        // invoice from then on.
                                        if (maximo > 5)
                                        {
                                            // The counter is deleted before Error_99 is written,
                                            // so no attempt count is left behind once the block
                                            // takes over.
                                            System.IO.File.Delete(path);
                                            // archivoError is the Error_99 path checked first at
                                            // the start of the method, so the next call for this
                                            // invoice stops there with code "99".
                                            using (StreamWriter w = System.IO.File.CreateText(archivoError))
                                            {
                                                w.Write("Excedio intentos");
                                            }

                                            // Only the attempt that crosses the limit replaces the
                                            // service's answer with local code "99". Earlier
                                            // failures return the service's own JSON unchanged.
                                            Registro_Error RegErr = new Registro_Error();
                                            RegErr.codigo_error = "99";
                                            RegErr.descripcion_error = "Excedio intentos Factura_" + prefijo.Trim() + id_factura.Trim() + " Control belritro.dll";
                                            RegErr.resultado = new Resultado[1];
                                            RegErr.resultado[0] = new Resultado();
                                            RegErr.resultado[0].propiedad = "";
                                            RegErr.resultado[0].descripcion = "";
                                            json_respuesta = JsonConvert.SerializeObject(RegErr).Trim();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The result is the service's raw JSON, a local Registro_Error serialized as JSON, or
            // "" when the HTTP call threw.
            return json_respuesta;
        }
    }
}
