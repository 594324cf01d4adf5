/*
 * Turns the delimited text blocks passed to nota_debitovp into a debit-note object graph,
 * serializes it with Newtonsoft.Json and posts it through RestSharp as a hand-built multipart
 * body. It returns either the service's reply or a local JSON status record. Before any parsing it
 * stamps the version of the DLL found in ruta into generalidades, then checks marker files under
 * ruta\webhook named after the note id, so a note on hold for the day, already processed or past
 * its retry limit is answered locally and never sent. Each block is split on its separators and
 * matched key by key into objects created up front, and a field that fails to convert is appended
 * to log.txt while parsing goes on. After the request, the reply's codigo_error decides which
 * marker to write: a same-day hold, a processed marker, or one more entry in an attempt counter
 * that becomes a permanent block after more than five rejections.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using RestSharp;
using GenerarQR = Gma.QrCodeNet.Encoding;
using Spire.Pdf;
using Spire.Pdf.Exporting.XPS.Schema;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace belritro

{
    public partial class Program
    {
        /// <summary>
        /// Builds a debit note from delimited text blocks, posts it and returns a JSON string:
        /// either a local status record or the service's response body. Each block is "N/A" when
        /// absent, otherwise "key=value|" pairs, with ';' between records in list blocks.
        /// </summary>
        public string nota_debitovp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string descuentos, string recargos, string impuestos, string valnc, string generalidades, string informacion_factura, string resp_calidades_atributos, string usuario_aduanero, string testid, string cambio_de_moneda, string retenciones, string retenciones_detalle, string ruta)
        {
            // res is the only value handed back, and callers receive JSON text on every path. So
            // they cannot tell a locally built status record from a service reply by type alone;
            // they have to look at its content.
            string res = "";
            // An empty ruta stops everything with code 5, since all marker files and the version
            // lookup are resolved under that folder.
            if (ruta.Length == 0)
            {
                // The local status record always has this shape: a string code, a description, and
                // a one-element resultado array. Its propiedad and descripcion are set to empty
                // strings rather than left null, so they serialize as "" in the returned JSON.
                Registro_Error registro_error = new Registro_Error();
                // The code is assigned as the text "5", so it serializes as a quoted string, the
                // same way the later local codes "99", "8" and "1" do.
                registro_error.codigo_error = "5";
                registro_error.descripcion_error = "ruta invalida - Control belritro.dll";
                registro_error.resultado = new Resultado[1];
                registro_error.resultado[0] = new Resultado();
                registro_error.resultado[0].propiedad = "";
                registro_error.resultado[0].descripcion = "";
                // Formatting.None yields single-line JSON and Trim only removes surrounding
                // whitespace. Because this branch never reaches the version, marker or request
                // steps, no file is read or written when ruta is empty.
                res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
            }
            else
            {
                // The version is read from the DLL sitting in ruta; if the file is missing,
                // generalidades is passed on unchanged.
                string path_dll = ruta + "\\" + "belritro.dll";
                // The version step only runs when the DLL file is present. Otherwise generalidades
                // is used exactly as the caller sent it, including any version value of its own
                // and any doubled "||" separator, since the collapse below sits inside this
                // branch.
                if (System.IO.File.Exists(path_dll) == true)
                {
                    // FileVersionInfo reads the version resource from the file on disk without
                    // loading it as an assembly, so the value comes from whichever DLL sits in
                    // ruta.
                    var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path_dll);
                    var versiondll = fileVersionInfo.FileVersion;
                    versiondll = versiondll.Replace(".", "").Trim();

                    // An empty generalidades is left as it is, so no version is added to it.
                    if (generalidades != "")
                    {
                        // Prefixing '|' lets a version key at the very start of the block match.
                        // Requiring '|' right before the key stops longer keys that merely end in
                        // "version" from counting. For example, "a=1|version=7" matches, but
                        // "subversion=2|" does not and gets a second version pair appended.
                        if (("|" + generalidades).IndexOf("|version=") == -1)
                        {
                            // The trailing '|' keeps the block ending in a separator, which the
                            // later parse loop depends on.
                            generalidades = generalidades + "|version=" + versiondll + "|";
                        }
                        else
                        {
                            // reemplaza la version en caso de que venga distinto
                            string generalidades_aux = generalidades;
                            // The block is rebuilt pair by pair so that any incoming version value
                            // is replaced by the DLL's own version.
                            generalidades = "";
                            // Splitting on '|' produces an empty piece after the trailing
                            // separator and between any doubled ones. Those pieces carry no pair
                            // and are dropped by the check below, so the rebuilt block contains
                            // only real key=value entries.
                            string[] campo_generalidades_aux = generalidades_aux.Split('|');

                            for (int i = 0; i < campo_generalidades_aux.Length; i++)
                            {
                                // Skipping empty pieces means "a=1||version=3|" is rebuilt as a=1
                                // followed by version set to the DLL value, each ending in '|',
                                // with no entry for the gap between the two separators.
                                if (campo_generalidades_aux[i] != "")
                                {
                                    // Only the first two pieces of a pair are kept when it is
                                    // rebuilt, so a value that itself holds '=' is cut at that
                                    // sign. For example, "nota=a=b" comes back as "nota=a".
                                    string[] campos_generalidades = campo_generalidades_aux[i].Split('=');
                                    // The comparison is exact and case-sensitive, so only a key
                                    // spelled "version" has its value replaced; "Version" would be
                                    // copied through unchanged.
                                    if (campos_generalidades[0] == "version")
                                    {
                                        // The caller's version value is discarded and the DLL's
                                        // dotless version is written in its place, keeping the
                                        // pair in its original position. For example,
                                        // "a=1|version=9|" with a DLL version of 1234 becomes
                                        // "a=1|version=1234|".
                                        generalidades = generalidades + campos_generalidades[0] + "=" + versiondll + "|";
                                    }
                                    else
                                    {
                                        // Every other pair is copied back as key=value followed by
                                        // '|'. So the rebuilt block always ends in a separator,
                                        // which the generalidades parser further down relies on
                                        // when it stops at Length - 1.
                                        generalidades = generalidades + campos_generalidades[0] + "=" + campos_generalidades[1] + "|";
                                    }
                                }
                            }
                        }
                    }
                    // Appending "|version=...|" after a value that already ends in '|' leaves
                    // "||", and this collapses it back to a single separator.
                    generalidades = generalidades.Replace("||", "|");
                }
                // fin validacion de la version de la dll

                string rutaalterna = "\\webhook";
                // The marker folder is ruta with "\webhook" appended using a literal backslash, so
                // every marker path below is a Windows-style path built by string concatenation.
                string path_resultado = ruta + rutaalterna;
                // Marker files live in ruta\webhook, so the folder must exist before any of them
                // is checked or written.
                if (!Directory.Exists(path_resultado))
                {
                    // Directory.CreateDirectory also creates any missing parent folders, so a ruta
                    // that does not yet exist is created together with its webhook subfolder
                    // rather than failing here.
                    Directory.CreateDirectory(path_resultado);
                }
                // nombre_nota_debito stays empty when encabezado carries no id_nota_debito key.
                // Every marker name then has nothing after "Nota_Debito_", so all such notes share
                // the same hold, processed and retry files.
                string nombre_nota_debito = "";
                string int_documento_obligado = "";

                // The note id is read here, ahead of any other parsing, because every marker file
                // name is keyed by it.
                string[] campos_encabezado = encabezado.Split('|');

                // This first pass visits every piece and skips empty ones, so the id is found
                // whether or not encabezado ends with '|', unlike the later header pass that stops
                // at Length - 1.
                for (int i = 0; i < campos_encabezado.Length; i++)
                {
                    if (campos_encabezado[i] != "")
                    {
                        // Only the key is compared in this pass. Every other header pair is
                        // ignored here and read again by the second pass once the note is actually
                        // being built.
                        string[] campos_encabezado_aux = campos_encabezado[i].Split('=');
                        if (campos_encabezado_aux[0] == "id_nota_debito")
                        {
                            // Each match overwrites the previous one, so when id_nota_debito
                            // appears more than once the last occurrence names the marker files.
                            nombre_nota_debito = campos_encabezado_aux[1];
                        }
                    }
                }

                // Three markers control resending: 99 means the retry limit was exceeded, 8 means
                // waiting, and 01 means already processed.
                string filenameerror99 = "Error_99_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                // The id is trimmed before it goes into the file name, so ids that differ only by
                // surrounding spaces share the same three markers and the same attempt counter.
                string pat_int_name_error99 = path_resultado + "\\" + filenameerror99;
                string filenameerror8 = "Error_8_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                // The waiting marker is named per note like the others, so a hold placed on one
                // note never blocks a different id from being sent.
                string pat_int_name_error8 = path_resultado + "\\" + filenameerror8;
                string filenameerror01 = "Error_01_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                string pat_int_name_error01 = path_resultado + "\\" + filenameerror01;

                // This stays 0 only when no marker blocks the note; any other value skips the
                // request and returns the local status record.
                int existeprocesado = 0;
                // The 99 marker is checked first and is never removed here, so a note that
                // exceeded its retries stays blocked permanently.
                if (File.Exists(pat_int_name_error99))
                {
                    // Raising the flag here skips the whole build and request block below, so a
                    // note blocked by the 99 marker costs no parsing and no network call.
                    existeprocesado = 1;
                    Registro_Error registro_error = new Registro_Error();
                    registro_error.codigo_error = "99";
                    // The description embeds the trimmed id, so a caller handling several notes
                    // can tell which one was refused without keeping its own mapping.
                    registro_error.descripcion_error = "Excedio Intentos - Nota_Debito_" + nombre_nota_debito.Trim() + " Control belritro.dll";
                    registro_error.resultado = new Resultado[1];
                    registro_error.resultado[0] = new Resultado();
                    registro_error.resultado[0].propiedad = "";
                    registro_error.resultado[0].descripcion = "";
                    res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                }
                else
                {
                    // A waiting marker only blocks the note on the day it was written. It compares
                    // local calendar dates, not a 24-hour window.
                    if (File.Exists(pat_int_name_error8))
                    {
                        // si se encuentra en espera se valida la fecha
                        DateTime datefile = File.GetLastWriteTime(pat_int_name_error8);
                        // DateTime.Today is local midnight of the current day and only its date
                        // part is used, so the comparison below works on calendar days in local
                        // time.
                        DateTime fechaactual = DateTime.Today;
                        // Formatting both values as yyyyMMdd reduces each to an eight-digit date.
                        // For example, a marker written at 23:59 blocks the note only until local
                        // midnight one minute later, after which the same marker counts as stale.
                        string fechafile = datefile.ToString("yyyyMMdd");
                        string datefactualcompara = fechaactual.ToString("yyyyMMdd");

                        // Both strings share one fixed format, so plain string equality is enough
                        // to tell whether the marker was last written today.
                        if (fechafile == datefactualcompara)
                        {
                            existeprocesado = 1;
                            Registro_Error registro_error = new Registro_Error();
                            registro_error.codigo_error = "8";
                            registro_error.descripcion_error = "En Espera - Nota_Debito_" + nombre_nota_debito.Trim() + " Control belritro.dll";
                            registro_error.resultado = new Resultado[1];
                            registro_error.resultado[0] = new Resultado();
                            registro_error.resultado[0].propiedad = "";
                            registro_error.resultado[0].descripcion = "";
                            res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                        }
                        else
                        {
                            // A waiting marker from an earlier day is deleted so that the note is
                            // sent again.
                            File.Delete(pat_int_name_error8);
                            // The flag is already 0 at this point, so the note goes on to be built
                            // and posted. If the service answers 28 or 98 again, a fresh waiting
                            // marker is created with today's write time.
                            existeprocesado = 0;
                        }
                    }
                    else
                    {
                        // The 01 marker is only consulted when neither the 99 nor the 8 marker
                        // exists.
                        if (File.Exists(pat_int_name_error01))
                        {
                            // Only the file's existence is checked for this marker; its contents
                            // are never read, so any file with this name blocks the note.
                            existeprocesado = 1;
                            Registro_Error registro_error = new Registro_Error();
                            // The returned code is "1", not "01", even though the marker file name
                            // carries 01. The post-reply branch for already processed notes
                            // returns the same "1".
                            registro_error.codigo_error = "1";
                            registro_error.descripcion_error = "Registro Procesado - Nota_Debito_" + nombre_nota_debito.Trim() + " Control belritro.dll";
                            registro_error.resultado = new Resultado[1];
                            registro_error.resultado[0] = new Resultado();
                            registro_error.resultado[0].propiedad = "";
                            registro_error.resultado[0].descripcion = "";
                            res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                        }
                    }
                }

                // Building and sending only happen when no marker blocked the call. In every other
                // case res already holds the local status record and is returned unchanged.
                if (existeprocesado == 0)
                {
                    // A non-empty testid sends the note to the enablement endpoint instead of urlp
                    // and adds the testSetId form part further down.
                    if (testid != "")
                    {
                        // In test mode urlp is replaced by whatever urlServicio returns for the
                        // fixed address passed to it, so the URL the caller supplied is ignored
                        // whenever testid is not empty.
                        urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/nota_debito");
                    }

                    // Every nested object is created up front so the field parsers below can
                    // assign into it without null checks, and so the serialized JSON always
                    // contains these sections.
                    DataNDvp nota_debito = new DataNDvp();
                    nota_debito.generalidades = new Generalidadesvp();
                    // The payload always carries exactly one note, at index 0, and every parser
                    // below writes into nota_debito[0]; no path adds a second note.
                    nota_debito.nota_debito = new Nota_Debitovp[1];
                    nota_debito.nota_debito[0] = new Nota_Debitovp();
                    nota_debito.nota_debito[0].valor_nota_debito = new Valor_Nota_Debitovp();
                    nota_debito.nota_debito[0].encabezado = new EncabezadoNDvp();
                    nota_debito.nota_debito[0].informacion_adquiriente = new Informacion_Adquirientevp();
                    nota_debito.nota_debito[0].informacion_adquiriente.RUT = new rut();
                    nota_debito.nota_debito[0].informacion_factura = new Informacion_Factura();
                    nota_debito.generalidades.notificacion = new Notificacion();
                    nota_debito.generalidades.rg_px_cufe = new Rg_coordenadas();
                    nota_debito.generalidades.rg_px_qr = new Rg_coordenadas();
                    nota_debito.generalidades.integrador = new Integrador();
                    nota_debito.nota_debito[0].cambio_de_moneda = new Cambio_De_Monedavp();

                    // cambio_de_moneda uses the same "key=value|" form with a trailing '|', which
                    // is why the loop stops at Length - 1.
                    if (cambio_de_moneda != "N/A")
                    {
                        string[] campos_moneda = cambio_de_moneda.Split('|');

                        for (int i = 0; i < campos_moneda.Length - 1; i++)
                        {
                            // Keys other than the three below are ignored, and a key that appears
                            // twice keeps the value from its last occurrence.
                            string[] campo_moneda_aux = campos_moneda[i].Split('=');
                            if (campo_moneda_aux[0] == "codigo")
                            {
                                // The three exchange values stay strings, so codigo, fecha_cambio
                                // and valor_base_trm reach the JSON exactly as typed, with no date
                                // or number validation.
                                nota_debito.nota_debito[0].cambio_de_moneda.codigo = campo_moneda_aux[1];
                            }
                            else if (campo_moneda_aux[0] == "fecha_cambio")
                            {
                                nota_debito.nota_debito[0].cambio_de_moneda.fecha_cambio = campo_moneda_aux[1];
                            }
                            else if (campo_moneda_aux[0] == "valor_base_trm")
                            {
                                nota_debito.nota_debito[0].cambio_de_moneda.valor_base_trm = campo_moneda_aux[1];
                            }
                        }
                    }
                    else
                    {
                        // With no exchange data, the default is COP with a zero base rate, dated
                        // today in yyyy-MM-dd format.
                        nota_debito.nota_debito[0].cambio_de_moneda.codigo = "COP";
                        nota_debito.nota_debito[0].cambio_de_moneda.valor_base_trm = "0.00";
                        // DateTime.Now reads the local clock, so this default date follows the
                        // machine's time zone and changes at local midnight.
                        DateTime fechaactual = DateTime.Now;
                        nota_debito.nota_debito[0].cambio_de_moneda.fecha_cambio = fechaactual.ToString("yyyy-MM-dd");
                    }

                    // When recargos is "N/A" the array is never created here, and the property is
                    // left as the new note object had it.
                    if (recargos != "N/A")
                    {
                        // Records are separated by ';' and the list must end with one. Splitting
                        // "a;b;" gives three pieces, so the array size is Length - 1 = 2. Without
                        // the final ';', the last record is dropped.
                        string[] Registro_Recargos = recargos.Split(';');
                        nota_debito.nota_debito[0].recargos = new Recargos[Registro_Recargos.Length - 1];
                        for (int i = 0; i < Registro_Recargos.Length - 1; i++)
                        {
                            // Each record gets a fresh object before its pairs are read, so a
                            // record with no recognised key still occupies its slot with all
                            // fields at their defaults.
                            nota_debito.nota_debito[0].recargos[i] = new Recargos();
                            // Pairs inside a record are separated by '|', so no recargo value can
                            // contain '|' itself; such a character would end the pair early.
                            string[] Campos_recargos = Registro_Recargos[i].Split('|');
                            // Inside a record the pairs are separated by '|'. A piece with no '='
                            // throws an IndexOutOfRange exception here, outside any try block.
                            for (int j = 0; j < Campos_recargos.Length; j++)
                            {
                                // The piece after a record's last '|' is empty, splits to a single
                                // empty key and matches nothing, so records may end with or
                                // without a '|' before the ';'.
                                string[] Pares_Recargos = Campos_recargos[j].Split('=');
                                if (Pares_Recargos[0] == "nombre_recargo")
                                {
                                    // An "N/A" value leaves the field at its default. By contrast,
                                    // the valnc, impuestos, header, invoice, adquiriente and line
                                    // parsers below write an empty string for most "N/A" fields.
                                    if (Pares_Recargos[1] != "N/A")
                                    {
                                        // A failed field is written to log.txt in the working
                                        // directory and parsing goes on; the field keeps its
                                        // default value.
                                        try
                                        {
                                            nota_debito.nota_debito[0].recargos[i].nombre_recargo = Pares_Recargos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - recargos nombre_recargo -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Recargos[0] == "porcentaje_recargo")
                                {
                                    if (Pares_Recargos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].recargos[i].porcentaje_recargo = Pares_Recargos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - recargos porcentaje_recargo -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Recargos[0] == "valor_base_calculo_recargo")
                                {
                                    if (Pares_Recargos[1] != "N/A")
                                    {
                                        try
                                        {
                                            // None of the four recargo values is checked against
                                            // the others. For example, a percentage of 10 on a
                                            // base of 100 with a total of 5 is sent exactly as
                                            // given.
                                            nota_debito.nota_debito[0].recargos[i].valor_base_calculo_recargo = Pares_Recargos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - recargos valor_base_calculo_recargo -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Recargos[0] == "valor_total_recargo")
                                {
                                    if (Pares_Recargos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].recargos[i].valor_total_recargo = Pares_Recargos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - recargos valor_total_recargo -" + ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // aqui inicia descuentos
                    if (descuentos != "N/A")
                    {
                        // Discount records follow the recargos layout. For example,
                        // "codigo_descuento=1|porcentaje_descuento=5;" gives one record whose code
                        // is the integer 1 and whose percentage is the text "5".
                        string[] Registro_Descuentos = descuentos.Split(';');
                        // When descuentos is an empty string rather than "N/A", Split gives a
                        // single empty piece. Length - 1 is then 0, so the note gets a zero-length
                        // array instead of none.
                        nota_debito.nota_debito[0].descuentos = new Descuentos[Registro_Descuentos.Length - 1];
                        for (int i = 0; i < Registro_Descuentos.Length - 1; i++)
                        {
                            nota_debito.nota_debito[0].descuentos[i] = new Descuentos();
                            string[] Campos_Descuentos = Registro_Descuentos[i].Split('|');
                            for (int j = 0; j < Campos_Descuentos.Length; j++)
                            {
                                string[] Pares_Descuentos = Campos_Descuentos[j].Split('=');
                                if (Pares_Descuentos[0] == "codigo_descuento")
                                {
                                    if (Pares_Descuentos[1] != "N/A")
                                    {
                                        try
                                        {
                                            // This is an integer code, so a non-numeric value
                                            // throws inside the try. The failure is logged and the
                                            // code stays at 0.
                                            nota_debito.nota_debito[0].descuentos[i].codigo_descuento = Convert.ToInt32(Pares_Descuentos[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - descuentos codigo_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Descuentos[0] == "porcentaje_descuento")
                                {
                                    if (Pares_Descuentos[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The percentage is stored as text, so "5" and "5.00"
                                            // are sent differently, and no rounding or range check
                                            // is applied.
                                            nota_debito.nota_debito[0].descuentos[i].porcentaje_descuento = Pares_Descuentos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - descuentos porcentaje_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Descuentos[0] == "valor_base_calculo_descuento")
                                {
                                    if (Pares_Descuentos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].descuentos[i].valor_base_calculo_descuento = Pares_Descuentos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - descuentos valor_base_calculo_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_Descuentos[0] == "valor_total_descuento")
                                {
                                    if (Pares_Descuentos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].descuentos[i].valor_total_descuento = Pares_Descuentos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - descuentos valor_total_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The version added above comes through this loop like any other pair.
                    if (generalidades != "N/A")
                    {
                        // An empty generalidades splits into a single empty piece, so the loop
                        // below does not run and every generalidades field keeps the default it
                        // was created with.
                        string[] Campos_Generalidades = generalidades.Split('|');
                        // Length - 1 skips the empty piece that follows the final '|'. For
                        // example, "a=1|b=2|" yields the entries a and b.
                        for (int i = 0; i < Campos_Generalidades.Length - 1; i++)
                        {
                            // Keys here are flat names, and a prefix such as rg_px_qr_ or
                            // notificacion_ selects the nested object created up front. So
                            // rg_px_qr_x is written to rg_px_qr.x.
                            string[] campo_generalidades_aux = Campos_Generalidades[i].Split('=');

                            if (campo_generalidades_aux[0] == "tipo_ambiente_dian")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // Convert.ToInt32 accepts surrounding whitespace and a
                                        // leading sign but rejects decimals. So "1" is stored as
                                        // 1, while "1.0" throws, is logged, and leaves
                                        // tipo_ambiente_dian unchanged.
                                        nota_debito.generalidades.tipo_ambiente_dian = Convert.ToInt32(campo_generalidades_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito tipo ambiente -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "version")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The DLL version stamped earlier arrives here as digits.
                                        // Convert.ToInt32 handles values up to 2147483647; a
                                        // longer digit string throws OverflowException, which is
                                        // logged and leaves version unchanged.
                                        nota_debito.generalidades.version = Convert.ToInt32(campo_generalidades_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.version -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "identificador_transmision")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // identificador_transmision is copied as text with no
                                        // format check, so whatever the caller sends is forwarded,
                                        // including an empty value from
                                        // "identificador_transmision=".
                                        nota_debito.generalidades.identificador_transmision = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.identificador_transmision -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_tipo")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // rg_tipo is stored as text. The coordinates read further
                                        // down are not checked against it, so supplying them
                                        // without rg_tipo still sends them.
                                        nota_debito.generalidades.rg_tipo = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_tipo -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // "N/A" becomes an empty string here instead of leaving the
                                    // property unset, so it still appears in the JSON.
                                    nota_debito.generalidades.rg_tipo = "";
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_base_64")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The value is passed through base64 before it is stored,
                                        // rather than being stored as it was received.
                                        nota_debito.generalidades.rg_base_64 = base64(campo_generalidades_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_base_64 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.generalidades.rg_base_64 = "";
                                }
                            }

                            else if (campo_generalidades_aux[0] == "rg_px_qr_x")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The QR coordinates and size are kept as strings without
                                        // any numeric or range check, so "10", "10.5" or any other
                                        // text is forwarded as typed.
                                        nota_debito.generalidades.rg_px_qr.x = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_qr_x -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_px_qr_y")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.rg_px_qr.y = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_qr_y -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_px_qr_size")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.rg_px_qr.size = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_qr_size -" + ex);
                                        }
                                    }
                                }
                            }

                            else if (campo_generalidades_aux[0] == "rg_px_cufe_x")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The cufe and QR coordinate sets are separate objects
                                        // created before parsing, so filling one never touches the
                                        // other, and an unfilled set is still present in the
                                        // payload.
                                        nota_debito.generalidades.rg_px_cufe.x = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_cufe_x -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_px_cufe_y")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.rg_px_cufe.y = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_cufe_y -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "rg_px_cufe_size")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.rg_px_cufe.size = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.rg_px_cufe_size -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "notificacion_es_automatico")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // es_automatico is kept as text rather than parsed as a
                                        // boolean, so any value, not only true or false, is passed
                                        // through unchanged.
                                        nota_debito.generalidades.notificacion.es_automatico = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.notificacion_es_automatico -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "notificacion_correo_obligado")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // correo_obligado is copied as given; no address format
                                        // check is made here.
                                        nota_debito.generalidades.notificacion.correo_obligado = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.notificacion_correo_obligado -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "asunto")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // Unlike notificacion_es_automatico and
                                        // notificacion_correo_obligado, the subject and copy keys
                                        // carry no prefix, yet both fill the notificacion object.
                                        nota_debito.generalidades.notificacion.asunto = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito generalidades.notificacion.asunto -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "con_copia")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.notificacion.con_copia = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito notificacion.con_copia -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "integrador_nombre")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The integrador keys fill the object created up front.
                                        // When neither key appears, integrador is still present
                                        // with both fields at their defaults.
                                        nota_debito.generalidades.integrador.nombre = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito integrador.nombre -" + ex);
                                        }
                                    }
                                }
                            }
                            else if (campo_generalidades_aux[0] == "integrador_tipo")
                            {
                                if (campo_generalidades_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.generalidades.integrador.tipo = campo_generalidades_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito integrador.tipo -" + ex);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (retenciones != "N/A")
                    {
                        // Note-level retentions use the ';' and '|' layout of the other lists. For
                        // example, "codigo=1|porcentaje=2|valor_base=100|valor_retenido=2;" yields
                        // one entry with integer code 1 and three text values.
                        string[] Registro_Retenciones = retenciones.Split(';');
                        // These are note-level retentions; per-line retentions come separately in
                        // retenciones_detalle.
                        nota_debito.nota_debito[0].retenciones = new Retencion_Detalle[Registro_Retenciones.Length - 1];
                        for (int i = 0; i < Registro_Retenciones.Length - 1; i++)
                        {
                            // Note-level and per-line retentions share the Retencion_Detalle type,
                            // so both lists serialize with the same four fields.
                            nota_debito.nota_debito[0].retenciones[i] = new Retencion_Detalle();
                            string[] Campos_retenciones = Registro_Retenciones[i].Split('|');
                            for (int j = 0; j < Campos_retenciones.Length; j++)
                            {
                                string[] Pares_retenciones = Campos_retenciones[j].Split('=');
                                if (Pares_retenciones[0] == "codigo")
                                {
                                    if (Pares_retenciones[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The retention code goes through Convert.ToInt32, so
                                            // a code such as "01" is sent as 1 and loses its
                                            // leading zero. A non-numeric code is logged and left
                                            // at its default.
                                            nota_debito.nota_debito[0].retenciones[i].codigo = Convert.ToInt32(Pares_retenciones[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - retenciones codigo -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_retenciones[0] == "porcentaje")
                                {
                                    if (Pares_retenciones[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].retenciones[i].porcentaje = Pares_retenciones[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - retenciones porcentaje -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_retenciones[0] == "valor_base")
                                {
                                    if (Pares_retenciones[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].retenciones[i].valor_base = Pares_retenciones[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - retenciones valor_base -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_retenciones[0] == "valor_retenido")
                                {
                                    if (Pares_retenciones[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].retenciones[i].valor_retenido = Pares_retenciones[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - retenciones valor_retenido -" + ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (valnc != "N/A")
                    {
                        // valnc fills valor_nota_debito. Every value is taken as given and is not
                        // recalculated from, or compared with, the line, tax, discount or
                        // retention blocks.
                        string[] Campos_NC = valnc.Split('|');
                        // Fields given as "N/A" are set to an empty string, so they are serialized
                        // as "" rather than left at their defaults.
                        for (int i = 0; i < Campos_NC.Length - 1; i++)
                        {
                            string[] campo_valor_nd_aux = Campos_NC[i].Split('=');
                            // For example, "valor_base=100.00|total_nota_debito=N/A|" sets
                            // valor_base to "100.00" and total_nota_debito to "". Totals not named
                            // in the block keep their defaults.
                            if (campo_valor_nd_aux[0] == "valor_base")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_base = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_base -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_base = "";
                                }

                            }
                            else if (campo_valor_nd_aux[0] == "valor_base_calculo_impuestos")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_base_calculo_impuestos = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_base_calculo_impuestos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_base_calculo_impuestos = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_base_mas_impuestos")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_base_mas_impuestos = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_base_mas_impuestos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_base_mas_impuestos = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_anticipo")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_anticipo = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_anticipo -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_anticipo = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_descuento_total")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_descuento_total = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_descuento_total -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_descuento_total = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_recargos")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_recargos = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_recargos -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_recargos = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_impuesto_1")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The four tax totals are fixed slots rather than a list,
                                        // and they are not derived from the impuestos records
                                        // parsed below; any slot missing from valnc keeps its
                                        // default.
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_1 = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_impuesto_1 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_1 = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_impuesto_2")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_2 = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_impuesto_2 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_2 = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_impuesto_3")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_3 = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_impuesto_3 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_3 = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_impuesto_4")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_4 = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_impuesto_4 -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_impuesto_4 = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_reteiva")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The three retention totals are separate keys and are not
                                        // summed from the retenciones records above, so any
                                        // consistency between them comes from the incoming data.
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_reteiva = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_reteiva -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_reteiva = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_retefuente")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_retefuente = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito.valor_total_retefuente-" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_retefuente = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_reteica")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_reteica = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito.valor_total_reteica-" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_reteica = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "total_nota_debito")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The note total is copied as text, not computed from the
                                        // line values, so a total that disagrees with the lines is
                                        // sent without any warning.
                                        nota_debito.nota_debito[0].valor_nota_debito.total_nota_debito = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.total_nota_debito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.total_nota_debito = "";
                                }
                            }
                            else if (campo_valor_nd_aux[0] == "valor_total_a_pagar")
                            {
                                if (campo_valor_nd_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // valor_total_a_pagar is set independently of
                                        // total_nota_debito; neither is derived from the other.
                                        nota_debito.nota_debito[0].valor_nota_debito.valor_total_a_pagar = campo_valor_nd_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito valor_nota_debito.valor_total_a_pagar -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].valor_nota_debito.valor_total_a_pagar = "";
                                }
                            }
                        }
                    }

                    if (impuestos != "N/A")
                    {
                        // When impuestos is "N/A" the tax array is never created here, so the note
                        // carries no tax records of its own even if its lines have
                        // impuestos_detalle.
                        string[] Registro_impuestos = impuestos.Split(';');
                        // The tax array is sized from the ';' count like the other lists. For
                        // example,
                        // "codigo_impuesto=1|porcentaje_impuesto=10;codigo_impuesto=4|porcentaje_impuesto=5;"
                        // gives two entries with codes 1 and 4.
                        nota_debito.nota_debito[0].impuestos = new Impuestos[Registro_impuestos.Length - 1];
                        for (int i = 0; i < Registro_impuestos.Length - 1; i++)
                        {
                            nota_debito.nota_debito[0].impuestos[i] = new Impuestos();
                            // Tax pairs are split on '|' and every piece is visited, so a record
                            // may end with or without a '|' before its ';'.
                            string[] Campos_impuestos = Registro_impuestos[i].Split('|');
                            for (int j = 0; j < Campos_impuestos.Length; j++)
                            {
                                string[] Pares_impuestos = Campos_impuestos[j].Split('=');
                                if (Pares_impuestos[0] == "codigo_impuesto")
                                {
                                    if (Pares_impuestos[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The tax code goes through Convert.ToInt32, so "10"
                                            // becomes 10, while "1a" throws, is logged, and is
                                            // left at its default.
                                            nota_debito.nota_debito[0].impuestos[i].codigo_impuesto = Convert.ToInt32(Pares_impuestos[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito impuestos.codigo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An "N/A" tax code is sent as 0.
                                        nota_debito.nota_debito[0].impuestos[i].codigo_impuesto = 0;
                                    }
                                }
                                else if (Pares_impuestos[0] == "porcentaje_impuesto")
                                {
                                    if (Pares_impuestos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].impuestos[i].porcentaje_impuesto = Pares_impuestos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito impuestos.porcentaje_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the recargos and descuentos parsers, tax fields
                                        // given as "N/A" are written as empty strings, so each key
                                        // is present with an empty value.
                                        nota_debito.nota_debito[0].impuestos[i].porcentaje_impuesto = "";
                                    }
                                }
                                else if (Pares_impuestos[0] == "valor_base_calculo_impuesto")
                                {
                                    if (Pares_impuestos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].impuestos[i].valor_base_calculo_impuesto = Pares_impuestos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito impuestos.valor_base_calculo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].impuestos[i].valor_base_calculo_impuesto = "";
                                    }
                                }
                                else if (Pares_impuestos[0] == "valor_total_impuesto")
                                {
                                    if (Pares_impuestos[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].impuestos[i].valor_total_impuesto = Pares_impuestos[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito impuestos.valor_total_impuesto -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].impuestos[i].valor_total_impuesto = "";
                                    }
                                }
                            }
                        }
                    }

                    // Notes are only built when encabezado is present; otherwise nota stays null.
                    if (encabezado != "N/A")
                    {
                        // With encabezado present, notas decides between gathering note pairs into
                        // nota[0] and a single empty note. When encabezado is "N/A", neither
                        // happens and the header stays as created.
                        if (notas != "N/A")
                        {

                            // Note records are separated by ';' and their pairs by '|', but each
                            // pair uses ':' instead of '=' as its separator.
                            string[] Registro_Notas = notas.Split(';');
                            int tamañoarregloNotas = 1;
                            if (Registro_Notas.Length > 1)
                            {
                                tamañoarregloNotas = Registro_Notas.Length - 1;
                            }
                            else
                            {
                                tamañoarregloNotas = Registro_Notas.Length;
                            }
                            // Only one note slot exists; every record's pairs are gathered into
                            // nota[0].
                            nota_debito.nota_debito[0].encabezado.nota = new string[1];
                            nota_debito.nota_debito[0].encabezado.nota[0] = "";
                            // This accumulator lives outside the record loop and is never reset,
                            // so each pass rebuilds nota[0] from every pair seen so far. For
                            // example, "a:1|;b:2|;" ends as {'a':'1','b':'2'}.
                            string cadena_a_concatenar = "";
                            // A note string with no ';' never enters this loop, and nota[0] stays
                            // "".
                            for (int i = 0; i < Registro_Notas.Length - 1; i++)
                            {
                                // Each record is split on '|', and the pair loop below stops at
                                // the first empty piece. So in "a:1||b:2" only a is kept, because
                                // the pair after the "||" is never reached.
                                string[] Campos_Notas = Registro_Notas[i].Split('|');
                                OtrosNotas xNotas = new OtrosNotas();

                                Cadena micadena = new Cadena();
                                micadena.Relleno = "";

                                string linea_auxiliar = "";
                                string totalconcatenado = "";
                                nota_debito.nota_debito[0].encabezado.nota[0] = "";

                                for (int j = 0; j < Campos_Notas.Length; j++)
                                {
                                    // The empty piece after a record's last '|' ends it.
                                    if (Campos_Notas[j] == "") break;
                                    // Only the first ':' separates name from value.
                                    string[] Pares_Notas = Campos_Notas[j].Split(new[] { ':' }, 2);
                                    // Each pair becomes 'name':'value', and the pairs are joined
                                    // inside braces. For example, "a:1|b:2" gives
                                    // {'a':'1','b':'2'}.
                                    linea_auxiliar = "'" + Pares_Notas[0] + "':'" + Pares_Notas[1] + "'";
                                    // Every pair is followed by a comma, and the TrimEnd below
                                    // strips only the trailing ones, so the separators between
                                    // pairs remain.
                                    cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                                }
                                Cadena cadena = new Cadena();
                                // TrimEnd removes the trailing comma added after the last pair;
                                // records with no pair so far give "{}".
                                totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                                // A literal ';' would split a note record, so the caller writes it
                                // as <puntoycoma> and it is restored here.
                                nota_debito.nota_debito[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                            }
                        }
                        else
                        {
                            int tamañoarregloNotas = 1;
                            // With notas "N/A", encabezado.nota is still a one-element array
                            // holding "", so once encabezado is present the note text is never
                            // null.
                            nota_debito.nota_debito[0].encabezado.nota = new string[tamañoarregloNotas];
                            OtrosNotas xNotas = new OtrosNotas();
                            nota_debito.nota_debito[0].encabezado.nota[0] = "";
                        }
                        // This second pass over encabezado fills the header fields. Its Length - 1
                        // bound needs a trailing '|', whereas the id lookup above did not.
                        string[] Campos_encabezado = encabezado.Split('|');

                        // For example, "id_nota_debito=ND1|fecha=N/A|" splits into three pieces;
                        // the loop reads the first two and sets fecha to "". Without the final
                        // '|', the fecha pair would be skipped.
                        for (int i = 0; i < Campos_encabezado.Length - 1; i++)
                        {
                            // Each header pair is split on '=', and keys not matched below are
                            // ignored without any log entry.
                            string[] Pares_encabezado = Campos_encabezado[i].Split('=');
                            if (Pares_encabezado[0] == "id_nota_debito")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // The id is stored here as received, untrimmed, whereas
                                        // the marker file names use its trimmed form.
                                        nota_debito.nota_debito[0].encabezado.id_nota_debito = Pares_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.id_nota_debito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.id_nota_debito = "";
                                }
                            }
                            else if (Pares_encabezado[0] == "fecha")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // fecha and hora are copied as text, so no date or time
                                        // format is checked before they are sent.
                                        nota_debito.nota_debito[0].encabezado.fecha = Pares_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.fecha -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.fecha = "";
                                }
                            }
                            else if (Pares_encabezado[0] == "hora")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].encabezado.hora = Pares_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.hora -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.hora = "";
                                }
                            }
                            else if (Pares_encabezado[0] == "moneda")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].encabezado.moneda = Pares_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.moneda -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.moneda = "";
                                }
                            }
                            else if (Pares_encabezado[0] == "tipo_nota_debito")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // tipo_nota_debito is an integer. "N/A" sets 0, a numeric
                                        // string is converted, and anything else throws, is logged
                                        // and leaves the default.
                                        nota_debito.nota_debito[0].encabezado.tipo_nota_debito = Convert.ToInt32(Pares_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.tipo_nota_debito -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.tipo_nota_debito = 0;
                                }
                            }
                            else if (Pares_encabezado[0] == "metodo_de_pago")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // metodo_de_pago follows the same rule as
                                        // tipo_nota_debito: "N/A" is written as 0, while a missing
                                        // key leaves whatever default the header object has.
                                        nota_debito.nota_debito[0].encabezado.metodo_de_pago = Convert.ToInt32(Pares_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.metodo_de_pago -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.metodo_de_pago = 0;
                                }
                            }
                            else if (Pares_encabezado[0] == "tipo_de_pago")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].encabezado.tipo_de_pago = Convert.ToInt32(Pares_encabezado[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.tipo_de_pago -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].encabezado.tipo_de_pago = 0;
                                }
                            }
                            else if (Pares_encabezado[0] == "identificador_de_pago")
                            {
                                if (Pares_encabezado[1] != "N/A")
                                {
                                    try
                                    {
                                        // identificador_de_pago is text, so values like "0012"
                                        // keep their leading zeros, unlike the integer header
                                        // fields above.
                                        nota_debito.nota_debito[0].encabezado.identificador_de_pago = Pares_encabezado[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito encabezado.identificador_de_pago -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // A missing payment identifier is sent as "0", not as an empty
                                    // string.
                                    nota_debito.nota_debito[0].encabezado.identificador_de_pago = "0";
                                }
                            }
                        }
                    }

                    // Unlike most blocks, this loop runs over every piece, so a trailing '|'
                    // yields an empty key that matches nothing.
                    if (informacion_factura != "N/A")
                    {
                        string[] Campos_Informacion_Factura = informacion_factura.Split('|');

                        for (int i = 0; i < Campos_Informacion_Factura.Length; i++)
                        {
                            string[] campo_informacion_factura_aux = Campos_Informacion_Factura[i].Split('=');
                            if (campo_informacion_factura_aux[0] == "id_factura")
                            {
                                if (campo_informacion_factura_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // id_factura and codigo_unico_factura are copied as text
                                        // and are not compared with each other or with anything
                                        // else in the note.
                                        nota_debito.nota_debito[0].informacion_factura.id_factura = campo_informacion_factura_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_factura.id_factura -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_factura.id_factura = "";
                                }
                            }
                            else if (campo_informacion_factura_aux[0] == "codigo_unico_factura")
                            {
                                if (campo_informacion_factura_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_factura.codigo_unico_factura = campo_informacion_factura_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_factura.codigo_unico_factura -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_factura.codigo_unico_factura = "";
                                }
                            }

                            else if (campo_informacion_factura_aux[0] == "fecha")
                            {
                                if (campo_informacion_factura_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_factura.fecha = campo_informacion_factura_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_factura.fecha -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_factura.fecha = "";
                                }
                            }
                            else if (campo_informacion_factura_aux[0] == "hora")
                            {
                                if (campo_informacion_factura_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_factura.hora = campo_informacion_factura_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_factura.hora -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_factura.hora = "";
                                }
                            }
                        }
                    }

                    // The whole adquiriente section, including nombre and the RUT lists, depends
                    // on this block. With "N/A" the pre-created object is sent with default fields
                    // only, even if nombre or the RUT lists were supplied.
                    if (informacion_adquiriente != "N/A")
                    {
                        // nombre is only read when informacion_adquiriente is present.
                        if (nombre != "N/A")
                        {
                            // The Nombre object is created only when nombre is supplied. Without
                            // it, the nombre property is left as the new adquiriente object had it
                            // and no name keys are read.
                            nota_debito.nota_debito[0].informacion_adquiriente.nombre = new Nombre();
                            string[] Campos_Nombre = nombre.Split('|');

                            // Every piece is visited, as with informacion_factura, so nombre may
                            // end with '|' or not.
                            for (int i = 0; i < Campos_Nombre.Length; i++)
                            {
                                string[] campo_nombre_aux = Campos_Nombre[i].Split('=');
                                if (campo_nombre_aux[0] == "razon_social")
                                {
                                    if (campo_nombre_aux[1] != "N/A")
                                    {
                                        try
                                        {
                                            // razon_social and the personal name parts are
                                            // independent keys; supplying one does not clear or
                                            // override the others, so all four can be sent
                                            // together.
                                            nota_debito.nota_debito[0].informacion_adquiriente.nombre.razon_social = campo_nombre_aux[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito informacion_adquiriente.nombre -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre.razon_social = "";
                                    }
                                }
                                else if (campo_nombre_aux[0] == "primer_nombre")
                                {
                                    if (campo_nombre_aux[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].informacion_adquiriente.nombre.primer_nombre = campo_nombre_aux[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito informacion_adquiriente.nombre.primer_nombre -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre.primer_nombre = "";
                                    }
                                }
                                else if (campo_nombre_aux[0] == "segundo_nombre")
                                {
                                    if (campo_nombre_aux[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].informacion_adquiriente.nombre.segundo_nombre = campo_nombre_aux[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito informacion_adquiriente.nombre.segundo_nombre -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre.segundo_nombre = "";
                                    }
                                }
                                else if (campo_nombre_aux[0] == "apellido")
                                {
                                    if (campo_nombre_aux[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].informacion_adquiriente.nombre.apellido = campo_nombre_aux[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito informacion_adquiriente.nombre.apellido -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre.apellido = "";
                                    }
                                }
                            }
                        }

                        // The adquiriente pairs are read with Length - 1, so this block must end
                        // with '|' or its last pair is ignored. For example,
                        // "tipo_regimen=1|ciudad=X" reads only tipo_regimen.
                        string[] Campos_Informacion_Adquiriente = informacion_adquiriente.Split('|');

                        for (int i = 0; i < Campos_Informacion_Adquiriente.Length - 1; i++)
                        {
                            string[] Campo_informacion_Adquiriente_aux = Campos_Informacion_Adquiriente[i].Split('=');
                            if (Campo_informacion_Adquiriente_aux[0] == "tipo_contribuyente")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // The three type fields here go through Convert.ToInt32.
                                        // "N/A" is written as 0, and non-numeric text is logged
                                        // and leaves the default.
                                        nota_debito.nota_debito[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(Campo_informacion_Adquiriente_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.tipo_contribuyente -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.tipo_contribuyente = 0;
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "tipo_regimen")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(Campo_informacion_Adquiriente_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.tipo_regimen -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.tipo_regimen = 0;
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "tipo_identificacion")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(Campo_informacion_Adquiriente_aux[1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.tipo_identificacion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.tipo_identificacion = 0;
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "identificacion")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // identificacion is text, so leading zeros and any
                                        // punctuation are kept exactly as sent.
                                        nota_debito.nota_debito[0].informacion_adquiriente.identificacion = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.identificacion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    // A missing identification is sent as "0".
                                    nota_debito.nota_debito[0].informacion_adquiriente.identificacion = "0";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "correo_electronico")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // correo_electronico is copied as given without format
                                        // checks, and "N/A" becomes "" so the key is still
                                        // present.
                                        nota_debito.nota_debito[0].informacion_adquiriente.correo_electronico = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.correo_electronico -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.correo_electronico = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "numero_movil")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.numero_movil = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.numero_movil -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.numero_movil = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "nombre_ciudad")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre_ciudad = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.nombre_ciudad -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "nombre_departamento")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        // nombre_departamento and departamento are separate
                                        // properties filled from separate keys, and neither is
                                        // derived from the other. The same holds for nombre_pais
                                        // and pais, and for nombre_ciudad and ciudad.
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre_departamento = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.nombre_departamento -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.nombre_departamento = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "nombre_pais")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.nombre_pais = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.nombre_pais -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.nombre_pais = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "departamento")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.departamento = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.departamento -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.departamento = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "zona")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.zona = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.zona -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.zona = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "ciudad")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.ciudad = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.ciudad -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.ciudad = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "direccion")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.direccion = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.direccion -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.direccion = "";
                                }
                            }
                            else if (Campo_informacion_Adquiriente_aux[0] == "pais")
                            {
                                if (Campo_informacion_Adquiriente_aux[1] != "N/A")
                                {
                                    try
                                    {
                                        nota_debito.nota_debito[0].informacion_adquiriente.pais = Campo_informacion_Adquiriente_aux[1];
                                    }
                                    catch (Exception ex)
                                    {
                                        using (StreamWriter sw = new StreamWriter("log.txt", true))
                                        {
                                            sw.WriteLine("Error nota_debito informacion_adquiriente.pais -" + ex);
                                        }
                                    }
                                }
                                else
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.pais = "";
                                }
                            }
                        }

                        if (resp_calidades_atributos != "N/A")
                        {
                            // Each '|'-separated item is stored as a whole string, and the list
                            // must end with '|', just like the other blocks.
                            string[] Campo_Responsabilidades_RUT = resp_calidades_atributos.Split('|');
                            // For example, "A|B|" splits into three pieces and gives the
                            // two-element array ["A", "B"]. Each item is kept whole, including any
                            // '=' inside it.
                            nota_debito.nota_debito[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[Campo_Responsabilidades_RUT.Length - 1];
                            for (int i = 0; i < Campo_Responsabilidades_RUT.Length - 1; i++)
                            {
                                try
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.RUT.resp_calidades_atributos[i] = Campo_Responsabilidades_RUT[i];
                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error nota_debito informacion_adquiriente.RUT.resp_calidades_atributos -" + ex);
                                    }
                                }
                            }
                        }

                        if (usuario_aduanero != "N/A")
                        {
                            string[] Campos_Aduanero = usuario_aduanero.Split('|');
                            // A value without the trailing '|', such as "X", splits into one
                            // piece, so Length - 1 is 0 and the RUT gets an empty usuario_aduanero
                            // array.
                            nota_debito.nota_debito[0].informacion_adquiriente.RUT.usuario_aduanero = new string[Campos_Aduanero.Length - 1];
                            for (int i = 0; i < Campos_Aduanero.Length - 1; i++)
                            {
                                try
                                {
                                    nota_debito.nota_debito[0].informacion_adquiriente.RUT.usuario_aduanero[i] = Campos_Aduanero[i];
                                }
                                catch (Exception ex)
                                {
                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                    {
                                        sw.WriteLine("Error nota_debito informacion_adquiriente.RUT.usuario_aduanero -" + ex);
                                    }
                                }
                            }
                        }
                    }

                    if (detalle_factura != "N/A")
                    {
                        // Invoice lines are separated by ';', with a trailing ';' expected.
                        string[] Registro_detalle_factura = detalle_factura.Split(';');
                        // When detalle_factura is "N/A", the line array is never created and
                        // retenciones_detalle is not read at all, because its parser sits inside
                        // this block.
                        nota_debito.nota_debito[0].detalle_factura = new Detalle_FacturaNDvp[Registro_detalle_factura.Length - 1];
                        if (retenciones_detalle != "N/A")
                        {
                            // Retention records are matched to invoice lines by position, so
                            // record i belongs to line i; a line with no record of its own gets no
                            // retentions.
                            string[] Registro_detalle_retenciones = retenciones_detalle.Split(';');
                            for (int i = 0; i < Registro_detalle_factura.Length - 1; i++)
                            {

                                // Here the line object is created together with its retentions,
                                // and the later pass reuses it instead of creating another.
                                nota_debito.nota_debito[0].detalle_factura[i] = new Detalle_FacturaNDvp();
                                // A line's retentions are separated by '!', and each one ends with
                                // '!', so the count is Length - 1.
                                string[] Campos_detalle_retenciones = (i < Registro_detalle_retenciones.Length ? Registro_detalle_retenciones[i] : "").Split('!');
                                nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle = new Retencion_Detalle[Campos_detalle_retenciones.Length - 1];

                                for (int j = 0; j < Campos_detalle_retenciones.Length - 1; j++)
                                {
                                    nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle[j] = new Retencion_Detalle();
                                    // Pairs inside one retention are split on '|', the same
                                    // character used between pairs elsewhere, which is why
                                    // separate retentions of one line need '!' instead.
                                    string[] Pares_detalle_retenciones = Campos_detalle_retenciones[j].Split('|');
                                    for (int k = 0; k < Pares_detalle_retenciones.Length; k++)
                                    {
                                        string[] pares_detalles_retenciones = Pares_detalle_retenciones[k].Split('=');

                                        if (pares_detalles_retenciones[0] == "codigo")
                                        {
                                            if (pares_detalles_retenciones[1] != "N/A")
                                            {
                                                try
                                                {
                                                    // As with the note-level retentions, the code is
                                                    // converted to an integer, so "01" is sent as 1, and
                                                    // a non-numeric code is logged and leaves the
                                                    // default.
                                                    nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle[j].codigo = Convert.ToInt32(pares_detalles_retenciones[1]);
                                                }

                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                    {
                                                        sw.WriteLine("Error nota_debito - detalle_factura retenciones_detalles codigo  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (pares_detalles_retenciones[0] == "porcentaje")
                                        {
                                            if (pares_detalles_retenciones[1] != "N/A")
                                            {
                                                try
                                                {
                                                    nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle[j].porcentaje = pares_detalles_retenciones[1];
                                                }

                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                    {
                                                        sw.WriteLine("Error nota_debito - detalle_factura retenciones_detalles porcentaje  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (pares_detalles_retenciones[0] == "valor_base")
                                        {
                                            if (pares_detalles_retenciones[1] != "N/A")
                                            {
                                                try
                                                {
                                                    nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle[j].valor_base = pares_detalles_retenciones[1];
                                                }

                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                    {
                                                        sw.WriteLine("Error nota_debito - detalle_factura retenciones_detalles valor base  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                        else if (pares_detalles_retenciones[0] == "valor_retenido")
                                        {
                                            if (pares_detalles_retenciones[1] != "N/A")
                                            {
                                                try
                                                {
                                                    nota_debito.nota_debito[0].detalle_factura[i].retenciones_detalle[j].valor_retenido = pares_detalles_retenciones[1];
                                                }

                                                catch (Exception ex)
                                                {
                                                    using (StreamWriter sw = new StreamWriter("log.txt", true))
                                                    {
                                                        sw.WriteLine("Error nota_debito - detalle_factura retenciones_detalles valor retenido  -" + ex);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // This pass covers every line whether or not retentions were parsed. So
                        // the line count always comes from detalle_factura, and surplus retention
                        // records are ignored.
                        for (int i = 0; i < Registro_detalle_factura.Length - 1; i++)
                        {
                            // If no retentions were supplied, the line objects do not exist yet
                            // and are created here.
                            if (nota_debito.nota_debito[0].detalle_factura[i] == null)
                            {
                                // When retenciones_detalle is "N/A", the line objects are first
                                // created here and their retenciones_detalle stays unset.
                                nota_debito.nota_debito[0].detalle_factura[i] = new Detalle_FacturaNDvp();
                            }
                            // These sub-objects are always replaced, even when the line object was
                            // created above for retentions.
                            nota_debito.nota_debito[0].detalle_factura[i].impuestos_detalle = new Impuestos_Detalle();
                            nota_debito.nota_debito[0].detalle_factura[i].cargo_descuento = new Cargo_Descuento();
                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios = new Valores_Unitariosvp();
                            nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar = new Codificacion_Estandar();

                            // Line pairs are split on '|' and every piece is visited, so a
                            // trailing '|' before the ';' only adds an empty piece that matches no
                            // key.
                            string[] Campos_detalle_factura = Registro_detalle_factura[i].Split('|');
                            for (int j = 0; j < Campos_detalle_factura.Length; j++)
                            {
                                string[] Pares_detalle_factura = Campos_detalle_factura[j].Split('=');

                                if (Pares_detalle_factura[0] == "marca")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // marca and modelo are plain text, and "N/A" writes ""
                                            // so both keys are present for every line that names
                                            // them.
                                            nota_debito.nota_debito[0].detalle_factura[i].marca = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura marca  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].marca = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "modelo")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].modelo = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura modelo  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].modelo = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cod_grupo_bien_servicio")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The group code is an integer: a non-numeric value is
                                            // logged and keeps the default, "N/A" gives 999, and a
                                            // missing key leaves the default rather than 999.
                                            nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(Pares_detalle_factura[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota_debito - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A missing goods or service group code defaults to 999.
                                        nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = 999;
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "nombre_grupo_bien_servicio")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cod_segmento_bien_servicio")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // cod_segmento_bien_servicio and cod_bien_servicio
                                            // stay strings, unlike the integer group code, so
                                            // leading zeros in them are kept.
                                            nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cod_bien_servicio")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valor_total_detalle_con_cargo_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // This key has no "N/A" branch, so "N/A" leaves the
                                            // value at its default instead of writing "". The same
                                            // holds for every valores_unitarios_,
                                            // impuestos_detalle_ and cargo_descuento_ key below.
                                            nota_debito.nota_debito[0].detalle_factura[i].valor_total_detalle_con_cargo_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura valor_total_detalle_con_cargo_descuento  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_a_pagar")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Keys prefixed valores_unitarios_ map onto the
                                            // valores_unitarios sub-object with the prefix
                                            // dropped, so valores_unitarios_valor_a_pagar fills
                                            // valores_unitarios.valor_a_pagar.
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_a_pagar = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error nota debito - detalle_factura valor_a_pagar  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_reteica")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_reteica = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_reteica  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_retefuente")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_retefuente = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_retefuente  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_reteiva")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_reteiva = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_reteiva  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_impuesto_4")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The unit tax values are four fixed slots matched by
                                            // name, so their order within the record does not
                                            // matter.
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_impuesto_4 = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_impuesto_4  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_impuesto_3")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_impuesto_3 = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_impuesto_3  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_impuesto_2")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_impuesto_2 = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_impuesto_2  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_impuesto_1")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_impuesto_1 = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_impuesto_1  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_con_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_con_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_con_descuento  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valores_unitarios_valor_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].valores_unitarios.valor_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_descuento  -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "impuestos_detalle_valor_impuesto")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The impuestos_detalle_ keys fill a single tax object
                                            // per line, kept apart from the note-level impuestos
                                            // list.
                                            nota_debito.nota_debito[0].detalle_factura[i].impuestos_detalle.valor_impuesto = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_impuesto -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "impuestos_detalle_valor_base_impuesto")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].impuestos_detalle.valor_base_impuesto = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura porcentaje_impuesto -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "impuestos_detalle_porcentaje_impuesto")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].impuestos_detalle.porcentaje_impuesto = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura porcentaje_impuesto -" + ex);
                                            }
                                        }
                                    }

                                }
                                else if (Pares_detalle_factura[0] == "impuestos_detalle_codigo_impuesto")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The line's tax code is converted with
                                            // Convert.ToInt32. "N/A" skips the assignment and
                                            // leaves the default, while text such as "x" throws,
                                            // is logged, and also leaves the default.
                                            nota_debito.nota_debito[0].detalle_factura[i].impuestos_detalle.codigo_impuesto = Convert.ToInt32(Pares_detalle_factura[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura codigo_impuesto -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cargo_descuento_valor_cargo_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The cargo_descuento_ keys fill one object per line,
                                            // and their values are taken as given without checks
                                            // against each other.
                                            nota_debito.nota_debito[0].detalle_factura[i].cargo_descuento.valor_cargo_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_cargo_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cargo_descuento_valor_base_cargo_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].cargo_descuento.valor_base_cargo_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_base_cargo_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cargo_descuento_porcentaje_cargo_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            nota_debito.nota_debito[0].detalle_factura[i].cargo_descuento.porcentaje_cargo_descuento = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura porcentaje_cargo_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cargo_descuento_es_descuento")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Convert.ToBoolean accepts only "true" or "false" in
                                            // any letter case, with surrounding whitespace. So "1"
                                            // or "si" throws, is logged, and es_descuento keeps
                                            // its default.
                                            nota_debito.nota_debito[0].detalle_factura[i].cargo_descuento.es_descuento = Convert.ToBoolean(Pares_detalle_factura[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura es_descuento -" + ex);
                                            }
                                        }
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "numero_linea")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // numero_linea comes from the data, not from the
                                            // line's position in detalle_factura, so lines may be
                                            // numbered in any order or share a number.
                                            nota_debito.nota_debito[0].detalle_factura[i].numero_linea = Convert.ToInt32(Pares_detalle_factura[1]);
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura numero_linea -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].numero_linea = 0;
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "cantidad")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The incoming decimal point is swapped for
                                            // SeparadorDecimal so that decimal.Parse accepts it
                                            // under the current culture's separator.
                                            nota_debito.nota_debito[0].detalle_factura[i].cantidad = decimal.Parse(Pares_detalle_factura[1].Replace(".", SeparadorDecimal));
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura cantidad -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].cantidad = 0M;
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "unidad_de_cantidad")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The unit is text and is not matched against any
                                            // list, so the code sends whatever the caller
                                            // supplies.
                                            nota_debito.nota_debito[0].detalle_factura[i].unidad_de_cantidad = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura unidad_de_cantidad -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].unidad_de_cantidad = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valor_unitario")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_unitario stays a string while cantidad is
                                            // parsed to a decimal, so only the quantity depends on
                                            // SeparadorDecimal and the unit price keeps its '.' as
                                            // received.
                                            nota_debito.nota_debito[0].detalle_factura[i].valor_unitario = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_unitario -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].valor_unitario = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "descripcion")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        // These tags exist because a literal '|' in the value
                                        // would already have split the pair before this point. The
                                        // replacements add '|' characters only after all splitting
                                        // is done.
                                        String borrardescripcion = Pares_detalle_factura[1];
                                        try
                                        {
                                            // The placeholders are expanded into the service's own
                                            // markers, and <salto> becomes CRLF, for example
                                            // "a<salto>b" turns into "a \r\n b".
                                            nota_debito.nota_debito[0].detalle_factura[i].descripcion = borrardescripcion.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura descripion -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].descripcion = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "valor_total_detalle")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_total_detalle is not recomputed from cantidad
                                            // and valor_unitario. For example, a quantity of 2 at
                                            // 50 with a total of 90 is sent as given.
                                            nota_debito.nota_debito[0].detalle_factura[i].valor_total_detalle = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura valor_total_detalle -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].valor_total_detalle = "";
                                    }
                                }
                                else if (Pares_detalle_factura[0] == "nota_detalle")
                                {
                                    if (Pares_detalle_factura[1] != "N/A")
                                    {
                                        try
                                        {
                                            // nota_detalle does not go through the tag
                                            // replacements applied to descripcion, so a "<salto>"
                                            // here reaches the JSON as literal text.
                                            nota_debito.nota_debito[0].detalle_factura[i].nota_detalle = Pares_detalle_factura[1];
                                        }
                                        catch (Exception ex)
                                        {
                                            using (StreamWriter sw = new StreamWriter("log.txt", true))
                                            {
                                                sw.WriteLine("Error ND - detalle_factura nota_detalle -" + ex);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nota_debito.nota_debito[0].detalle_factura[i].nota_detalle = "";
                                    }
                                }


                            }

                        }

                    }

                    // The JSON is produced once and used both for json.json and for the request
                    // body, so the file shows exactly the text of the last built note.
                    string json_nota_debito = JsonConvert.SerializeObject(nota_debito, Newtonsoft.Json.Formatting.None).Trim();

                    // The payload is written to json.json in the working directory, overwriting it
                    // on every call.
                    using (StreamWriter sw = new StreamWriter("json.json", false))
                    {
                        // WriteLine adds a line break after the JSON, and the false argument
                        // truncates the file, so only the latest note is kept.
                        sw.WriteLine(json_nota_debito);
                    }

                    // The leading space ends up in the header value as sent.
                    string AuthorizationToken = " Bearer " + token;

                    // The full URL becomes the client's base address and the request has no
                    // resource path, so the POST goes to urlp itself.
                    var client = new RestClient(urlp);
                    // POST is used for both the normal and the test send; only the URL and the
                    // body template differ.
                    var request = new RestRequest(Method.POST);
                    // The accept header asks for a JSON reply. A non-JSON body is still tolerated,
                    // since the parse below swallows JsonException.
                    request.AddHeader("accept", "application/json");
                    request.AddHeader("authorization", AuthorizationToken);

                    // Both body templates are plain text in which the placeholder words are
                    // replaced. The test template also adds a testSetId part.
                    if (testid == "")
                    {
                        // The body is one raw parameter whose name is the content type, which is
                        // how this RestSharp API sends a body with its own Content-Type. The
                        // boundary in that type must equal the separator lines in the text, and
                        // the line ending in "--" closes the body.
                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", @"------WebKitFormBoundary7MA4YWxkTrZu0gW
Content-Disposition: form-data; name=""documento_obligado""

documentoobligado
------WebKitFormBoundary7MA4YWxkTrZu0gW
Content-Disposition: form-data; name=""data""

factura
------WebKitFormBoundary7MA4YWxkTrZu0gW--"
.Replace("factura", json_nota_debito).Replace("documentoobligado", documento_obligado), ParameterType.RequestBody);
                    }
                    else
                    {
                        // This template is the normal one plus a testSetId part. "TESTID" is
                        // replaced with testid after the JSON and the document have been inserted.
                        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", @"------WebKitFormBoundary7MA4YWxkTrZu0gW
Content-Disposition: form-data; name=""documento_obligado""

documentoobligado
------WebKitFormBoundary7MA4YWxkTrZu0gW
Content-Disposition: form-data; name=""data""

factura
------WebKitFormBoundary7MA4YWxkTrZu0gW
Content-Disposition: form-data; name=""testSetId""

TESTID
------WebKitFormBoundary7MA4YWxkTrZu0gW--"
.Replace("factura", json_nota_debito).Replace("documentoobligado", documento_obligado).Replace("TESTID", testid), ParameterType.RequestBody);
                    }

                    // res is cleared so that if the request throws, the code below sees an empty
                    // body.
                    res = "";

                    try
                    {
                        // Execute reports HTTP error statuses through the response instead of
                        // throwing, so a 4xx or 5xx reply still reaches the parsing below with
                        // whatever body it carries.
                        IRestResponse response1 = client.Execute(request);
                        res = response1.Content.ToString();
                    }
                    catch (Exception exceptionerrorgenerico)
                    {
                        // Transport failures are appended to ErrorDll.json, and no marker is
                        // written, so the next call will try again.
                        var ArchivoJSONERROR = @"ErrorDll.json";

                        // ErrorDll.json in the working directory is appended to, and each entry is
                        // the exception's full text rather than JSON.
                        using (StreamWriter sw = new StreamWriter(ArchivoJSONERROR, true))
                        {
                            sw.WriteLine(exceptionerrorgenerico);
                        }

                        // The exception also goes to the console, which only shows output when the
                        // host process has one attached.
                        Console.WriteLine("{0} Exception caught.", exceptionerrorgenerico);
                    }

                    // An empty or failed body, or one that is not JSON such as a gateway's HTML
                    // error page, leaves null, so none of the marker logic runs.
                    dynamic respuesta_json = null;
                    try { respuesta_json = JsonConvert.DeserializeObject(res); } catch (JsonException) { }
                    if (respuesta_json != null)
                    {
                        // A code of "0" passes both checks below untouched, so a successful reply
                        // writes no marker and is returned as the service sent it.
                        dynamic codigo_error = respuesta_json.codigo_error;
                        // Codes 28 and 98 put the note on hold for the rest of the day through the
                        // waiting marker, and the server's body is returned unchanged.
                        if (codigo_error == "28" || codigo_error == "98")
                        {
                            // The name is rebuilt from the same trimmed id, giving the path that
                            // the waiting check at the start reads on the next call.
                            filenameerror8 = "Error_8_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                            pat_int_name_error8 = path_resultado + "\\" + filenameerror8;
                            // File.CreateText truncates an existing file, so each hold refreshes
                            // the write time that the next call compares with today. Hold codes
                            // never touch the attempt counter.
                            using (StreamWriter sw = File.CreateText(pat_int_name_error8))
                            {
                                sw.Write("En Espera");
                            }
                        }
                        else if (codigo_error != "0")
                        {
                            // A rejected note is treated as already handled when the body contains
                            // one of these fragments, matched without their first letters.
                            if (res.IndexOf("rocesado") != -1 || res.IndexOf("teriormente") != -1 || res.IndexOf("egistrado") != -1)
                            {
                                // int_documento_obligado is never assigned in this method and
                                // stays empty, so this name matches the 01 marker checked at the
                                // start.
                                filenameerror01 = "Error_01_Nota_Debito_" + int_documento_obligado.Trim() + nombre_nota_debito.Trim() + ".txt";
                                pat_int_name_error01 = path_resultado + "\\" + filenameerror01;
                                using (StreamWriter sw = File.CreateText(pat_int_name_error01))
                                {
                                    sw.Write("Procesado");
                                }
                                // The service body is replaced by a local code "1" record, the
                                // same code the 01 check returns on later calls, so callers see
                                // one answer for an already processed note.
                                Registro_Error registro_error = new Registro_Error();
                                registro_error.codigo_error = "1";
                                registro_error.descripcion_error = "Ya esta procesada Nota_Debito_" + nombre_nota_debito.Trim();
                                registro_error.resultado = new Resultado[1];
                                registro_error.resultado[0] = new Resultado();
                                registro_error.resultado[0].propiedad = "";
                                registro_error.resultado[0].descripcion = "";
                                res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                            }
                            else
                            {
                                // Any other rejection adds a line to a per-note attempt counter
                                // file.
                                var ValidarIntentos = "Error_02_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                                // The counter file sits beside the markers and is named per note,
                                // so each id counts only its own rejections.
                                var pat_int_name_testintentos = path_resultado + "\\" + ValidarIntentos;
                                if (!File.Exists(pat_int_name_testintentos))
                                {
                                    using (StreamWriter sw = File.CreateText(pat_int_name_testintentos))
                                    {
                                        // The first failure writes "1|" with no newline; later
                                        // ones append "1|" followed by a newline.
                                        sw.Write("1|");
                                    }
                                }
                                else
                                {
                                    using (StreamWriter sw = File.AppendText(pat_int_name_testintentos))
                                    {
                                        sw.WriteLine("1|");
                                    }
                                    // The count is read back right after appending, so it includes
                                    // the current rejection. The first rejection never reaches
                                    // this check, and the sixth is the first with a count above 5.
                                    string result = File.ReadAllText(pat_int_name_testintentos);
                                    string result1 = result.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                                    string[] csvArray = result1.Split('|');
                                    // Newlines are removed and the text is split on '|', so the
                                    // count is the number of entries. For example, six failures
                                    // give "1|1|1|1|1|1|", which splits into 7 pieces, and the
                                    // count is 6.
                                    int lengtharray = csvArray.Length - 1;
                                    // When the count exceeds 5, the counter file is replaced by
                                    // the permanent 99 marker and the returned body is replaced by
                                    // a code 99 record.
                                    if (lengtharray > 5)
                                    {
                                        // The counter is deleted once the 99 marker exists.
                                        // Because the 99 check at the start ends every later call
                                        // before sending, no further counting happens for this id.
                                        File.Delete(pat_int_name_testintentos);
                                        string filename99 = "Error_99_Nota_Debito_" + nombre_nota_debito.Trim() + ".txt";
                                        string pat_int_name = path_resultado + "\\" + filename99;
                                        // Only the existence of this marker is ever tested, so the
                                        // text written inside it is informational.
                                        using (StreamWriter sw = File.CreateText(pat_int_name))
                                        {
                                            sw.Write("Excedio intentos");
                                        }
                                        Registro_Error registro_error = new Registro_Error();
                                        registro_error.codigo_error = "99";
                                        registro_error.descripcion_error = "Excedio intentos Nota_Debito_" + nombre_nota_debito.Trim() + " Control belritro.dll";
                                        registro_error.resultado = new Resultado[1];
                                        registro_error.resultado[0] = new Resultado();
                                        registro_error.resultado[0].propiedad = "";
                                        registro_error.resultado[0].descripcion = "";
                                        // On this call the service body is replaced by the code 99
                                        // record, matching what later calls receive from the check
                                        // at the start.
                                        res = JsonConvert.SerializeObject(registro_error, Newtonsoft.Json.Formatting.None).Trim();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // res holds either a local status record, the service's body, or "" when the request
            // threw.
            return res;
        }
    }
}
