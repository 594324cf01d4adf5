/*
 * Turns a set of delimited text arguments into one credit-note request, posts it to a web service
 * as multipart form data with a bearer token, and answers with JSON. Control runs from the ruta
 * check and version stamping, through a gate of per-note marker files, into a long run of
 * independent parsers that each fill one part of a DataNCvp object. The object is then serialized
 * and posted, and the reply is inspected to write new markers. Those marker files, named from the
 * note id read out of encabezado, are the only state kept between calls. The only other state is
 * the log.txt, json.json and ErrorDll.json files written in the process's current directory.
 * Detail lines are paired with impuestos_detalle and retenciones_detalle records by position, so
 * those three arguments must be built in the same line order.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using iTextSharp.text.pdf;
using System.Net.Mail;
using Newtonsoft.Json;
using iTextSharp.text;
using RestSharp;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Diagnostics;
namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Builds one credit note from the delimited text arguments, posts it to the service and
        /// returns JSON. The reply is either the service's own reply text or a serialized
        /// Registro_Error made here. Most arguments take "N/A" to mean the section is absent, and
        /// almost every list is expected to end with its separator. A marker file under
        /// ruta\webhook, named from the note's id_nota_credito, can stop the note from being sent
        /// at all. Null arguments are not handled: the first string method called on one throws out
        /// of the method.
        /// </summary>
        public string nota_creditovp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string impuestos_detalle, string impuestos, string valnc, string generalidades, string informacion_factura, string resp_calidades_atributos, string usuario_aduanero, string recargos, string descuentos, string testid, string cambio_de_moneda, string retenciones, string retenciones_detalle, string ruta)
        {
            // json_respuesta is what gets returned. It stays "" if the send is skipped by no marker branch
            // and the post fails, so callers can receive an empty string.
            string json_respuesta = "";
            // An empty ruta is refused before any file or network work and returns code 5. Every
            // marker file and the DLL version lookup are built from ruta, so nothing below could
            // run without it.
            if (ruta.Length == 0)
            {
                // Every reply built locally in this method has this shape: a code, a description,
                // and a one-element resultado array whose single entry has empty propiedad and
                // descripcion. Callers therefore always find exactly one resultado entry in a
                // local reply.
                Registro_Error registro_error = new Registro_Error() ;
                registro_error.codigo_error = "5";
                registro_error.descripcion_error = "ruta invalida - Control belritro.dll";
                registro_error.resultado = new Resultado[1];
                registro_error.resultado[0] = new Resultado();
                registro_error.resultado[0].propiedad = "";
                registro_error.resultado[0].descripcion = "";
                // The reply is serialized without indentation and trimmed, like every other local
                // reply, and returned at once. No webhook folder is created and no marker is read
                // when ruta is empty.
                json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                return json_respuesta;
            }
            // The version stamped into generalidades is read from belritro.dll inside ruta. If that
            // file is missing, generalidades is passed on as given, apart from the "||" collapse
            // below, which sits outside this block.
            string Archivo = ruta + "\\belritro.dll";
            // nombre_dir and direccion locate the shared webhook folder. The three
            // direccion_consecutivo* paths name this note's retry-limit, waiting and processed
            // markers. direccion_consecutivo and consecutivo_nota_credito are reassigned later,
            // when new markers are written after the post.
            string nombre_dir, direccion;
            string consecutivo_nota_credito, direccion_consecutivo, direccion_consecutivo_error, direccion_consecutivo_procesado;
            // Archivo is ruta followed by a backslash and belritro.dll. For example, a ruta of
            // C:\app is checked as C:\app\belritro.dll.
            if (System.IO.File.Exists(Archivo))
            {
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(Archivo);
                // FileVersion is the text form of the version resource stored in the DLL file, for
                // example 1.2.3.4.
                String Version = myFileVersionInfo.FileVersion;
                Version = Version.Replace(".", "").Trim();
                // An empty generalidades gets no version pair. A value of "N/A" is not empty, so
                // it gets "|version=...|" appended and is then parsed below instead of being
                // skipped. "N/A" itself splits to a single piece that matches no key, so only the
                // version pair takes effect.
                if (generalidades != "")
                {
                    // IndexOf looks for a pair whose key is exactly "version"; the word inside
                    // another key or value does not count, and the pair is then appended.
                    if (("|" + generalidades).IndexOf("|version=") == -1)
                    {
                        // The new pair starts with its own '|'. For example, "a=1|" becomes
                        // "a=1||version=1234|", and the doubled separator is collapsed by the
                        // Replace further down.
                        generalidades = generalidades + "|version=" + Version + "|";
                    }
                    else
                    {
                        // This rebuilds generalidades pair by pair so that only the "version"
                        // value is swapped for the DLL's. Every other pair is re-emitted in its
                        // original order.
                        string generalidadesbck = generalidades;
                        // generalidades is cleared and rebuilt by appending, while
                        // generalidadesbck keeps the original text for splitting. For example,
                        // "a=1|version=7|b=2|" becomes "a=1|version=1234|b=2|" when the DLL
                        // reports 1.2.3.4.
                        generalidades = "";
                        string[] campos_generalidades = generalidadesbck.Split('|');
                        for (int ge = 0; ge < campos_generalidades.Length; ge++)
                        {
                            // Empty pieces come from doubled or trailing '|'. They are dropped
                            // here, so the rebuilt string has exactly one '|' after each pair.
                            if (campos_generalidades[ge] != "")
                            {
                                // Each non-empty piece must contain '='. A piece without one makes
                                // par_generalidades[1] throw below, and the exception leaves the method
                                // uncaught. Anything after a second '=' in a value is dropped,
                                // because only par_generalidades[1] is copied.
                                string[] par_generalidades = campos_generalidades[ge].Split('=');
                                // The key must match exactly. A piece written as " version=7",
                                // with a leading space, goes to the else branch and is copied
                                // unchanged instead of being replaced.
                                if (par_generalidades[0] == "version")
                                {
                                    // Whatever value the caller gave for version is dropped here.
                                    // When the DLL exists, the later Convert.ToInt32 on version
                                    // therefore only ever sees the DLL's digits.
                                    generalidades = generalidades + par_generalidades[0] + "=" + Version + "|";
                                }
                                else
                                {
                                    generalidades = generalidades + par_generalidades[0] + "=" + par_generalidades[1] + "|";
                                }
                            }
                        }
                    }
                }
                // This collapses one level of doubled separators, such as the one the append above
                // creates. It runs whenever the DLL exists, whichever branch built the string.
                generalidades = generalidades.Replace("||", "|");
            }
            // All marker files for every note live in one "webhook" folder under ruta.
            nombre_dir = "\\webhook";
            // The folder is ruta with "\webhook" appended. For example, C:\app gives
            // C:\app\webhook.
            direccion = ruta + nombre_dir;
            // The folder is created on first use, so the File.Exists and File.CreateText calls
            // below never hit a missing directory.
            if (!Directory.Exists(direccion))
            {
                // CreateDirectory also creates any missing parent folders, so a ruta folder that
                // does not exist yet is created along with webhook.
                System.IO.Directory.CreateDirectory(direccion);
            }
            // fc is the note id used only to name the marker files. If encabezado has no
            // id_nota_credito pair, or is "N/A", fc stays "". All such notes then share the same
            // marker files.
            string fc = "";
            // Unlike the later encabezado pass, this scan reads every piece, including the one
            // after the last '|'.
            string[] campos_encabezado = encabezado.Split('|');
            // This scan has to run before any marker check, because fc is part of every marker
            // file name. A value of "N/A" splits into one piece, which matches no key.
            for (int xx = 0; xx < campos_encabezado.Length; xx++)
            {
                if (campos_encabezado[xx] != "")
                {
                    string[] par_encabezado = campos_encabezado[xx].Split('=');
                    // If the key appears more than once, the last value wins. A piece that is
                    // exactly "id_nota_credito" with no '=' throws on aa[1].
                    if (par_encabezado[0] == "id_nota_credito")
                    {
                        // An id of "NC-10" gives fc = "NC-10" and marker names such as
                        // Error_8_Nota_Credito_NC-10.txt. If the value itself contains '=', only
                        // the part before it becomes fc.
                        fc = par_encabezado[1];
                    }
                }
            }

            // Marker 99 means the retry limit was reached. It is only written after repeated
            // failures, and nothing in this method deletes it, so the note is refused on every
            // later call.
            consecutivo_nota_credito = "Error_99_Nota_Credito_" + fc.Trim() + ".txt";
            // consecutivo_nota_credito is reused as scratch for each file name in turn. Only the
            // full paths stored in the direccion_consecutivo* variables are kept for the checks
            // below.
            direccion_consecutivo_error = direccion + "\\" + consecutivo_nota_credito;

            // Marker 8 means "waiting". It is written when the service answers code 28 or 98, and
            // it blocks resending only on the same day it was written.
            consecutivo_nota_credito = "Error_8_Nota_Credito_" + fc.Trim() + ".txt";
            direccion_consecutivo = direccion + "\\" + consecutivo_nota_credito;


            // Marker 01 means the service already reported the note as processed. It blocks any
            // further send.
            consecutivo_nota_credito = "Error_01_Nota_Credito_" + fc.Trim() + ".txt";
            // With fc = "NC-10" the three paths end in Error_99_Nota_Credito_NC-10.txt,
            // Error_8_Nota_Credito_NC-10.txt and Error_01_Nota_Credito_NC-10.txt. The Error_02
            // retry counter used after the post follows the same naming but is not checked here.
            direccion_consecutivo_procesado = direccion + "\\" + consecutivo_nota_credito;

            // intentos is 0 when the note should be sent now, and 1 when a marker already decided
            // the answer stored in json_respuesta.
            int intentos = 0;

            // The checks run in a fixed order: retry limit, then waiting, then processed. When
            // several markers exist, the first match decides the code returned.
            if (File.Exists(direccion_consecutivo_error))
            {
                // Setting intentos to 1 skips the whole build-and-send block, so json_respuesta
                // already holds the code 99 reply that is returned at the end.
                intentos = 1;
                Registro_Error registro_error = new Registro_Error();
                registro_error.codigo_error = "99";
                // The description carries the trimmed note id, so a caller handling several notes
                // can tell which one was refused.
                registro_error.descripcion_error = "Excedio Intentos - Nota_Credito_" + fc.Trim() + " Control belritro.dll";
                registro_error.resultado = new Resultado[1];
                registro_error.resultado[0] = new Resultado();
                registro_error.resultado[0].propiedad = "";
                registro_error.resultado[0].descripcion = "";
                json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
            }
            else if (File.Exists(direccion_consecutivo))
            {
                // The marker's last write time and today's date are compared in local time. Only
                // the calendar day matters, not how many hours have passed.
                DateTime Ultimoaccfecha = File.GetLastWriteTime(direccion_consecutivo);
                DateTime timeInAdvance = DateTime.Today;

                // Both stamps are year, month and day concatenated, month and day padded to two
                // digits. The comparison is only for equality, never ordering.
                string ultimo_estado = Ultimoaccfecha.Year.ToString() + Ultimoaccfecha.Month.ToString("00") + Ultimoaccfecha.Day.ToString("00");
                // Padding keeps stamps unambiguous. Without it, month 1 day 11 and month 11 day 1
                // would both follow the year as "111". With padding they become "0111" and "1101".
                string estado_actual = timeInAdvance.Year.ToString() + timeInAdvance.Month.ToString("00") + timeInAdvance.Day.ToString("00");
                // A waiting marker written today returns code 8 without contacting the service.
                if (ultimo_estado == estado_actual)
                {
                    // intentos is set to 1, so the caller gets code 8 and the service is not
                    // contacted on this call.
                    intentos = 1;
                    Registro_Error registro_error = new Registro_Error();
                    registro_error.codigo_error = "8";
                    registro_error.descripcion_error = "En Espera - Nota_Credito_" + fc.Trim() + " Control belritro.dll";
                    registro_error.resultado = new Resultado[1];
                    registro_error.resultado[0] = new Resultado();
                    registro_error.resultado[0].propiedad = "";
                    registro_error.resultado[0].descripcion = "";
                    json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                }
                else
                {
                    // From the next day on, the old waiting marker is removed and the note is sent
                    // again. A new 28 or 98 reply writes a fresh marker.
                    File.Delete(direccion_consecutivo);
                    // The else-if chain ends here after the delete, so the processed-marker check
                    // below is not reached on this call. The note is sent even if an Error_01 file
                    // also exists.
                    intentos = 0;
                }
            }
            else if (File.Exists(direccion_consecutivo_procesado))
            {
                // A processed note is answered with code 1, and it is never sent again while this
                // marker file exists.
                intentos = 1;
                Registro_Error registro_error = new Registro_Error();
                registro_error.codigo_error = "1";
                registro_error.descripcion_error = "Registro Procesado - Nota_Credito_" + fc.Trim() + " Control belritro.dll";
                registro_error.resultado = new Resultado[1];
                registro_error.resultado[0] = new Resultado();
                registro_error.resultado[0].propiedad = "";
                registro_error.resultado[0].descripcion = "";
                json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
            }
            // Everything below, from building the JSON to posting it and updating the markers,
            // runs only when no marker blocked the note.
            if (intentos == 0)
            {
                // Any non-empty testid switches to the fixed habilitacion URL, ignoring urlp, and
                // adds a testSetId field to the body. An empty testid keeps the caller's urlp.
                if (testid != "")
                {
                    // The URL passed through urlServicio replaces urlp, and the result is what the
                    // RestClient below posts to. The caller's urlp is no longer read after this
                    // point.
                    urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/nota_credito");
                }
                // These nested objects are created before any parsing, so the field branches below
                // can assign into them without null checks. The list sections (descuentos,
                // recargos, retenciones, impuestos, detalle_factura) are created only when their
                // argument is not "N/A", so otherwise they stay unset.
                DataNCvp vppost = new DataNCvp();

                // generalidades is always created, even when the generalidades argument is "N/A".
                // The request therefore always carries a generalidades object, whose fields may
                // stay unset.
                vppost.generalidades = new Generalidadesvp();
                // Exactly one credit note is sent per call, always at index 0.
                vppost.nota_credito = new Nota_Creditovp[1];
                vppost.nota_credito[0] = new Nota_Creditovp();
                // The single note's totals, header, buyer and invoice-reference objects are
                // created up front. Every one of them is present in the request even when its
                // argument is "N/A".
                vppost.nota_credito[0].valor_nota_credito = new Valor_Nota_Creditovp();
                vppost.nota_credito[0].encabezado = new EncabezadoNC();
                vppost.nota_credito[0].informacion_adquiriente = new Informacion_Adquirientevp();
                // RUT is created even when informacion_adquiriente is "N/A". In that case it
                // exists, but its resp_calidades_atributos and usuario_aduanero lists stay unset.
                vppost.nota_credito[0].informacion_adquiriente.RUT = new rut();
                vppost.nota_credito[0].informacion_factura = new Informacion_Factura();
                // notificacion, the two coordinate objects and integrador always exist inside
                // generalidades, so the generalidades parser can write into them directly.
                vppost.generalidades.notificacion = new Notificacion();
                vppost.generalidades.rg_px_cufe = new Rg_coordenadas();
                vppost.generalidades.rg_px_qr = new Rg_coordenadas();
                vppost.generalidades.integrador = new Integrador();
                // cambio_de_moneda is always filled, either from the argument or from the COP
                // defaults in the else branch.
                vppost.nota_credito[0].cambio_de_moneda = new Cambio_De_Monedavp();
                // The format is "key=value|" pairs. The loop stops at Length - 1, so the piece
                // after the final '|' is never read and the string must end with '|'. For example,
                // "codigo=USD|valor_base_trm=4000.00|" splits into three pieces, of which the
                // first two are read.
                if (cambio_de_moneda != "N/A")
                {
                    string[] campos_moneda = cambio_de_moneda.Split('|');
                    for (int i = 0; i < campos_moneda.Length - 1; i++)
                    {
                        // A piece whose key matches but has no '=' throws on par_moneda[1]. Unknown keys
                        // are ignored.
                        string[] par_moneda = campos_moneda[i].Split('=');
                        // Keys are compared exactly and case-sensitively, so "Codigo=USD" is
                        // ignored, just like any unknown key.
                        if (par_moneda[0] == "codigo")
                        {
                            // A later codigo pair in the same string overwrites this one, because
                            // each pair is simply assigned as it is met.
                            vppost.nota_credito[0].cambio_de_moneda.codigo = par_moneda[1];
                        }
                        else
                        {
                            if (par_moneda[0] == "fecha_cambio")
                            {
                                // fecha_cambio is copied as text and never checked. The default
                                // branch below produces yyyy-MM-dd, which is the form a
                                // caller-supplied value would match.
                                vppost.nota_credito[0].cambio_de_moneda.fecha_cambio = par_moneda[1];
                            }
                            else
                            {
                                if (par_moneda[0] == "valor_base_trm")
                                {
                                    // valor_base_trm is stored as text, so "4000.00" is sent
                                    // exactly as written, with no culture-dependent number
                                    // conversion.
                                    vppost.nota_credito[0].cambio_de_moneda.valor_base_trm = par_moneda[1];
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no exchange data the note is sent in COP, with a base rate of "0.00"
                    // and today's local date as the exchange date.
                    vppost.nota_credito[0].cambio_de_moneda.codigo = "COP";
                    // "0.00" is a fixed string, not a formatted number, so it is the same on every
                    // machine regardless of culture.
                    vppost.nota_credito[0].cambio_de_moneda.valor_base_trm = "0.00";
                    DateTime fecha_actual = DateTime.Now;
                    // DateTime.Now is local time. The custom format pads month and day to two
                    // digits, so the date always has the yyyy-MM-dd shape.
                    vppost.nota_credito[0].cambio_de_moneda.fecha_cambio = fecha_actual.ToString("yyyy-MM-dd");
                }
                if (descuentos != "N/A")
                {
                    // Discounts are records separated by ';', each record made of "key=value|"
                    // pairs. The array gets one slot per ';'. For example, "r1;r2;" gives two
                    // discounts, while a string with no ';' at all gives an empty array and reads
                    // nothing.
                    string[] registros_descuentos = descuentos.Split(';');
                    // The Length - 1 bound relies on every record, including the last, ending with
                    // ';'. For example, "codigo_descuento=1|porcentaje_descuento=10|;" splits into
                    // one record and an empty tail, giving one Descuentos.
                    vppost.nota_credito[0].descuentos = new Descuentos[(registros_descuentos.Length - 1)];
                    for (int i = 0; i < registros_descuentos.Length - 1; i++)
                    {
                        // Each slot is created before its pairs are read. A record that matches no
                        // key is still sent as an entry with default fields.
                        vppost.nota_credito[0].descuentos[i] = new Descuentos();
                        // Pairs inside a record may come in any order, because every piece is
                        // checked against each key.
                        string[] campos_descuentos = registros_descuentos[i].Split('|');
                        // Inside a record every piece is visited, including the empty one after a
                        // trailing '|'. That empty piece matches no key and is skipped.
                        for (int j = 0; j < campos_descuentos.Length; j++)
                        {
                            // A piece such as "extra" with no '=' is harmless here unless its text
                            // equals one of the four keys. par_descuento[1] is read only after a
                            // key matches.
                            string[] par_descuento = campos_descuentos[j].Split('=');
                            if (par_descuento[0] == "codigo_descuento")
                            {
                                // This conversion has no try/catch, so a non-numeric
                                // codigo_descuento throws out of the whole method before anything
                                // is sent.
                                vppost.nota_credito[0].descuentos[i].codigo_descuento = Convert.ToInt32(par_descuento[1]);
                            }
                            else
                            {
                                if (par_descuento[0] == "porcentaje_descuento")
                                {
                                    // porcentaje_descuento, valor_base_calculo_descuento and
                                    // valor_total_descuento are copied as text, with no number
                                    // check or decimal-separator change.
                                    vppost.nota_credito[0].descuentos[i].porcentaje_descuento = par_descuento[1];
                                }
                                else
                                {
                                    if (par_descuento[0] == "valor_base_calculo_descuento")
                                    {
                                        vppost.nota_credito[0].descuentos[i].valor_base_calculo_descuento = par_descuento[1];
                                    }
                                    else
                                    {
                                        if (par_descuento[0] == "valor_total_descuento")
                                        {
                                            vppost.nota_credito[0].descuentos[i].valor_total_descuento = par_descuento[1];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (recargos != "N/A")
                {
                    // Surcharges use the same layout as discounts: ';' ends each record, and the
                    // array size is the number of ';'.
                    string[] registros_recargos = recargos.Split(';');
                    // An empty recargos argument gives a zero-length array, because "".Split(';')
                    // returns one empty piece and Length - 1 is 0. "r;" gives one entry.
                    vppost.nota_credito[0].recargos = new Recargos[(registros_recargos.Length - 1)];
                    for (int i = 0; i < registros_recargos.Length - 1; i++)
                    {
                        // Like the discounts, each surcharge slot is filled even when its record
                        // matches no key, so the count always equals the number of ';'.
                        vppost.nota_credito[0].recargos[i] = new Recargos();
                        string[] campos_recargos = registros_recargos[i].Split('|');
                        for (int j = 0; j < campos_recargos.Length; j++)
                        {
                            // All recargos values are copied as text, unconverted, so nothing in
                            // this section converts a number. A matching key without '=' still
                            // throws on par_recargo[1].
                            string[] par_recargo = campos_recargos[j].Split('=');

                            // Each piece matches at most one key, so the order of these checks
                            // does not change the result. Pairs may appear in any order within a
                            // record.
                            if (par_recargo[0] == "nombre_recargo")
                            {
                                vppost.nota_credito[0].recargos[i].nombre_recargo = par_recargo[1];
                            }
                            else
                            {
                                if (par_recargo[0] == "porcentaje_recargo")
                                {
                                    vppost.nota_credito[0].recargos[i].porcentaje_recargo = par_recargo[1];
                                }
                                else
                                {
                                    if (par_recargo[0] == "valor_base_calculo_recargo")
                                    {
                                        vppost.nota_credito[0].recargos[i].valor_base_calculo_recargo = par_recargo[1];
                                    }
                                    else
                                    {
                                        if (par_recargo[0] == "valor_total_recargo")
                                        {
                                            vppost.nota_credito[0].recargos[i].valor_total_recargo = par_recargo[1];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The pairs here come from the version-stamped string built above, so after that
                // rebuild every pair, including the last, ends with '|'. Stopping at Length - 1
                // only skips the empty tail.
                if (generalidades != "N/A")
                {
                    // Without the DLL, generalidades arrives here untouched. A string with no
                    // final '|' then loses its last pair: "a=1|b=2" reads only a=1.
                    string[] campos_generalidades = generalidades.Split('|');
                    for (int i = 0; i < campos_generalidades.Length - 1; i++)
                    {
                        // par_generalidades[1] is read only after a key has matched. Pieces
                        // without '=' that match no key, such as the lone "N/A" piece, pass
                        // through silently.
                        string[] par_generalidades = campos_generalidades[i].Split('=');
                        // For the integrador, ambiente, version, identificador_transmision and
                        // every rg_px_* and notificacion field except correo_obligado, "N/A"
                        // leaves the field unset. Only rg_tipo, rg_base_64, correo_obligado and
                        // con_copia turn "N/A" into "".
                        if (par_generalidades[0] == "integrador_nombre")
                        {
                            // integrador_nombre and integrador_tipo write into the integrador
                            // object created before parsing, so no null check is needed.
                            if (par_generalidades[1] != "N/A")
                            {
                                vppost.generalidades.integrador.nombre = par_generalidades[1];
                            }
                            
                        }
                        else
                        {
                            if (par_generalidades[0] == "integrador_tipo")
                            {
                                if (par_generalidades[1] != "N/A")
                                {
                                    // A value of "N/A" leaves integrador.tipo as it was, so only a
                                    // real value ever overwrites it.
                                    vppost.generalidades.integrador.tipo = par_generalidades[1];
                                }
                            }
                            else
                            {
                                if (par_generalidades[0] == "tipo_ambiente_dian")
                                {
                                    if (par_generalidades[1] != "N/A")
                                    {
                                        // This conversion is not wrapped, so a non-numeric
                                        // tipo_ambiente_dian throws out of the method before
                                        // sending.
                                        vppost.generalidades.tipo_ambiente_dian = Convert.ToInt32(par_generalidades[1]);
                                    }
                                }
                                else
                                {
                                    if (par_generalidades[0] == "version")
                                    {
                                        if (par_generalidades[1] != "N/A")
                                        {
                                            // Also unwrapped. It works for the value written by
                                            // the rebuild above, for example "1234", but a
                                            // caller-supplied non-numeric version throws.
                                            vppost.generalidades.version = Convert.ToInt32(par_generalidades[1]);
                                        }
                                    }
                                      
                                    else
                                    {
                                        if (par_generalidades[0] == "identificador_transmision")
                                        {
                                            if (par_generalidades[1] != "N/A")
                                            {
                                                // A failure here is appended to log.txt in the
                                                // process's current directory and parsing continues,
                                                // leaving the field as it was.
                                                try
                                                {
                                                    // Each field in this section has its own try/catch.
                                                    // A failure on one pair is logged and does not stop
                                                    // the remaining pairs from being read.
                                                    vppost.generalidades.identificador_transmision = par_generalidades[1];
                                                }
                                                catch (Exception ex)
                                                {
                                                    // StreamWriter with append set to true creates
                                                    // log.txt if it is missing and adds to it otherwise.
                                                    // The using block closes the file after one line, so
                                                    // each logged failure opens and closes it once.
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        // The line is a fixed prefix naming the field,
                                                        // followed by the exception's ToString text, which
                                                        // includes the message and the stack trace.
                                                        writer.WriteLine("Error nota_credito generalidades.identificador_transmision -" + ex);
                                                    }
                                                }
                                            }
                                            
                                        }
                                        else
                                        {
                                            if (par_generalidades[0] == "rg_tipo")
                                            {
                                                if (par_generalidades[1] != "N/A")
                                                {
                                                    try
                                                    {
                                                        // rg_tipo is kept as text. With "N/A" it becomes ""
                                                        // rather than staying unset.
                                                        vppost.generalidades.rg_tipo = par_generalidades[1];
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
                                                    // "N/A" is sent as an empty rg_tipo rather than left
                                                    // unset.
                                                    vppost.generalidades.rg_tipo = "";
                                                }
                                            }
                                            else
                                            {
                                                if (par_generalidades[0] == "rg_base_64")
                                                {
                                                    // The helper receives only the text between the
                                                    // first and second '=' of the piece. A value that
                                                    // itself contains '=' is cut at that point before
                                                    // base64 sees it.
                                                    if (par_generalidades[1] != "N/A")
                                                    {
                                                        try
                                                        {
                                                            // The value is passed through the class's base64
                                                            // helper before it is stored. If that helper throws,
                                                            // the error is logged and rg_base_64 stays unset.
                                                            vppost.generalidades.rg_base_64 = base64(par_generalidades[1]);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                            {
                                                                writer.WriteLine("Error nota_credito generalidades.rg_base_64 -" + ex);
                                                            }
                                                        }
                                                    }
                                                    else
                                                        vppost.generalidades.rg_base_64 = "";
                                                }
                                                else
                                                {
                                                    // The QR and CUFE coordinates are kept as text
                                                    // exactly as given. Nothing here checks them for
                                                    // being numeric.
                                                    if (par_generalidades[0] == "rg_px_qr_x")
                                                    {
                                                        if (par_generalidades[1] != "N/A")
                                                        {
                                                            try
                                                            {
                                                                // rg_px_qr_x, rg_px_qr_y and rg_px_qr_size all fill
                                                                // the same rg_px_qr object, so the three pairs may
                                                                // appear in any order or be partly missing.
                                                                vppost.generalidades.rg_px_qr.x = par_generalidades[1];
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
                                                    else
                                                    {
                                                        if (par_generalidades[0] == "rg_px_qr_y")
                                                        {
                                                            if (par_generalidades[1] != "N/A")
                                                            {
                                                                try
                                                                {
                                                                    // A missing rg_px_qr_y pair leaves y unset, while x
                                                                    // and size keep whatever their own pairs gave.
                                                                    vppost.generalidades.rg_px_qr.y = par_generalidades[1];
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
                                                        else
                                                        {
                                                            if (par_generalidades[0] == "rg_px_qr_size")
                                                            {
                                                                if (par_generalidades[1] != "N/A")
                                                                {
                                                                    try
                                                                    {
                                                                        vppost.generalidades.rg_px_qr.size = par_generalidades[1];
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
                                                            else
                                                            {
                                                                if (par_generalidades[0] == "rg_px_cufe_x")
                                                                {
                                                                    if (par_generalidades[1] != "N/A")
                                                                    {
                                                                        try
                                                                        {
                                                                            // The CUFE coordinates fill rg_px_cufe in the same
                                                                            // way as the QR ones fill rg_px_qr, and are just as
                                                                            // independent of each other.
                                                                            vppost.generalidades.rg_px_cufe.x = par_generalidades[1];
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
                                                                else
                                                                {
                                                                    if (par_generalidades[0] == "rg_px_cufe_y")
                                                                    {
                                                                        if (par_generalidades[1] != "N/A")
                                                                        {
                                                                            try
                                                                            {
                                                                                vppost.generalidades.rg_px_cufe.y = par_generalidades[1];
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
                                                                    else
                                                                    {
                                                                        if (par_generalidades[0] == "rg_px_cufe_size")
                                                                        {
                                                                            if (par_generalidades[1] != "N/A")
                                                                            {
                                                                                try
                                                                                {
                                                                                    // rg_px_cufe.size is copied as text, like the other
                                                                                    // coordinate values.
                                                                                    vppost.generalidades.rg_px_cufe.size = par_generalidades[1];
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
                                                                        else
                                                                        {
                                                                            if (par_generalidades[0] == "notificacion_es_automatico")
                                                                            {
                                                                                if (par_generalidades[1] != "N/A")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // notificacion_es_automatico is stored as text, not
                                                                                        // as a boolean, so "true", "True" or any other
                                                                                        // spelling reaches the request unchanged.
                                                                                        vppost.generalidades.notificacion.es_automatico = par_generalidades[1];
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
                                                                            else
                                                                            {
                                                                                if (par_generalidades[0] == "notificacion_correo_obligado")
                                                                                {
                                                                                    if (par_generalidades[1] != "N/A")
                                                                                    {
                                                                                        try
                                                                                        {
                                                                                            // correo_obligado is one text value. The code does
                                                                                            // not split it into separate addresses.
                                                                                            vppost.generalidades.notificacion.correo_obligado = par_generalidades[1];
                                                                                        }
                                                                                        catch (Exception ex)
                                                                                        {
                                                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                            {
                                                                                                writer.WriteLine("Error nota_credito generalidades.notificacion_correo_obligado -" + ex);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                        vppost.generalidades.notificacion.correo_obligado = "";
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (par_generalidades[0] == "asunto")
                                                                                    {
                                                                                        if (par_generalidades[1] != "N/A")
                                                                                        {
                                                                                            try
                                                                                            {
                                                                                                // A subject cannot contain '|' or '=' through this
                                                                                                // argument, because those characters split pieces
                                                                                                // and pairs before the value is read.
                                                                                                vppost.generalidades.notificacion.asunto = par_generalidades[1];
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
                                                                                    else
                                                                                    {
                                                                                        if (par_generalidades[0] == "con_copia")
                                                                                        {
                                                                                            if (par_generalidades[1] != "N/A")
                                                                                            {
                                                                                                try
                                                                                                {
                                                                                                    // con_copia is stored as a single text value. With
                                                                                                    // "N/A" it becomes "" instead of staying unset.
                                                                                                    vppost.generalidades.notificacion.con_copia = par_generalidades[1];
                                                                                                }
                                                                                                catch (Exception ex)
                                                                                                {
                                                                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                    {
                                                                                                        writer.WriteLine("Error nota_credito generalidades.notificacion.con_copia -" + ex);
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                            else
                                                                                                vppost.generalidades.notificacion.con_copia = "";
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Retentions are ';'-terminated records of "key=value|" pairs, sized like
                // discounts: "r1;r2;" gives two entries.
                if (retenciones != "N/A")
                {
                    string[] registros_retenciones = retenciones.Split(';');
                    // "codigo=1|porcentaje=2.4|;" gives one Retencion_Detalle. Without the final
                    // ';' the array has length 0 and nothing is read.
                    vppost.nota_credito[0].retenciones = new Retencion_Detalle[(registros_retenciones.Length - 1)];
                    for (int i = 0; i < registros_retenciones.Length - 1; i++)
                    {
                        // The note-level retentions use the same Retencion_Detalle type as the
                        // line-level retentions built further down.
                        vppost.nota_credito[0].retenciones[i] = new Retencion_Detalle();
                        string[] campos_retenciones = registros_retenciones[i].Split('|');
                        for (int j = 0; j < campos_retenciones.Length; j++)
                        {
                            // Unknown keys and the empty piece after a trailing '|' match nothing
                            // here, so they are skipped without reading par_retencion[1].
                            string[] par_retencion = campos_retenciones[j].Split('=');
                            if (par_retencion[0] == "codigo")
                            {
                                // In this section "N/A" leaves the field unset instead of writing
                                // "".
                                if (par_retencion[1] != "N/A")
                                {
                                    try
                                    {
                                        // Unlike the discount code, a bad retention codigo is
                                        // caught and logged, and that entry's codigo keeps its
                                        // default value.
                                        vppost.nota_credito[0].retenciones[i].codigo = Convert.ToInt32(par_retencion[1]);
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
                            else
                            {
                                if (par_retencion[0] == "porcentaje")
                                {
                                    if (par_retencion[1] != "N/A")
                                    {
                                        try
                                        {
                                            // porcentaje, valor_base and valor_retenido are copied
                                            // as text. Only codigo goes through a number
                                            // conversion in this section.
                                            vppost.nota_credito[0].retenciones[i].porcentaje = par_retencion[1];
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
                                else
                                {
                                    if (par_retencion[0] == "valor_base")
                                    {
                                        if (par_retencion[1] != "N/A")
                                        {
                                            try
                                            {
                                                vppost.nota_credito[0].retenciones[i].valor_base = par_retencion[1];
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
                                    else
                                    {
                                        if (par_retencion[0] == "valor_retenido")
                                        {
                                            if (par_retencion[1] != "N/A")
                                            {
                                                try
                                                {
                                                    vppost.nota_credito[0].retenciones[i].valor_retenido = par_retencion[1];
                                                }
                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                    {
                                                        writer.WriteLine("Error nota_debito - retenciones valor_retenido -" + ex);
                                                    }
                                                }
                                            }
                                                    
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Totals are "key=value|" pairs that must end with '|', because the last piece is
                // skipped. Here "N/A" is turned into "" for every known key.
                if (valnc != "N/A")
                {
                    // A valnc of "valor_base=100.00|total_nota_credito=119.00|" splits into three
                    // pieces, and the Length - 1 bound skips the empty third.
                    string[] campos_valnc = valnc.Split('|');
                    for (int i = 0; i < campos_valnc.Length - 1; i++)
                    {
                        string[] par_valnc = campos_valnc[i].Split('=');
                        // Unknown keys fall through all the branches and are ignored. A key given
                        // twice keeps its last value.
                        if (par_valnc[0] == "valor_base")
                        {
                            // par_valnc[1] is compared before the try block. A matching key with
                            // no '=' therefore throws out of the method instead of being logged.
                            if (par_valnc[1] != "N/A")
                            {
                                try
                                {
                                    // Totals are kept as text exactly as given, with no rounding,
                                    // culture conversion or check against the lines.
                                    vppost.nota_credito[0].valor_nota_credito.valor_base = par_valnc[1];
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
                                // "N/A" turns into "" for valor_base and for every other total
                                // below.
                                vppost.nota_credito[0].valor_nota_credito.valor_base = "";
                            }
                        }
                        else
                        {
                            if (par_valnc[0] == "valor_base_calculo_impuestos")
                            {
                                if (par_valnc[1] != "N/A")
                                {
                                    try
                                    {
                                        // valor_base_calculo_impuestos is independent of
                                        // valor_base. Nothing here derives one from the other.
                                        vppost.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = par_valnc[1];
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
                                    vppost.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = "";
                                }
                            }
                            else
                            {
                                if (par_valnc[0] == "valor_base_mas_impuestos")
                                {
                                    if (par_valnc[1] != "N/A")
                                    {
                                        try
                                        {
                                            vppost.nota_credito[0].valor_nota_credito.valor_base_mas_impuestos = par_valnc[1];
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
                                        vppost.nota_credito[0].valor_nota_credito.valor_base_mas_impuestos = "";
                                    }
                                }
                                else
                                {
                                    if (par_valnc[0] == "valor_descuento_total")
                                    {
                                        if (par_valnc[1] != "N/A")
                                        {
                                            try
                                            {
                                                // valor_descuento_total is not compared with the sum
                                                // of the descuentos entries. Both are sent exactly
                                                // as the caller gave them.
                                                vppost.nota_credito[0].valor_nota_credito.valor_descuento_total = par_valnc[1];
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
                                            vppost.nota_credito[0].valor_nota_credito.valor_descuento_total = "";
                                        }
                                    }
                                    else
                                    {
                                        if (par_valnc[0] == "valor_total_recargos")
                                        {
                                            if (par_valnc[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // valor_total_recargos is likewise independent of
                                                    // the recargos list parsed above.
                                                    vppost.nota_credito[0].valor_nota_credito.valor_total_recargos = par_valnc[1];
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
                                                vppost.nota_credito[0].valor_nota_credito.valor_total_recargos = "";
                                            }
                                        }
                                        else
                                        {
                                            if (par_valnc[0] == "valor_total_impuesto_1")
                                            {
                                                if (par_valnc[1] != "N/A")
                                                {
                                                    try
                                                    {
                                                        // The four valor_total_impuesto_N fields are
                                                        // separate slots. Nothing in this method links them
                                                        // to the entries of the impuestos argument.
                                                        vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = par_valnc[1];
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
                                                    vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = "";
                                                }
                                            }
                                            else
                                            {
                                                if (par_valnc[0] == "valor_total_impuesto_2")
                                                {
                                                    if (par_valnc[1] != "N/A")
                                                    {
                                                        try
                                                        {
                                                            vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_2 = par_valnc[1];
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                            {
                                                                writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_2 -" + ex);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_2 = "";
                                                    }
                                                }
                                                else
                                                {
                                                    if (par_valnc[0] == "valor_total_impuesto_3")
                                                    {
                                                        if (par_valnc[1] != "N/A")
                                                        {
                                                            try
                                                            {
                                                                vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_3 = par_valnc[1];
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                {
                                                                    writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_3 -" + ex);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_3 = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (par_valnc[0] == "valor_total_impuesto_4")
                                                        {
                                                            if (par_valnc[1] != "N/A")
                                                            {
                                                                try
                                                                {
                                                                    vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_4 = par_valnc[1];
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                    {
                                                                        writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_4 -" + ex);
                                                                    }
                                                                }
                                                            }
                                                            else
                                                            {
                                                                vppost.nota_credito[0].valor_nota_credito.valor_total_impuesto_4 = "";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (par_valnc[0] == "valor_total_reteiva")
                                                            {
                                                                if (par_valnc[1] != "N/A")
                                                                {
                                                                    try
                                                                    {
                                                                        // The retention totals reteiva, retefuente and
                                                                        // reteica are plain text fields, not derived from
                                                                        // the retenciones list.
                                                                        vppost.nota_credito[0].valor_nota_credito.valor_total_reteiva = par_valnc[1];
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
                                                                    vppost.nota_credito[0].valor_nota_credito.valor_total_reteiva = "";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (par_valnc[0] == "valor_total_retefuente")
                                                                {
                                                                    if (par_valnc[1] != "N/A")
                                                                    {
                                                                        try
                                                                        {
                                                                            vppost.nota_credito[0].valor_nota_credito.valor_total_retefuente = par_valnc[1];
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                            {
                                                                                writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_retefuente-" + ex);
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        vppost.nota_credito[0].valor_nota_credito.valor_total_retefuente = "";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (par_valnc[0] == "valor_total_reteica")
                                                                    {
                                                                        if (par_valnc[1] != "N/A")
                                                                        {
                                                                            try
                                                                            {
                                                                                vppost.nota_credito[0].valor_nota_credito.valor_total_reteica = par_valnc[1];
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                {
                                                                                    writer.WriteLine("Error nota_credito valor_nota_credito.valor_total_reteica-" + ex);
                                                                                }
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            vppost.nota_credito[0].valor_nota_credito.valor_total_reteica = "";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (par_valnc[0] == "total_nota_credito")
                                                                        {
                                                                            if (par_valnc[1] != "N/A")
                                                                            {
                                                                                try
                                                                                {
                                                                                    // total_nota_credito is sent as given, with no
                                                                                    // recomputation from the base, tax and discount
                                                                                    // totals.
                                                                                    vppost.nota_credito[0].valor_nota_credito.total_nota_credito = par_valnc[1];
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
                                                                                vppost.nota_credito[0].valor_nota_credito.total_nota_credito = "";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (par_valnc[0] == "valor_total_a_pagar")
                                                                            {
                                                                                if (par_valnc[1] != "N/A")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        // valor_total_a_pagar is the last key in this chain.
                                                                                        // Any key not listed above falls through every
                                                                                        // branch and is ignored.
                                                                                        vppost.nota_credito[0].valor_nota_credito.valor_total_a_pagar = par_valnc[1];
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
                                                                                    vppost.nota_credito[0].valor_nota_credito.valor_total_a_pagar = "";
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }




                    }
                }
                // Tax summary records are ';'-terminated, with "key=value|" pairs inside, one
                // Impuestos entry per ';'.
                if (impuestos != "N/A")
                {
                    // For example, "codigo_impuesto=1|porcentaje_impuesto=19.00|;" becomes one
                    // Impuestos entry. A missing final ';' drops the last record.
                    string[] registros_impuestos = impuestos.Split(';');
                    vppost.nota_credito[0].impuestos = new Impuestos[registros_impuestos.Length - 1];
                    for (int i = 0; i < registros_impuestos.Length - 1; i++)
                    {
                        // Each tax entry is created before its pairs are read, so an empty record
                        // still produces an entry with default fields.
                        vppost.nota_credito[0].impuestos[i] = new Impuestos();
                        string[] campos_impuestos = registros_impuestos[i].Split('|');
                        for (int j = 0; j < campos_impuestos.Length; j++)
                        {
                            // As in the other sections, a matching key with no '=' throws on
                            // par_impuesto[1] before the try, and the exception leaves the method.
                            string[] par_impuesto = campos_impuestos[j].Split('=');
                            if (par_impuesto[0] == "codigo_impuesto")
                            {
                                if (par_impuesto[1] != "N/A")
                                {
                                    try
                                    {
                                        // A bad codigo_impuesto is logged and that entry's code
                                        // keeps its default. "N/A" sets it to 0 explicitly.
                                        vppost.nota_credito[0].impuestos[i].codigo_impuesto = Convert.ToInt32(par_impuesto[1]);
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
                                    vppost.nota_credito[0].impuestos[i].codigo_impuesto = 0;
                                }
                            }
                            else
                            {
                                if (par_impuesto[0] == "porcentaje_impuesto")
                                {
                                    if (par_impuesto[1] != "N/A")
                                    {
                                        try
                                        {
                                            // porcentaje_impuesto, valor_base_calculo_impuesto and
                                            // valor_total_impuesto are kept as text. Only the code
                                            // is converted to a number.
                                            vppost.nota_credito[0].impuestos[i].porcentaje_impuesto = par_impuesto[1];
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
                                        vppost.nota_credito[0].impuestos[i].porcentaje_impuesto = "";
                                    }
                                }
                                else
                                {
                                    if (par_impuesto[0] == "valor_base_calculo_impuesto")
                                    {
                                        if (par_impuesto[1] != "N/A")
                                        {
                                            try
                                            {
                                                vppost.nota_credito[0].impuestos[i].valor_base_calculo_impuesto = par_impuesto[1];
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
                                            vppost.nota_credito[0].impuestos[i].valor_base_calculo_impuesto = "";
                                        }
                                    }
                                    else
                                    {
                                        if (par_impuesto[0] == "valor_total_impuesto")
                                        {
                                            if (par_impuesto[1] != "N/A")
                                            {
                                                try
                                                {
                                                    vppost.nota_credito[0].impuestos[i].valor_total_impuesto = par_impuesto[1];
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
                                                vppost.nota_credito[0].impuestos[i].valor_total_impuesto = "";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Notes and header fields are only filled when encabezado is given. With "N/A" the
                // encabezado object is still sent, but its fields stay at their defaults.
                if (encabezado != "N/A")
                {
                   
                    // Notes are read only when encabezado is given. With encabezado set to "N/A",
                    // the note array is never created, even if notas has content.
                    if (notas != "N/A")
                    {
                        // Notes are ';'-terminated records, each made of "name:value|" pieces.
                        // Each record is turned into a single-quoted object text. For example,
                        // "a:1|b:2|;" gives "{'a':'1','b':'2'}".
                        string[] registros_notas = notas.Split(';');
                        
                        
                        int indicenota = 1;
                        if (registros_notas.Length > 1)
                        {
                            indicenota = registros_notas.Length - 1;
                        }
                        else
                        {
                            indicenota = registros_notas.Length;
                        }
                       
                        
                        // Only one note string is ever sent; every record's pairs are gathered
                        // into nota[0].
                        vppost.nota_credito[0].encabezado.nota = new string[1];
                        vppost.nota_credito[0].encabezado.nota[0] = "";
                        string cadena_a_concatenar = "";
                        // Only records before the last ';' are read. Because cadena_a_concatenar
                        // carries over between records, "a:1|;b:2|;" ends as the single object
                        // "{'a':'1','b':'2'}".
                        for (int i = 0; i < registros_notas.Length - 1; i++)
                        {
                            string[] campos_notas = registros_notas[i].Split('|');

                            Cadena cadena = new Cadena();
                            cadena.Relleno = "";
                            // nota[0] is cleared at the start of each record and rebuilt below
                            // from everything gathered so far. The pass over the final record
                            // leaves the complete object.
                            vppost.nota_credito[0].encabezado.nota[0] = "";
                            string linea_auxiliar = "";
                            string totalconcatenado = "";
                            // Reading stops at the first empty piece, so the trailing '|' of a
                            // record ends it.
                            for (int j = 0; j < campos_notas.Length; j++)
                            {
                                if (campos_notas[j] != "")
                                {
                                    // Each piece needs a ':'. Without one, par_nota[1] throws and the
                                    // whole method fails. Only the first ':' splits the piece.
                                    string[] par_nota = campos_notas[j].Split(new[] { ':' }, 2);
                                    // Name and value are placed between single quotes as they are.
                                    // No character inside them is escaped.
                                    linea_auxiliar = "'" + par_nota[0] + "':'" + par_nota[1] + "'";
                                    // Each pair is followed by a comma. cadena_a_concatenar is
                                    // declared outside the record loop, which is why pairs build
                                    // up across records.
                                    cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                                }
                                else
                                {
                                    // Stopping at the first empty piece means "a:1||b:2|" keeps
                                    // only a, because the doubled '|' creates an empty piece
                                    // before b.
                                    break;
                                }
                            }

                            Cadena cadena1 = new Cadena();
                            // TrimEnd removes the comma added after the last pair before the
                            // braces are closed; records with no pair so far give "{}".
                            totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                            // ';' cannot appear inside a note because it ends a record, so
                            // "<puntoycoma>" is written instead and turned back into ';' here.
                            vppost.nota_credito[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                        }
                    }
                    else
                    {
                        // Without notes, the array still holds one empty string, so the note field
                        // is always a one-element array.
                        int largoarray = 1;
                        vppost.nota_credito[0].encabezado.nota = new string[largoarray];
                        OtrosNotas otrasnotas = new OtrosNotas();
                        vppost.nota_credito[0].encabezado.nota[0] = "";
                    }
                    // Header pairs must end with '|', because the last piece is skipped.
                    string[] lineas_encabezado = encabezado.Split('|');
                    // The header loop skips the last piece, unlike the fc scan above. An id placed
                    // last without a trailing '|' still names the marker files but is not put into
                    // the request.
                    for (int i = 0; i < lineas_encabezado.Length - 1; i++)
                    {
                        string[] par_encabezado = lineas_encabezado[i].Split('=');
                        if (par_encabezado[0] == "id_nota_credito")
                        {
                            if (par_encabezado[1] != "N/A")
                            {
                                try
                                {
                                    // id_nota_credito goes into the request from this pair,
                                    // independently of fc. With "N/A" the request gets "", while
                                    // fc, which is read without any "N/A" check, becomes the text
                                    // "N/A".
                                    vppost.nota_credito[0].encabezado.id_nota_credito = par_encabezado[1];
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
                                vppost.nota_credito[0].encabezado.id_nota_credito = "";
                            }
                        }
                        else
                        {
                            if (par_encabezado[0] == "fecha")
                            {
                                if (par_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // fecha and hora are copied as text, with no date or time
                                        // parsing, so the caller's format is sent unchanged.
                                        vppost.nota_credito[0].encabezado.fecha = par_encabezado[1];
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
                                    vppost.nota_credito[0].encabezado.fecha = "";
                                }
                            }
                            else
                            {
                                if (par_encabezado[0] == "hora")
                                {
                                    if (par_encabezado[1] != "N/A")
                                    {
                                        try
                                        {
                                            vppost.nota_credito[0].encabezado.hora = par_encabezado[1];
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
                                        vppost.nota_credito[0].encabezado.hora = "";
                                    }
                                }
                                else
                                {
                                    if (par_encabezado[0] == "moneda")
                                    {
                                        if (par_encabezado[1] != "N/A")
                                        {
                                            try
                                            {
                                                // moneda is set independently of
                                                // cambio_de_moneda.codigo. Nothing here keeps the
                                                // two equal.
                                                vppost.nota_credito[0].encabezado.moneda = par_encabezado[1];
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
                                            vppost.nota_credito[0].encabezado.moneda = "";
                                        }
                                    }
                                    else
                                    {
                                        if (par_encabezado[0] == "tipo_nota_credito")
                                        {
                                            if (par_encabezado[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // A non-numeric tipo_nota_credito is logged and left
                                                    // unset. "N/A" defaults it to 2.
                                                    vppost.nota_credito[0].encabezado.tipo_nota_credito = Convert.ToInt32(par_encabezado[1]);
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
                                                vppost.nota_credito[0].encabezado.tipo_nota_credito  = 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                if (informacion_factura != "N/A")
                {
                    // The invoice reference loops over every piece, including the last, so a
                    // trailing '|' is optional here. The empty tail matches no key.
                    string[] campos_informacion_factura = informacion_factura.Split('|');
                    for (int i = 0; i < campos_informacion_factura.Length; i++)
                    {
                        string[] par_informacion_factura = campos_informacion_factura[i].Split('=');
                        // A trailing '|' or a doubled '|' only adds empty pieces, which match no
                        // key, so they do no harm in this section.
                        if (par_informacion_factura[0] == "id_factura")
                        {
                            if (par_informacion_factura[1] != "N/A")
                            {
                                try
                                {
                                    vppost.nota_credito[0].informacion_factura.id_factura = par_informacion_factura[1];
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
                                vppost.nota_credito[0].informacion_factura.id_factura = "";
                            }
                        }
                        else
                        {
                            if (par_informacion_factura[0] == "codigo_unico_factura")
                            {
                                if (par_informacion_factura[1] != "N/A")
                                {
                                    try
                                    {
                                        // codigo_unico_factura is copied as text. Its length and
                                        // format are not checked here.
                                        vppost.nota_credito[0].informacion_factura.codigo_unico_factura = par_informacion_factura[1];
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
                                    vppost.nota_credito[0].informacion_factura.codigo_unico_factura = "";
                                }
                            }
                            else
                            {
                                if (par_informacion_factura[0] == "fecha")
                                {
                                    if (par_informacion_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // These fecha and hora keys share names with the
                                            // header ones, but each argument is parsed on its own,
                                            // so they never overwrite each other.
                                            vppost.nota_credito[0].informacion_factura.fecha = par_informacion_factura[1];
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
                                        vppost.nota_credito[0].informacion_factura.fecha = "";
                                    }
                                }
                                else
                                {
                                    if (par_informacion_factura[0] == "hora")
                                    {
                                        if (par_informacion_factura[1] != "N/A")
                                        {
                                            try
                                            {
                                                vppost.nota_credito[0].informacion_factura.hora = par_informacion_factura[1];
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
                                            vppost.nota_credito[0].informacion_factura.hora = "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The buyer's name, its RUT lists and its other fields are all read only when
                // informacion_adquiriente is not "N/A".
                if (informacion_adquiriente != "N/A")
                {
                    // Nombre is created only when a name string is given, so with "N/A" the name
                    // object stays unset.
                    if (nombre != "N/A")
                    {
                        // Nombre exists only when the name string is given. Any of its four fields
                        // that are missing from the string stay unset, while "N/A" sets a field to
                        // "".
                        vppost.nota_credito[0].informacion_adquiriente.nombre = new Nombre();
                        string[] campos_nombre = nombre.Split('|');
                        // Name pairs are read to the end, so no trailing '|' is needed.
                        for (int i = 0; i < campos_nombre.Length; i++)
                        {
                            // A name containing '=' keeps only the text before it, because only
                            // par_nombre[1] is copied.
                            string[] par_nombre = campos_nombre[i].Split('=');
                            if (par_nombre[0] == "razon_social")
                            {
                                if (par_nombre[1] != "N/A")
                                {
                                    try
                                    {
                                        // razon_social and the person-name keys are independent. A
                                        // string may give a company name, person names, or both,
                                        // and each is stored as given.
                                        vppost.nota_credito[0].informacion_adquiriente.nombre.razon_social = par_nombre[1];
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
                                    vppost.nota_credito[0].informacion_adquiriente.nombre.razon_social = "";
                                }
                            }
                            else
                            {
                                if (par_nombre[0] == "primer_nombre")
                                {
                                    if (par_nombre[1] != "N/A")
                                    {
                                        try
                                        {
                                            vppost.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = par_nombre[1];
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
                                        vppost.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = "";
                                    }
                                }
                                else
                                {
                                    if (par_nombre[0] == "segundo_nombre")
                                    {
                                        if (par_nombre[1] != "N/A")
                                        {
                                            try
                                            {
                                                vppost.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = par_nombre[1];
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
                                            vppost.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = "";
                                        }
                                    }
                                    else
                                    {
                                        if (par_nombre[0] == "apellido")
                                        {
                                            if (par_nombre[1] != "N/A")
                                            {
                                                try
                                                {
                                                    vppost.nota_credito[0].informacion_adquiriente.nombre.apellido = par_nombre[1];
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
                                                vppost.nota_credito[0].informacion_adquiriente.nombre.apellido = "";
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                
                    // The buyer's own fields come from informacion_adquiriente itself. nombre,
                    // resp_calidades_atributos and usuario_aduanero are separate arguments that
                    // are read only inside this block.
                    string[] campos_informacion_adquiriente = informacion_adquiriente.Split('|');
                    // Buyer pairs must end with '|', because the last piece is skipped.
                    for (int i = 0; i < campos_informacion_adquiriente.Length - 1; i++)
                    {
                        // A matching key with no '=' throws on par_informacion_adquiriente[1]
                        // before the try, and the exception leaves the method.
                        string[] par_informacion_adquiriente = campos_informacion_adquiriente[i].Split('=');
                        if (par_informacion_adquiriente[0] == "tipo_contribuyente")
                        {
                            if (par_informacion_adquiriente[1] != "N/A")
                            {
                                try
                                {
                                    // For tipo_contribuyente, tipo_regimen and
                                    // tipo_identificacion, bad numbers are logged and left at
                                    // their defaults, while "N/A" sets them to 0.
                                    vppost.nota_credito[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(par_informacion_adquiriente[1]);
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
                                // "N/A" is sent as 0, not left unset, for tipo_contribuyente,
                                // tipo_regimen and tipo_identificacion.
                                vppost.nota_credito[0].informacion_adquiriente.tipo_contribuyente = 0;
                            }
                        }
                        else
                        {
                            if (par_informacion_adquiriente[0] == "tipo_regimen")
                            {
                                if (par_informacion_adquiriente[1] != "N/A")
                                {
                                    try
                                    {
                                        vppost.nota_credito[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(par_informacion_adquiriente[1]);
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
                                    vppost.nota_credito[0].informacion_adquiriente.tipo_regimen = 0;
                                }                  
                            }
                            else
                            {
                                if (par_informacion_adquiriente[0] == "tipo_identificacion")
                                {
                                    if (par_informacion_adquiriente[1] != "N/A")
                                    {
                                        try
                                        {
                                            vppost.nota_credito[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(par_informacion_adquiriente[1]);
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
                                        vppost.nota_credito[0].informacion_adquiriente.tipo_identificacion = 0;
                                    }                                
                                }
                                else
                                {
                                    if (par_informacion_adquiriente[0] == "identificacion")
                                    {
                                        if (par_informacion_adquiriente[1] != "N/A")
                                        {
                                            try
                                            {
                                                // identificacion is kept as text, so leading zeros
                                                // and any punctuation in the value are sent
                                                // unchanged.
                                                vppost.nota_credito[0].informacion_adquiriente.identificacion = par_informacion_adquiriente[1];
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
                                            // A missing identificacion is sent as the text "0",
                                            // not as an empty string.
                                            vppost.nota_credito[0].informacion_adquiriente.identificacion = "0";
                                        }
                                                        
                                    }
                                    else
                                    {
                                        if (par_informacion_adquiriente[0] == "correo_electronico")
                                        {
                                            if (par_informacion_adquiriente[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // correo_electronico is one text value. Nothing here
                                                    // checks its form or splits it into several
                                                    // addresses.
                                                    vppost.nota_credito[0].informacion_adquiriente.correo_electronico = par_informacion_adquiriente[1];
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
                                                vppost.nota_credito[0].informacion_adquiriente.correo_electronico = "";
                                            }
                                        }
                                        else
                                        {
                                            if (par_informacion_adquiriente[0] == "numero_movil")
                                            {
                                                if (par_informacion_adquiriente[1] != "N/A")
                                                {
                                                    try
                                                    {
                                                        vppost.nota_credito[0].informacion_adquiriente.numero_movil = par_informacion_adquiriente[1];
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
                                                    vppost.nota_credito[0].informacion_adquiriente.numero_movil = "";
                                                }
                                            }
                                            else
                                            {
                                                if (par_informacion_adquiriente[0] == "nombre_pais")
                                                {
                                                    if (par_informacion_adquiriente[1] != "N/A")
                                                    {
                                                        try
                                                        {
                                                            // nombre_pais and pais are separate keys, as are
                                                            // nombre_ciudad and ciudad, and nombre_departamento
                                                            // and departamento. Each field is set only from its
                                                            // own key.
                                                            vppost.nota_credito[0].informacion_adquiriente.nombre_pais = par_informacion_adquiriente[1];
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
                                                        vppost.nota_credito[0].informacion_adquiriente.nombre_pais = "";
                                                    }
                                                }
                                                else
                                                {
                                                    if (par_informacion_adquiriente[0] == "nombre_ciudad")
                                                    {
                                                        if (par_informacion_adquiriente[1] != "N/A")
                                                        {
                                                            try
                                                            {
                                                                vppost.nota_credito[0].informacion_adquiriente.nombre_ciudad = par_informacion_adquiriente[1];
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
                                                            vppost.nota_credito[0].informacion_adquiriente.nombre_ciudad = "";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (par_informacion_adquiriente[0] == "nombre_departamento")
                                                        {
                                                            if (par_informacion_adquiriente[1] != "N/A")
                                                            {
                                                                try
                                                                {
                                                                    vppost.nota_credito[0].informacion_adquiriente.nombre_departamento = par_informacion_adquiriente[1];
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
                                                                vppost.nota_credito[0].informacion_adquiriente.nombre_departamento = "";
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (par_informacion_adquiriente[0] == "departamento")
                                                            {
                                                                if (par_informacion_adquiriente[1] != "N/A")
                                                                {
                                                                    try
                                                                    {
                                                                        vppost.nota_credito[0].informacion_adquiriente.departamento = par_informacion_adquiriente[1];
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
                                                                    vppost.nota_credito[0].informacion_adquiriente.departamento = "";
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (par_informacion_adquiriente[0] == "zona")
                                                                {
                                                                    if (par_informacion_adquiriente[1] != "N/A")
                                                                    {
                                                                        try
                                                                        {
                                                                            // zona is copied as text. With "N/A" it becomes ""
                                                                            // like the other buyer text fields.
                                                                            vppost.nota_credito[0].informacion_adquiriente.zona = par_informacion_adquiriente[1];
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
                                                                        vppost.nota_credito[0].informacion_adquiriente.zona = "";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (par_informacion_adquiriente[0] == "ciudad")
                                                                    {
                                                                        if (par_informacion_adquiriente[1] != "N/A")
                                                                        {
                                                                            try
                                                                            {
                                                                                vppost.nota_credito[0].informacion_adquiriente.ciudad = par_informacion_adquiriente[1];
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
                                                                            vppost.nota_credito[0].informacion_adquiriente.ciudad = "";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (par_informacion_adquiriente[0] == "direccion")
                                                                        {
                                                                            if (par_informacion_adquiriente[1] != "N/A")
                                                                            {
                                                                                try
                                                                                {
                                                                                    vppost.nota_credito[0].informacion_adquiriente.direccion = par_informacion_adquiriente[1];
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
                                                                                vppost.nota_credito[0].informacion_adquiriente.direccion = "";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (par_informacion_adquiriente[0] == "pais")
                                                                            {
                                                                                if (par_informacion_adquiriente[1] != "N/A")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        vppost.nota_credito[0].informacion_adquiriente.pais = par_informacion_adquiriente[1];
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
                                                                                    vppost.nota_credito[0].informacion_adquiriente.pais = "";
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (resp_calidades_atributos != "N/A")
                    {
                        // Each '|'-terminated piece becomes one list entry, as text, without '='
                        // parsing. For example, "A|B|" gives ["A","B"].
                        string[] campos_resp_calidades_atributos = resp_calidades_atributos.Split('|');
                        // The array size is the number of '|'. An entry may itself contain '=',
                        // because these pieces are not split into pairs. An empty argument gives a
                        // zero-length array.
                        vppost.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[campos_resp_calidades_atributos.Length - 1];
                        for (int i = 0; i < campos_resp_calidades_atributos.Length - 1; i++)
                        {
                            try
                            {
                                // Entries keep their original order and text. Empty pieces caused
                                // by a doubled '|' are kept as empty strings.
                                vppost.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos[i] = campos_resp_calidades_atributos[i];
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
                    if (usuario_aduanero != "N/A")
                    {
                        // Same layout as resp_calidades_atributos: one entry per '|', and the
                        // trailing piece is dropped.
                        string[] campos_usuario_aduanero = usuario_aduanero.Split('|');
                        // usuario_aduanero is sized and filled exactly like
                        // resp_calidades_atributos.
                        vppost.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero = new string[campos_usuario_aduanero.Length - 1];
                        for (int i = 0; i < campos_usuario_aduanero.Length - 1; i++)
                        {
                            try
                            {
                                vppost.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero[i] = campos_usuario_aduanero[i];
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
                // Invoice lines are ';'-terminated records. impuestos_detalle and
                // retenciones_detalle are matched to lines by position, so record i of each
                // belongs to line i.
                if (detalle_factura != "N/A")
                {
                    // For example, "l1;l2;" gives two lines. Without the final ';' the last line
                    // is dropped, and a string with no ';' gives a zero-length array.
                    string[] vDetalle = detalle_factura.Split(';');
                    // impuestos_detalle is split even when it is "N/A". A line with no record of
                    // its own ("N/A", or fewer records than lines) gets an empty tax entry.
                    string[] vImpdetalle = impuestos_detalle.Split(';');
                    // The line slots start as null. They are filled either by the retention pass
                    // or by the line loop below.
                    vppost.nota_credito[0].detalle_factura = new Detalle_FacturaNCvp[(vDetalle.Length - 1)];
                    // When line retentions are given, the line objects are created here first.
                    // A line with no retention record of its own gets no retentions.
                    if (retenciones_detalle != "N/A")
                    {
                        // Record xx of retenciones_detalle belongs to line xx. Records beyond the
                        // number of lines are never read.
                        string[] vrdetalle = retenciones_detalle.Split(';');

                        for (int xx = 0; xx < vDetalle.Length - 1; xx++)
                        {
                            vppost.nota_credito[0].detalle_factura[xx] = new Detalle_FacturaNCvp();
                            // Within one line's record, individual retentions end with '!' and
                            // hold "key=value|" pairs. For example, "a!b!" gives two retentions
                            // for that line.
                            string[] cadenaitemdetalle = (xx < vrdetalle.Length ? vrdetalle[xx] : "").Split('!');
                            // A line whose record has no '!' still gets a retention array, created
                            // with length 0, rather than a null one.
                            vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle = new Retencion_Detalle[(cadenaitemdetalle.Length - 1)];
                            for (int i = 0; i < cadenaitemdetalle.Length - 1; i++)
                            {
                                vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle[i] = new Retencion_Detalle();
                                string[] campos_retencion_detalle = cadenaitemdetalle[i].Split('|');
                                // Every piece is visited, so the '|' before each '!' is optional.
                                // The empty piece it would leave matches no key.
                                for (int j = 0; j < campos_retencion_detalle.Length; j++)
                                {
                                    string[] par_retencion_detalle = campos_retencion_detalle[j].Split('=');
                                    if (par_retencion_detalle[0] == "codigo")
                                    {
                                        if (par_retencion_detalle[1] != "N/A")
                                        {
                                            try
                                            {
                                                // A non-numeric code is logged and that retention's
                                                // codigo keeps its default. "N/A" also leaves it
                                                // unset.
                                                vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle[i].codigo = Convert.ToInt32(par_retencion_detalle[1]);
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
                                    else
                                    {
                                        if (par_retencion_detalle[0] == "porcentaje")
                                        {
                                            if (par_retencion_detalle[1] != "N/A")
                                            {
                                                try 
                                                {
                                                    // porcentaje, valor_base and valor_retenido are
                                                    // copied as text, just like the note-level
                                                    // retentions.
                                                    vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle[i].porcentaje = par_retencion_detalle[1];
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
                                        else
                                        {
                                            if (par_retencion_detalle[0] == "valor_base")
                                            {
                                                if (par_retencion_detalle[1] != "N/A")
                                                {
                                                    try
                                                    {
                                                        vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle[i].valor_base = par_retencion_detalle[1];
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
                                            else
                                            {
                                                if (par_retencion_detalle[0] == "valor_retenido")
                                                {
                                                    if (par_retencion_detalle[1] != "N/A")
                                                    {
                                                        try
                                                        {
                                                            vppost.nota_credito[0].detalle_factura[xx].retenciones_detalle[i].valor_retenido = par_retencion_detalle[1];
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
                            }
                        }
                    }


                    // Each line's index x pairs it with record x of impuestos_detalle, so the
                    // records must come in the same order as the lines.
                    for (int x = 0; x < vDetalle.Length - 1; x++)
                    {
                        // Lines already exist only if the retention pass above ran. Otherwise they
                        // are created here, so both paths leave every slot filled before its
                        // fields are set.
                        if (vppost.nota_credito[0].detalle_factura[x] == null)
                            vppost.nota_credito[0].detalle_factura[x] = new Detalle_FacturaNCvp();
                        // Each line gets exactly one tax entry, one charge/discount entry and one
                        // unit-values object. Any earlier contents of these are replaced here.
                        vppost.nota_credito[0].detalle_factura[x].impuestos_detalle = new Impuestos_Detalle();
                        // cargo_descuento, valores_unitarios and codificacion_estandar are created
                        // before the line's pairs are read, so the keys below can write into them
                        // directly.
                        vppost.nota_credito[0].detalle_factura[x].cargo_descuento = new Cargo_Descuento();
                        vppost.nota_credito[0].detalle_factura[x].valores_unitarios = new Valores_UnitariosNC();
                        vppost.nota_credito[0].detalle_factura[x].codificacion_estandar = new Codificacion_Estandar();
                        string[] cadenaitemimp = (x < vImpdetalle.Length ? vImpdetalle[x] : "").Split('|');
                        // The line's tax pairs are read to the end, so a trailing '|' is optional.
                        for (int o = 0; o < cadenaitemimp.Length; o++)
                        {
                            // For example, "codigo_impuesto=1|porcentaje_impuesto=19.00" fills
                            // line x's tax entry. A matching key with no '=' throws here, outside
                            // any try.
                            string[] par_impuesto_detalle = cadenaitemimp[o].Split('=');
                            if (par_impuesto_detalle[0] == "codigo_impuesto")
                            {
                                if (par_impuesto_detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        // A non-numeric line tax code is logged and the code keeps
                                        // its default. "N/A" sets it to 0 explicitly.
                                        vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.codigo_impuesto = Convert.ToInt32(par_impuesto_detalle[1]);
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
                                    vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.codigo_impuesto = 0;
                                }
                            }
                            else
                            {
                                if (par_impuesto_detalle[0] == "porcentaje_impuesto")
                                {
                                    if (par_impuesto_detalle[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The line tax percentage, base and value are kept as
                                            // text, unlike cantidad, which is parsed as a decimal.
                                            vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.porcentaje_impuesto = par_impuesto_detalle[1];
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
                                        vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.porcentaje_impuesto = "";
                                    }
                                }
                                else
                                {
                                    if (par_impuesto_detalle[0] == "valor_base_impuesto")
                                    {
                                        if (par_impuesto_detalle[1] != "N/A")
                                        {
                                            try
                                            {
                                                vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.valor_base_impuesto = par_impuesto_detalle[1];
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
                                            vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.valor_base_impuesto = "";
                                        }
                                    }
                                    else
                                    {
                                        if (par_impuesto_detalle[0] == "valor_impuesto")
                                        {
                                            if (par_impuesto_detalle[1] != "N/A")
                                            {
                                                try
                                                {
                                                    vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.valor_impuesto = par_impuesto_detalle[1];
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
                                                vppost.nota_credito[0].detalle_factura[x].impuestos_detalle.valor_impuesto = "";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The line's own pairs are also read to the end. A key that is repeated
                        // keeps its last value.
                        string[] cadenaitem = vDetalle[x].Split('|');
                        for (int c = 0; c < cadenaitem.Length; c++)
                        {
                            // A matching key with no '=' throws on par_detalle[1] before the try,
                            // and the exception leaves the method.
                            string[] par_detalle = cadenaitem[c].Split('=');

                            if (par_detalle[0] == "marca")
                            {
                                if (par_detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        // marca and modelo are copied as text. With "N/A" they
                                        // become "".
                                        vppost.nota_credito[0].detalle_factura[x].marca = par_detalle[1];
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
                                    vppost.nota_credito[0].detalle_factura[x].marca = "";
                                }
                            }
                            else
                            {
                                if (par_detalle[0] == "modelo")
                                {
                                    if (par_detalle[1] != "N/A")
                                    {
                                        try
                                        {
                                            vppost.nota_credito[0].detalle_factura[x].modelo = par_detalle[1];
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
                                        vppost.nota_credito[0].detalle_factura[x].modelo = "";
                                    }
                                }
                                else
                                {
                                    if (par_detalle[0] == "cod_grupo_bien_servicio")
                                    {
                                        if (par_detalle[1] != "N/A")
                                        {
                                            try
                                            {
                                                // A non-numeric cod_grupo_bien_servicio is logged
                                                // and stays at its default. Only "N/A" gives 999.
                                                vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(par_detalle[1]);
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
                                            // A missing cod_grupo_bien_servicio is sent as 999.
                                            vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_grupo_bien_servicio = 999;
                                        }
                                    }
                                    else
                                    {
                                        if (par_detalle[0] == "nombre_grupo_bien_servicio")
                                        {
                                            if (par_detalle[1] != "N/A")
                                            {
                                                try
                                                {
                                                    vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.nombre_grupo_bien_servicio = par_detalle[1];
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
                                                vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.nombre_grupo_bien_servicio = "";
                                            }
                                        }
                                        else
                                        {
                                            if (par_detalle[0] == "cod_segmento_bien_servicio")
                                            {
                                                if (par_detalle[1] != "N/A")
                                                {
                                                    try
                                                    {
                                                        // cod_segmento_bien_servicio and cod_bien_servicio
                                                        // are stored as text, while cod_grupo_bien_servicio
                                                        // is converted to an int.
                                                        vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_segmento_bien_servicio = par_detalle[1];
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
                                                    vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_segmento_bien_servicio = "";
                                                }
                                            }
                                            else
                                            {
                                                if (par_detalle[0] == "cod_bien_servicio")
                                                {
                                                    if (par_detalle[1] != "N/A")
                                                    {
                                                        try
                                                        {
                                                            vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_bien_servicio = par_detalle[1];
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
                                                        vppost.nota_credito[0].detalle_factura[x].codificacion_estandar.cod_bien_servicio = "";
                                                    }
                                                }
                                                else
                                                {
                                                    if (par_detalle[0] == "numero_linea")
                                                    {
                                                        if (par_detalle[1] != "N/A")
                                                        {
                                                            try
                                                            {
                                                                // numero_linea is taken exactly as given. Nothing
                                                                // ties it to the line's position x, and "N/A" gives
                                                                // 0.
                                                                vppost.nota_credito[0].detalle_factura[x].numero_linea = Convert.ToInt32(par_detalle[1]);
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
                                                            vppost.nota_credito[0].detalle_factura[x].numero_linea = 0;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (par_detalle[0] == "cantidad")
                                                        {
                                                            if (par_detalle[1] != "N/A")
                                                            {
                                                                try
                                                                {
                                                                    // The '.' in the input is replaced with
                                                                    // SeparadorDecimal before decimal.Parse, which uses
                                                                    // the current culture. This lets "2.5" parse where
                                                                    // the culture's decimal separator is a comma. A
                                                                    // failure is logged and cantidad stays at its
                                                                    // default.
                                                                    vppost.nota_credito[0].detalle_factura[x].cantidad = decimal.Parse(par_detalle[1].Replace(".", SeparadorDecimal));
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
                                                                // "N/A" sets cantidad to 0.
                                                                vppost.nota_credito[0].detalle_factura[x].cantidad = 0;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (par_detalle[0] == "unidad_de_cantidad")
                                                            {
                                                                if (par_detalle[1] != "N/A")
                                                                {
                                                                    try
                                                                    {
                                                                        // unidad_de_cantidad is copied as text and is not
                                                                        // checked against any list of units.
                                                                        vppost.nota_credito[0].detalle_factura[x].unidad_de_cantidad = par_detalle[1];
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
                                                                    vppost.nota_credito[0].detalle_factura[x].unidad_de_cantidad = "";
                                                                }

                                                            }
                                                            else
                                                            {
                                                                if (par_detalle[0] == "valor_unitario")
                                                                {
                                                                    if (par_detalle[1] != "N/A")
                                                                    {
                                                                        try
                                                                        {
                                                                            // valor_unitario is stored as text, so unlike
                                                                            // cantidad it is not converted with the decimal
                                                                            // separator.
                                                                            vppost.nota_credito[0].detalle_factura[x].valor_unitario = par_detalle[1];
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
                                                                        vppost.nota_credito[0].detalle_factura[x].valor_unitario = "";
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (par_detalle[0] == "descripcion")
                                                                    {
                                                                        if (par_detalle[1] != "N/A")
                                                                        {
                                                                            try
                                                                            {

                                                                                // caracter holds only the text up to any '=' in the
                                                                                // description, because the pair was split on '='
                                                                                // before this point.
                                                                                string caracter = par_detalle[1];
                                                                                // The placeholder tokens in the input are expanded
                                                                                // into the "~|~" separators and line breaks that the
                                                                                // description carries. "<salto>" becomes a CRLF
                                                                                // surrounded by spaces.
                                                                                vppost.nota_credito[0].detalle_factura[x].descripcion = caracter.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                                                                                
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
                                                                            // An "N/A" description is sent as "", with no
                                                                            // placeholder expansion.
                                                                            vppost.nota_credito[0].detalle_factura[x].descripcion = "";
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        if (par_detalle[0] == "valor_total_detalle_con_cargo_descuento")
                                                                        {
                                                                            if (par_detalle[1] != "N/A")
                                                                            {
                                                                                try
                                                                                {
                                                                                    // valor_total_detalle_con_cargo_descuento and
                                                                                    // valor_total_detalle are copied as text and never
                                                                                    // computed from cantidad and valor_unitario.
                                                                                    vppost.nota_credito[0].detalle_factura[x].valor_total_detalle_con_cargo_descuento = par_detalle[1];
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
                                                                                vppost.nota_credito[0].detalle_factura[x].valor_total_detalle_con_cargo_descuento = "";
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            if (par_detalle[0] == "valor_total_detalle")
                                                                            {
                                                                                if (par_detalle[1] != "N/A")
                                                                                {
                                                                                    try
                                                                                    {
                                                                                        vppost.nota_credito[0].detalle_factura[x].valor_total_detalle = par_detalle[1];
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
                                                                                    vppost.nota_credito[0].detalle_factura[x].valor_total_detalle = "";
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                if (par_detalle[0] == "cargo_es_descuento")
                                                                                {
                                                                                    if (par_detalle[1] != "N/A")
                                                                                    {
                                                                                        try
                                                                                        {
                                                                                            // Convert.ToBoolean accepts "True" or "False" in any
                                                                                            // letter case. Anything else is logged, and
                                                                                            // es_descuento keeps its previous value.
                                                                                            vppost.nota_credito[0].detalle_factura[x].cargo_descuento.es_descuento = Convert.ToBoolean(par_detalle[1]);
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
                                                                                        // "N/A" is sent as false.
                                                                                        vppost.nota_credito[0].detalle_factura[x].cargo_descuento.es_descuento = Convert.ToBoolean("False");
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    if (par_detalle[0] == "cargo_porcentaje_cargo_descuento")
                                                                                    {
                                                                                        if (par_detalle[1] != "N/A")
                                                                                        {
                                                                                            try
                                                                                            {
                                                                                                // The charge or discount percentage, base and value
                                                                                                // are copied as text into the line's single
                                                                                                // Cargo_Descuento.
                                                                                                vppost.nota_credito[0].detalle_factura[x].cargo_descuento.porcentaje_cargo_descuento = par_detalle[1];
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
                                                                                            vppost.nota_credito[0].detalle_factura[x].cargo_descuento.porcentaje_cargo_descuento = "";
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        if (par_detalle[0] == "cargo_valor_base_cargo_descuento")
                                                                                        {
                                                                                            if (par_detalle[1] != "N/A")
                                                                                            {
                                                                                                try
                                                                                                {
                                                                                                    vppost.nota_credito[0].detalle_factura[x].cargo_descuento.valor_base_cargo_descuento = par_detalle[1];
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
                                                                                                vppost.nota_credito[0].detalle_factura[x].cargo_descuento.valor_base_cargo_descuento = "";
                                                                                            }
                                                                                        }
                                                                                        else
                                                                                        {
                                                                                            if (par_detalle[0] == "cargo_valor_cargo_descuento")
                                                                                            {
                                                                                                if (par_detalle[1] != "N/A")
                                                                                                {
                                                                                                    try
                                                                                                    {
                                                                                                        vppost.nota_credito[0].detalle_factura[x].cargo_descuento.valor_cargo_descuento = par_detalle[1];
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
                                                                                                    vppost.nota_credito[0].detalle_factura[x].cargo_descuento.valor_cargo_descuento = "";
                                                                                                }
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                if (par_detalle[0] == "valores_unitarios_valor_impuesto_1")
                                                                                                {
                                                                                                    if (par_detalle[1] != "N/A")
                                                                                                    {
                                                                                                        try
                                                                                                        {
                                                                                                            // The valores_unitarios_* keys fill the per-line
                                                                                                            // Valores_UnitariosNC object created at the top of
                                                                                                            // the loop.
                                                                                                            vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_1 = par_detalle[1];
                                                                                                        }
                                                                                                        catch (Exception ex)
                                                                                                        {
                                                                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                            {
                                                                                                                writer.WriteLine("Error nota_credito detalle_factura.valores unitarios impuesto 1 -" + ex);
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_1 = "";
                                                                                                    }
                                                                                                }
                                                                                                else
                                                                                                {
                                                                                                    if (par_detalle[0] == "valores_unitarios_valor_impuesto_2")
                                                                                                    {
                                                                                                        if (par_detalle[1] != "N/A")
                                                                                                        {
                                                                                                            try
                                                                                                            {
                                                                                                                vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_2 = par_detalle[1];
                                                                                                            }
                                                                                                            catch (Exception ex)
                                                                                                            {
                                                                                                                using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                                {
                                                                                                                    writer.WriteLine("Error nota_credito detalle_factura.valores unitarios impuesto 2 -" + ex);
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_2 = "";
                                                                                                        }
                                                                                                    }
                                                                                                    else
                                                                                                    {
                                                                                                        if (par_detalle[0] == "valores_unitarios_valor_impuesto_3")
                                                                                                        {
                                                                                                            if (par_detalle[1] != "N/A")
                                                                                                            {
                                                                                                                try
                                                                                                                {
                                                                                                                    vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_3 = par_detalle[1];
                                                                                                                }
                                                                                                                catch (Exception ex)
                                                                                                                {
                                                                                                                    using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                                    {
                                                                                                                        writer.WriteLine("Error nota_credito detalle_factura.valores unitarios impuesto 3 -" + ex);
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_3 = "";
                                                                                                            }
                                                                                                        }
                                                                                                        else
                                                                                                        {
                                                                                                            if (par_detalle[0] == "valores_unitarios_valor_impuesto_4")
                                                                                                            {
                                                                                                                if (par_detalle[1] != "N/A")
                                                                                                                {
                                                                                                                    try
                                                                                                                    {
                                                                                                                        vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_4 = par_detalle[1];
                                                                                                                    }
                                                                                                                    catch (Exception ex)
                                                                                                                    {
                                                                                                                        using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                                        {
                                                                                                                            writer.WriteLine("Error nota_credito detalle_factura.valores unitarios impuesto 4 -" + ex);
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_impuesto_4 = "";
                                                                                                                }
                                                                                                            }
                                                                                                            else
                                                                                                            {
                                                                                                                if (par_detalle[0] == "valor_a_pagar")
                                                                                                                {
                                                                                                                    if (par_detalle[1] != "N/A")
                                                                                                                    {
                                                                                                                        try
                                                                                                                        {
                                                                                                                            // valor_a_pagar is the last unit value. Like the
                                                                                                                            // other unit values it is kept as text.
                                                                                                                            vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_a_pagar = par_detalle[1];
                                                                                                                        }
                                                                                                                        catch (Exception ex)
                                                                                                                        {
                                                                                                                            using (StreamWriter writer = new StreamWriter("log.txt", true))
                                                                                                                            {
                                                                                                                                writer.WriteLine("Error nota_credito detalle_factura.valores unitarios valor a pagar -" + ex);
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                    else
                                                                                                                    {
                                                                                                                        vppost.nota_credito[0].detalle_factura[x].valores_unitarios.valor_a_pagar = "";
                                                                                                                    }
                                                                                                                }
                                                                                                                else
                                                                                                                {
                                                                                                                    if (par_detalle[0] == "nota_detalle")
                                                                                                                    {
                                                                                                                        if (par_detalle[1] != "N/A")
                                                                                                                        {
                                                                                                                            try
                                                                                                                            {
                                                                                                                                // nota_detalle is stored as plain text, with none of
                                                                                                                                // the placeholder expansion applied to descripcion.
                                                                                                                                vppost.nota_credito[0].detalle_factura[x].nota_detalle = par_detalle[1];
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
                                                                                                                            vppost.nota_credito[0].detalle_factura[x].nota_detalle = "";
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
                // The whole request object is serialized once, unindented. The same text is both
                // written to disk and posted.
                string json_nota_credito = JsonConvert.SerializeObject(vppost, Newtonsoft.Json.Formatting.None).Trim();
                // json.json in the current directory is overwritten on every send, so it holds
                // only the last payload posted.
                using (StreamWriter writer = new StreamWriter("json.json", false))
                {
                    // WriteLine adds a line break after the payload in the file. The text that is
                    // posted is the trimmed string, with no break.
                    writer.WriteLine(json_nota_credito);
                }
                // The token is sent as a bearer credential in the authorization header.
                string bearer = " Bearer " + token;
                // A new RestClient is built for each call, with urlp as its base URL. The request
                // below has no resource path, so it posts to urlp itself.
                var client = new RestClient(urlp);
                var requestpt = new RestRequest(Method.POST);
                // The accept header asks for a JSON reply, which the parsing after the post relies
                // on.
                requestpt.AddHeader("accept", "application/json");
                // The header name is written in lower case. HTTP header names are
                // case-insensitive, so this works the same as Authorization.
                requestpt.AddHeader("authorization", bearer);
                // The multipart body is written by hand, not by RestSharp, so the boundary in the
                // body text and the one in the content type must stay identical. The placeholder
                // words are replaced by plain string Replace: the JSON goes in first, then
                // documento_obligado.
                string contenido = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json_nota_credito).Replace("documentoobligado", documento_obligado);
                // The two bodies differ only in the extra testSetId part, which is sent only in
                // test mode.
                if(testid=="")
                    requestpt.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json_nota_credito).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
                else
                    requestpt.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--".Replace("factura", json_nota_credito).Replace("documentoobligado", documento_obligado).Replace("TESTID", testid), ParameterType.RequestBody);
                // The body set just above uses standard multipart framing: each part starts with
                // two dashes plus the boundary from the content type, and the last boundary ends
                // with two more dashes. json_respuesta is cleared so only this post's reply is
                // inspected.
                json_respuesta = "";
                try
                {
                    // If Execute throws, the exception is appended to ErrorDll.json and json_respuesta stays
                    // "". No marker is written, so the next call will try again.
                    IRestResponse responsept = client.Execute(requestpt);
                    // Execute does not throw on an HTTP error status, so a 4xx or 5xx reply body
                    // goes through the same inspection as a success.
                    json_respuesta = responsept.Content.ToString();
                }
                catch (Exception ex)
                {
                    // ErrorDll.json is opened in the current directory in append mode, so failures
                    // from every call build up in one file.
                    string path = "ErrorDll.json";
                    using (StreamWriter writer = new StreamWriter(path, true))
                    {
                        writer.WriteLine(ex);
                    }
                    // The exception is also written to the console, with its full ToString text
                    // placed before "Exception caught.".
                    Console.WriteLine("{0} Exception caught.", ex);
                }

                
                // An empty or null json_respuesta gives a null result from DeserializeObject, and all marker
                // handling is skipped. A reply that is not JSON is left null the same way, and
                // returned as it is.
                dynamic respuesta_json = null;
                // With no target type, DeserializeObject returns a JSON.NET token, and its fields
                // such as codigo_error are then read through dynamic access.
                try { respuesta_json = JsonConvert.DeserializeObject(json_respuesta); } catch (JsonException) { }
                // Marker files are written only inside this block, so a failed post or an empty
                // reply never changes any marker.
                if (respuesta_json!=null)
                {
                    // Codes 28 and 98 write a waiting marker and return the service's reply
                    // unchanged. The same note is then refused with code 8 for the rest of the
                    // day.
                    if (respuesta_json.codigo_error == "28" || respuesta_json.codigo_error == "98")
                    {
                        consecutivo_nota_credito = "Error_8_Nota_Credito_" + fc.Trim() + ".txt";
                        direccion_consecutivo = direccion + "\\" + consecutivo_nota_credito;
                        // File.CreateText overwrites an existing marker and resets its write time
                        // to now. The same-day check at the top of the method reads exactly that
                        // time.
                        using (StreamWriter writer = File.CreateText(direccion_consecutivo))
                        {
                            // Only the marker's existence and write time are read later. Its text
                            // is never read.
                            writer.Write("En Espera");
                        }
                    }
                    else
                    {
                        // Code "0" writes no marker and returns the service's reply as is, so a
                        // later call with the same id is sent again.
                        if (respuesta_json != null && respuesta_json.codigo_error != "0")
                        {
                            // The raw reply text is searched for word fragments, with the leading
                            // letter dropped, so both capitalized and lowercase forms match. A hit
                            // means the service already holds the note: a processed marker is
                            // written and code 1 replaces the reply.
                            if (json_respuesta.IndexOf("rocesado") != -1 || json_respuesta.IndexOf("teriormente") != -1 || json_respuesta.IndexOf("egistrado") != -1)
                            {
                                // consecutivo_nota_credito and direccion_consecutivo are reused
                                // here for the processed-marker path. Their earlier values are no
                                // longer needed at this point.
                                consecutivo_nota_credito = "Error_01_Nota_Credito_" + fc.Trim() + ".txt";
                                direccion_consecutivo = direccion + "\\" + consecutivo_nota_credito;
                                using (StreamWriter writer = File.CreateText(direccion_consecutivo))
                                {
                                    // The processed marker written here is the one the third check
                                    // at the top of the method looks for. From now on this note
                                    // returns code 1 without being sent.
                                    writer.Write("Procesado");
                                }
                                Registro_Error registro_error = new Registro_Error();
                                registro_error.codigo_error = "1";
                                registro_error.descripcion_error = "Ya esta procesada Nota_Credito_" + fc.Trim() + " Control belritro.dll";
                                registro_error.resultado = new Resultado[1];
                                registro_error.resultado[0] = new Resultado();
                                registro_error.resultado[0].propiedad = "";
                                registro_error.resultado[0].descripcion = "";
                                // The service's reply is replaced, so the caller sees the local
                                // code 1 object instead of the service's own wording.
                                json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();

                            }
                            else
                            {
                                // Any other error counts one failed attempt in an Error_02 file,
                                // one "1|" per failure. The service's reply is returned unchanged
                                // until the limit is reached.
                                string consecutivo_nota_creditoerror = "Error_02_Nota_Credito_" + fc.Trim() + ".txt";
                                // The counter file sits in the same webhook folder as the markers
                                // and follows the same naming with 02.
                                string direccion_consecutivoerror = direccion + "\\" + consecutivo_nota_creditoerror;
                                if (!File.Exists(direccion_consecutivoerror))
                                {
                                    // The first failure only creates the counter. The limit check
                                    // below runs from the second failure on.
                                    using (StreamWriter writer = File.CreateText(direccion_consecutivoerror))
                                    {
                                        // The first failure writes "1|" without a line break. The
                                        // appends below add "1|" plus a line break, and the breaks
                                        // are removed again before counting.
                                        writer.Write("1|");
                                    }
                                }
                                else
                                {
                                    using (StreamWriter writer = File.AppendText(direccion_consecutivoerror))
                                    {
                                        // Each later failure appends "1|" and a line break, so
                                        // after the second failure the file holds "1|1|" followed
                                        // by a break.
                                        writer.WriteLine("1|");
                                    }
                                    // The count is the number of '|' in the file. For example,
                                    // after the second failure the file holds "1|1|" and longitud
                                    // is 2.
                                    string lines = System.IO.File.ReadAllText(direccion_consecutivoerror);
                                    // Line breaks of every style are removed so that only '|'
                                    // separates the entries. The final count does not depend on
                                    // how lines were ended.
                                    string cadena1 = lines.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                                    string[] entradas_contador = cadena1.Split('|');
                                    // Splitting "1|1|1|" gives four pieces, the last one empty, so
                                    // longitud is 3. The empty tail is why one is subtracted.
                                    int longitud = entradas_contador.Length - 1;
                                    // The limit is passed on the sixth failure, when the file
                                    // holds six entries. The counter is then deleted, the 99
                                    // marker is written, and code 99 is returned from this call
                                    // on.
                                    if (longitud > 5)
                                    {
                                        // The counter is deleted before the 99 marker is written,
                                        // so the Error_02 file never outlives the limit.
                                        File.Delete(direccion_consecutivoerror);
                                        consecutivo_nota_credito = "Error_99_Nota_Credito_" + fc.Trim() + ".txt";
                                        direccion_consecutivo = direccion + "\\" + consecutivo_nota_credito;
                                        // This is the same Error_99 path that the first check at
                                        // the top of the method tests, so every later call for
                                        // this note returns code 99.
                                        using (StreamWriter writer = File.CreateText(direccion_consecutivo))
                                        {
                                            writer.Write("Excedio intentos");
                                        }
                                        Registro_Error registro_error = new Registro_Error();
                                        registro_error.codigo_error = "99";
                                        registro_error.descripcion_error = "Excedio intentos Nota_Credito_" + fc.Trim() + " Control belritro.dll";
                                        registro_error.resultado = new Resultado[1];
                                        registro_error.resultado[0] = new Resultado();
                                        registro_error.resultado[0].propiedad = "";
                                        registro_error.resultado[0].descripcion = "";
                                        // On the call that reaches the limit, the service's reply
                                        // is replaced by this local code 99 object.
                                        json_respuesta = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This is either the service's reply or the JSON built by a marker branch. It is ""
            // only when the post failed.
            return json_respuesta;
        }
    }
}
