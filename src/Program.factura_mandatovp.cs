/*
 * Turns a set of delimited text fields into one mandate invoice, posts it as a hand-built
 * multipart form to a web service, and returns either the service's reply or a locally built
 * status JSON. Before anything is sent, it stamps a version number taken from a DLL in ruta into
 * generalidades. It also checks per-invoice marker files in ruta\webhook, which can answer at once
 * with code 99 (out of retries), 8 (waiting for the rest of the day) or 1 (already processed).
 * Each text block is split on ';', '!', '|' and '=' into the nested model objects, and "N/A"
 * either skips a block or sets a default. After the send, the reply's codigo_error decides which
 * marker is written: 28 or 98 set the waiting marker, "already known" texts set the processed
 * marker, and other failures go into a counter that turns into the 99 marker. The prefijo and
 * id_factura read from encabezado name every marker, so they are what links repeated calls for the
 * same invoice.
 */
using System;
using System.IO;
using System.Diagnostics;
using Spire.Pdf;
using Newtonsoft.Json;
using RestSharp;

using iTextSharp.text;
using iTextSharp.text.pdf;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// Builds one mandate invoice from delimited text fields, posts it to the web service and
        /// returns a JSON string. The result is either the service's own reply or a locally built
        /// Registro_Error. Every text field except generalidades, retenciones_detalle and
        /// resp_calidades_atributos can be "N/A", which skips its block. Entries inside a field use
        /// "clave=valor" separated by '|'. Repeated groups are separated by ';', and most loops
        /// expect a trailing separator.
        /// </summary>
        public string factura_mandatovp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string detalle_factura, string descuentos, string retenciones, string recargos, string retenciones_detalle, string impuestos_detalle, string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos, string usuario_aduanero, string informacion_mandante, string contratos, string testid, string ruta)
        {
            // Stays empty when the version check, marker checks and send all pass without a reply,
            // so callers can get an empty string back.
            string resultado = "";
            // An empty ruta means no marker folder and no version file, so the call stops here
            // with code 5 and nothing is sent.
            if (ruta.Length == 0)
            {
                // Every status reply the method builds itself has this shape: a Registro_Error
                // holding a text code, a description and a one-element Resultado array. The same
                // shape is used for codes 5, 99, 8 and 1, so callers can read local replies and
                // service replies with the same code.
                Registro_Error error = new Registro_Error();
                // The code is stored as text, so the JSON carries "5" as a string, the same way as
                // the other local codes and the codigo_error values compared after the send.
                error.codigo_error = "5";
                error.descripcion_error = "ruta invalida - Control belritro.dll";
                // The reply always carries exactly one Resultado with empty fields, so callers can
                // read the same shape as the service's reply.
                Resultado[] resultados = new Resultado[1];
                
                resultados[0] = new Resultado();
                resultados[0].propiedad = "";
                resultados[0].descripcion = "";
                error.resultado = resultados;
                // Serialized on one line with no indentation, the same way as every other local
                // reply in this method.
                resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
                // This return comes before the webhook folder is created and before log.txt or
                // json.json are touched, so a call with an empty ruta leaves nothing on disk.
                return resultado;


            }
            else
            {
                // The version stamped into generalidades comes from the file version of
                // belritro.dll in ruta. If that file is missing, generalidades goes through
                // unchanged.
                string rutaArchivo = ruta + "\\belritro.dll";
                // The path is joined with a backslash. For example, ruta "C:\app" gives
                // "C:\app\belritro.dll". Without that file, no version is stamped and the caller's
                // generalidades is used exactly as sent.
                if (File.Exists(rutaArchivo))
                {
                    // GetVersionInfo reads the version resource of the file on disk, not of the
                    // running assembly. Replacing the DLL in ruta therefore changes the stamped
                    // version on the next call, with no restart.
                    FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(rutaArchivo);
                    string version = myFileVersionInfo.FileVersion;
                    version = version.Replace(".", "").Trim();

                    // An empty generalidades is left alone. "N/A" does not contain "version", so
                    // it would get the version appended here and would then no longer equal "N/A"
                    // when checked below.
                    if (generalidades != "")
                    {
                        // Only a pair whose key is exactly "version" takes the rebuild branch; the
                        // word inside another key or value does not.
                        if (("|" + generalidades).IndexOf("|version=") == -1)
                        {
                            // The trailing '|' matters because the generalidades loop below stops
                            // one element short of the end and expects an empty last segment.
                            generalidades = generalidades + "|version=" + version + "|";
                        }
                        else
                        {
                            // Rebuilds the string pair by pair so that an existing version value
                            // is replaced in place. All other keys keep their order and value.
                            string generalidadef = generalidades;
                            // generalidades is cleared and rebuilt from the copy, and each kept
                            // pair is appended with its own trailing '|'. The rebuilt string
                            // therefore always ends with the '|' that the later model loop needs.
                            generalidades = "";
                            // The copy is split on every '|'. A leading, trailing or doubled
                            // separator gives empty pieces, which the check inside the loop drops.
                            string[] paramsnf = generalidadef.Split('|');
                            // Unlike the model pass further down, this loop visits every segment,
                            // including the last one. A generalidades string that lacks its
                            // trailing '|' still keeps its last pair once it has been rebuilt.
                            for (int i = 0; i < paramsnf.Length; i++)
                            {
                                // Empty segments from leading, trailing or doubled '|' are
                                // skipped, so they never reach the Split('=') below.
                                if (paramsnf[i] != "")
                                {
                                    // The key is whatever comes before the first '='. A segment
                                    // with no '=' at all gives a one-element array, and the else
                                    // branch then reads nombr[1] out of range.
                                    string[] nombr = paramsnf[i].Split('=');
                                    // The comparison is exact and case-sensitive. A pair written
                                    // "Version=..." is kept as an ordinary pair with the caller's
                                    // value, and no stamped pair is added for it.
                                    if (nombr[0] == "version")
                                    {
                                        // The caller's version value is thrown away and replaced
                                        // by the file version, and the pair keeps its position.
                                        // For example, "a=1|version=9|" with file version "1234"
                                        // becomes "a=1|version=1234|".
                                        generalidades = generalidades + nombr[0] + "=" + version + "|";
                                    }
                                    else
                                    {
                                        // Only the text between the first and second '=' is kept.
                                        // A value that contains '=' loses everything after it.
                                        generalidades = generalidades + nombr[0] + "=" + nombr[1] + "|";
                                    }
                                }
                            }
                        }
                        // Removes a doubled '|' left where the appended "|version=...|" met an
                        // input that already ended in '|'. A single pass only merges one pair, so
                        // "|||" becomes "||".
                        generalidades = generalidades.Replace("||", "|");
                    }
                    
                }
               




// Marker files live in ruta\webhook. The folder is created on first use so the File.Create calls
// after the send can write there.
string directoryName = "\\webhook";
// All markers and retry counters for all invoices share this one subfolder of ruta. They are told
// apart only by the prefix and id built into each file name.
string path = ruta + directoryName;
if (!Directory.Exists(path))
{
    // Directory.CreateDirectory also creates any missing parent folders, so ruta itself need not
    // exist before the first call that gets this far.
    Directory.CreateDirectory(path);
}



// idF and prefF name the marker files. If encabezado has no id_factura or prefijo, they stay empty
// and every such invoice shares the same markers.
string idF = "";
// Both values are the raw text from encabezado, including a literal "N/A" if the caller sent one.
// They are trimmed only when the marker file names are built below.
string prefF = "";

// This is a first pass over encabezado just to get the marker name. The full header is parsed
// again later into the model.
string[] paramsn = encabezado.Split('|');
// This pass reads every '|' segment, including the last one. A header without a trailing '|' still
// yields the marker name, even though its final pair is not stored in the model later.
for (int i = 0; i < paramsn.Length; i++)
{

    // Empty pieces from doubled or trailing separators are skipped here, so they never reach the
    // key comparison.
    if (paramsn[i] != "")
    {
        // A segment without '=' makes nombr[1] go out of range when the key matches.
        string[] nombr = paramsn[i].Split('=');
        // If id_factura appears more than once, each match overwrites idF, so the last occurrence
        // names the marker files.
        if (nombr[0] == "id_factura")
        {
            // The value is the text between the first and second '='. Anything after a second '='
            // is lost, the same as in the model pass.
            idF = nombr[1];
        }
        else if (nombr[0] == "prefijo")
        {
            // prefijo is read the same way, and it always comes before the id in every marker
            // name.
            prefF = nombr[1];
        }

    }
}


// Three marker files are kept per invoice, keyed by prefix plus id. For example, prefijo "FE" and
// id_factura "100" give Error_99_Factura_FE100.txt. The 99 file means out of retries, the 8 file
// means waiting, and the 01 file means already processed.
string errorC99 = "Error_99_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

// The three paths are tested in the order 99, 8, 01. When several markers exist for one invoice,
// the out-of-retries marker decides the answer.
string fullPath = path + "\\" + errorC99;

// The reply handler after the send rebuilds this exact name when it sets the waiting marker, so
// the two places must build the name the same way.
string errorC8 = "Error_8_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

string fullPath1 = path + "\\" + errorC8;

// The processed marker is only created by the reply handler, when the service's reply text shows
// that the invoice is already known to the service.
string error01 = "Error_01_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

string fullPath2 = path + "\\" + error01;



// envio_bloqueado becomes 1 when a marker decides the answer, and then nothing is sent. It stays 0 when the
// invoice should be posted.
int envio_bloqueado = 0;

/*Verificar 99*/
if (File.Exists(fullPath))
{
    // Setting the flag before the reply is built means the whole parse and send block is skipped.
    // This JSON is what the method returns at the end.
    envio_bloqueado = 1;
    Registro_Error error = new Registro_Error();
    error.codigo_error = "99";
    // The description embeds the trimmed prefix and id. For example, prefijo "FE" and id_factura
    // "100" put "Factura_FE100" into the text.
    error.descripcion_error = "Excedio Intentos - Factura_" + prefF.Trim() + idF.Trim() + " Control belritro.dll";
    Resultado[] resultados = new Resultado[1];
    resultados[0] = new Resultado();
    resultados[0].propiedad = "";
    resultados[0].descripcion = "";
    error.resultado = resultados;
    // resultado is not returned here. Control runs on to the shared return at the end, and the
    // send block in between is skipped because envio_bloqueado is 1.
    resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
}
/*Verificar 8*/
else if (File.Exists(fullPath1))
{
    // The waiting marker blocks resending only on the same calendar day as its last write. On a
    // later day it is deleted and the invoice is sent again.
    DateTime fechaEnEspera = File.GetLastWriteTime(fullPath1);
    // DateTime.Today has a zero time part, and only its year, month and day are used below.
    DateTime fechaHoy = DateTime.Today;
    // The day is compared as digits, month and day padded to two, so 2024-1-11 gives "20240111"
    // and 2024-11-1 gives "20241101".
    string fechaA = fechaEnEspera.Year + "" + fechaEnEspera.Month.ToString("00") + "" + fechaEnEspera.Day.ToString("00");
    // Today's date is formatted the same way, so equal strings mean the same local calendar day
    // whatever the time of day.
    string fechaB = fechaHoy.Year + "" + fechaHoy.Month.ToString("00") + "" + fechaHoy.Day.ToString("00");

    // Both sides use local time. File.GetLastWriteTime returns local time and DateTime.Today is
    // the local date.
    if (fechaA == fechaB)
    {
        // On the same day the invoice is held and nothing is posted, whatever the other inputs
        // contain. Parsing errors in them are not logged either.
        envio_bloqueado = 1;
        Registro_Error error = new Registro_Error();
        error.codigo_error = "8";
        error.descripcion_error = "En Espera - Factura_" + prefF.Trim() + idF.Trim() + " Control belritro.dll";
        Resultado[] resultados = new Resultado[1];
        resultados[0] = new Resultado();
        resultados[0].propiedad = "";
        resultados[0].descripcion = "";
        error.resultado = resultados;
        // The code 8 reply carries no data from the service, only the local description with the
        // prefix and id.
        resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
    }
    else
    {
        // Deleting the stale waiting marker before sending means a new 28 or 98 reply sets a fresh
        // one dated today.
        File.Delete(fullPath1);
        // Because the checks form an else-if chain, the processed marker is not looked at on this
        // path. A stale waiting marker therefore leads to a send even when a processed marker also
        // exists.
        envio_bloqueado = 0;
    }
}
/*Verificar 01*/
else if (File.Exists(fullPath2))
{
    // The processed marker never expires. Once it exists, every later call with this prefix and id
    // answers code 1 without sending, until the file is removed outside this method.
    envio_bloqueado = 1;
    Registro_Error error = new Registro_Error();
    // Code "1" is also what is returned later when the service says the invoice was already
    // processed, so callers see the same code both ways.
    error.codigo_error = "1";
    // This description starts with "Registro Procesado", while the reply built after a send says
    // "Ya esta procesada". Callers can tell from the text whether the marker or the service gave
    // the answer.
    error.descripcion_error = "Registro Procesado - Factura_" + prefF.Trim() + idF.Trim() + " Control belritro.dll";
    Resultado[] resultados = new Resultado[1];
    resultados[0] = new Resultado();
    resultados[0].propiedad = "";
    resultados[0].descripcion = "";
    error.resultado = resultados;
    resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
}


// Everything inside this block builds the model, writes json.json, posts the form and reads the
// reply. When a marker has decided the answer, none of it runs.
if (envio_bloqueado == 0)
{
    // Any non-empty testid replaces the caller's URL with the fixed enablement endpoint. The body
    // also changes further down to carry testSetId.
    if (testid != "")
    {
        // The caller's urlp is overwritten, so in test mode the address passed in is never used
        // and the endpoint comes from urlServicio with this fixed argument.
        urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/factura_mandato");
    }
    
    // Both are split before the "N/A" check so the mandates array can be sized right away. With
    // "N/A", the single element gives a zero-length array.
    string[] informacion_mandantes = informacion_mandante.Split(';');
    // Contract groups line up with the mandate groups by position: the i-th ';' group of contratos
    // belongs to the i-th mandate.
    string[] contrato_informacion_mandantes = contratos.Split(';');

    // Datamanvp is the root object that is serialized into the data form part: one generalidades
    // block plus an array of invoices.
    Datamanvp factura = new Datamanvp();
    factura.generalidades = new Generalidadesvp();
    // The array always holds exactly one invoice, and every later block fills only index 0.
    factura.facturas = new Factmandvp[1];
    factura.facturas[0] = new Factmandvp();
    factura.facturas[0].valor_factura = new Valor_Facturavp();
    factura.facturas[0].encabezado = new Encabezadovp();
    // The buyer object always exists, so its RUT can be created on the next lines even when
    // informacion_adquiriente is "N/A".
    factura.facturas[0].informacion_adquiriente = new Informacion_Adquirientevp();
    // The size is one less than the number of pieces because informacion_mandante is expected to
    // end with ';'. For example, "a;b;" splits into three pieces and gives two mandates.
    factura.facturas[0].informacion_mandantes = new Informacion_Mandantevp[informacion_mandantes.Length - 1];
    // Nested objects are created up front so the key handlers below can assign their members
    // without null checks. Keys that are absent simply leave those objects empty in the JSON.
    factura.facturas[0].informacion_adquiriente.RUT = new rut();
    // rg_px_cufe, rg_px_qr, notificacion and integrador always exist in the model, even when
    // generalidades is "N/A", so they are serialized as objects with unassigned members.
    factura.generalidades.rg_px_cufe = new Rg_coordenadas();
    factura.generalidades.rg_px_qr = new Rg_coordenadas();
    factura.generalidades.notificacion = new Notificacion();
    factura.generalidades.integrador = new Integrador();

    // The amount block is optional. With "N/A" the Valor_Facturavp created above stays in the
    // model with nothing assigned.
    if (valor_factura != "N/A")
    {
        // Replaces the Valor_Facturavp created just above, so both instances start empty.
        factura.facturas[0].valor_factura = new Valor_Facturavp();
        // Pairs are split on '|'. For example, "total_factura=100|valor_base=80|" gives three
        // pieces, and the third one is empty.
        string[] valorf = valor_factura.Split('|');
        // Stops one segment short because valor_factura must end with '|'. Without the trailing
        // '|', the last pair is ignored.
        for (int i = 0; i < valorf.Length - 1; i++)
        {
            // Each parser below reads nombr[1] without checking that '=' was present. A segment
            // such as a stray empty piece with a known key cannot occur, but an unknown key
            // without '=' is simply ignored.
            string[] nombr = valorf[i].Split('=');
            // Keys are matched exactly and case-sensitively through this if-else chain. A key that
            // matches no branch is skipped with no log entry, and a key that appears twice keeps
            // its last value.
            if (nombr[0] == "valor_total_a_pagar")
            {
                // A literal "N/A" for valor_total_a_pagar leaves the field unassigned. valor_base
                // and the keys after it turn "N/A" into an empty string instead.
                if (nombr[1] != "N/A")
                {
                    // The assignment itself is a string copy and cannot throw. An exception here
                    // can only come from the nombr[1] read above.
                    try
                    {
                        // Amounts are passed through as text with no numeric parsing, so the
                        // caller's formatting reaches the JSON unchanged.
                        factura.facturas[0].valor_factura.valor_total_a_pagar = nombr[1]; ;
                    }
                    catch (Exception e)
                    {
                        // log.txt is opened relative to the process's current directory, not ruta,
                        // and is appended to across calls.
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            // Each log line is the message text followed directly by the
                            // exception's full text, with its type, message and stack trace.
                            w.WriteLine("Error fm - valor_factura  valor_total_a_pagar" + e.ToString());
                        }
                    }
                }
            }
            else if (nombr[0] == "valor_total_reteica")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // The retention totals are stored as the caller wrote them. The code does
                        // not compare them with the retenciones groups or the line withholdings.
                        factura.facturas[0].valor_factura.valor_total_reteica = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura  valor_total_reteica" + e.ToString());
                        }
                    }
                }
            }
            else if (nombr[0] == "valor_total_retefuente")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_retefuente = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura  valor_total_retefuente" + e.ToString());
                        }
                    }
                }
            }
            else if (nombr[0] == "valor_total_reteiva")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_reteiva = nombr[1]; ;
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fam - valor_factura  valor_total_reteiva" + e.ToString());
                        }
                    }
                }
            }
            else if (nombr[0] == "valor_base_mas_impuestos")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_base_mas_impuestos = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            // Concatenating e calls its ToString, so this entry holds the same
                            // detail as the entries built with an explicit e.ToString().
                            w.WriteLine("Error fm - valor_factura valor_base_mas_impuestos -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "valor_base")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // valor_base is also a key in retenciones and in the line withholdings.
                        // Each block parses its own input string, so the same key name never
                        // collides between blocks.
                        factura.facturas[0].valor_factura.valor_base = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_base -" + e);
                        }
                    }
                }
                else
                {
                    // Several amount keys map "N/A" to an empty string. The retention totals above
                    // instead keep their default value.
                    factura.facturas[0].valor_factura.valor_base = "";
                }
            }
            else if (nombr[0] == "valor_base_calculo_impuestos")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_base_calculo_impuestos = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_base_calculo_impuestos -" + e);
                        }
                    }
                }
                else
                {
                    // valor_base_calculo_impuestos follows the empty-string rule for "N/A", like
                    // every key from valor_base down to total_factura.
                    factura.facturas[0].valor_factura.valor_base_calculo_impuestos = "";
                }
            }
            else if (nombr[0] == "valor_anticipo")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_anticipo = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_anticipo -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_anticipo = "";
                }
            }
            else if (nombr[0] == "valor_descuento_total")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_descuento_total = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_descuento_total -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_descuento_total = "";
                }
            }
            else if (nombr[0] == "valor_total_recargos")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_recargos = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_total_recargos -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_total_recargos = "";
                }
            }
            else if (nombr[0] == "valor_total_impuesto_1")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // The four numbered tax totals are separate keys. None of them is computed
                        // from the impuestos groups, so the caller has to keep them consistent
                        // with those groups.
                        factura.facturas[0].valor_factura.valor_total_impuesto_1 = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_total_impuesto_1 -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_total_impuesto_1 = "";
                }
            }
            else if (nombr[0] == "valor_total_impuesto_2")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_impuesto_2 = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_total_impuesto_2 -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_total_impuesto_2 = "";
                }
            }
            else if (nombr[0] == "valor_total_impuesto_3")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_impuesto_3 = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_total_impuesto_3 -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_total_impuesto_3 = "";
                }
            }
            else if (nombr[0] == "valor_total_impuesto_4")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].valor_factura.valor_total_impuesto_4 = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura valor_total_impuesto_4 -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.valor_total_impuesto_4 = "";
                }
            }
            else if (nombr[0] == "total_factura")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // total_factura is the last key recognized here. The loop still checks
                        // every remaining segment except the final piece.
                        factura.facturas[0].valor_factura.total_factura = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error fm - valor_factura total_factura -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].valor_factura.total_factura = "";
                }
            }
        }
    }
    if (recargos != "N/A")
    {

        // Each ';' group is one surcharge. The last piece after the final ';' is dropped, so
        // recargos must end with ';'.
        string[] recar = recargos.Split(';');
        // Sizing by the number of pieces minus one means "a=1|;b=2|;" gives three pieces and two
        // surcharges. An empty recargos string splits into one piece and gives an empty array.
        factura.facturas[0].recargos = new Recargos[recar.Length - 1];

        for (int j = 0; j < recar.Length - 1; j++)
        {
            // Each surcharge object is created before its pairs are read. A group with no
            // recognized keys still appears in the array as an empty object.
            factura.facturas[0].recargos[j] = new Recargos();

            // Splits one surcharge group into its key=value pairs. A value therefore cannot
            // contain '|' or ';', because those characters already separate the levels.
            string[] recard = recar[j].Split('|');
            // Inner pairs are read to the end, so unlike the outer lists a trailing '|' here
            // yields an empty segment. That segment is harmless only because its key matches
            // nothing.
            for (int i = 0; i < recard.Length; i++)
            {
                // A segment without '=' gives a one-element array. That only causes a failure when
                // its text equals one of the recognized keys.
                string[] nombr = recard[i].Split('=');
                if (nombr[0] == "nombre_recargo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The surcharge name is stored exactly as given, with no trimming.
                            factura.facturas[0].recargos[j].nombre_recargo = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - recargos nombre_recargo -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "porcentaje_recargo")
                {
                    if (nombr[1] != "N/A")
                    {

                        try
                        {
                            // porcentaje_recargo stays text. No numeric check or culture
                            // conversion is applied.
                            factura.facturas[0].recargos[j].porcentaje_recargo = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - recargos porcentaje_recargo -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_base_calculo_recargo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].recargos[j].valor_base_calculo_recargo = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - recargos valor_base_calculo_recargo -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_total_recargo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // valor_total_recargo is not compared with valor_base_calculo_recargo
                            // or with the valor_total_recargos amount in valor_factura.
                            factura.facturas[0].recargos[j].valor_total_recargo = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - recargos valor_total_recargo -" + e);
                            }
                        }
                    }
                }
            }
        }
    }

    if (retenciones != "N/A")
    {
        // Document-level withholdings use the same ';'-terminated grouping. "N/A" leaves the array
        // null in the JSON.
        string[] rete = retenciones.Split(';');
        // For example, "codigo=1|valor_base=100|;" gives one Retencion_Detalle, and the empty
        // piece after the last ';' is not read.
        factura.facturas[0].retenciones = new Retencion_Detalle[rete.Length - 1];
        for (int j = 0; j < rete.Length - 1; j++)
        {
            // Each withholding object exists before parsing, so a group with only unknown keys
            // still produces an entry.
            factura.facturas[0].retenciones[j] = new Retencion_Detalle();
            string[] rced = rete[j].Split('|');
            for (int i = 0; i < rced.Length; i++)
            {
                // The keys codigo, porcentaje, valor_base and valor_retenido are reused for
                // line-level withholdings. Those are parsed by separate code from
                // retenciones_detalle, never from this string.
                string[] nombr = rced[i].Split('=');
                if (nombr[0] == "codigo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // Convert.ToInt32 throws on non-numeric text. The value is then logged
                            // and codigo keeps its default.
                            factura.facturas[0].retenciones[j].codigo = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - retenciones codigo -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "porcentaje")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // porcentaje and the two amounts are kept as strings, so no rounding
                            // or decimal-separator change happens to them.
                            factura.facturas[0].retenciones[j].porcentaje = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - retenciones porcentaje -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_base")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].retenciones[j].valor_base = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - retenciones valor_base -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_retenido")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].retenciones[j].valor_retenido = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - retenciones valor_retenido -" + e);
                            }
                        }
                    }
                }
            }
        }
    }

    if (descuentos != "N/A")
    {
        // Discount groups follow the same layout as surcharges. An input with no ';' gives an
        // empty array rather than null.
        string[] desc = descuentos.Split(';');
        // Uses the same sizing as surcharges. "codigo_descuento=1|;codigo_descuento=2|;" gives two
        // discounts.
        factura.facturas[0].descuentos = new Descuentos[desc.Length - 1];
        for (int j = 0; j < desc.Length - 1; j++)
        {

            // Each discount is created before its pairs are read, so every ';' group gives exactly
            // one array element.
            factura.facturas[0].descuentos[j] = new Descuentos();
            string[] desd = desc[j].Split('|');
            for (int i = 0; i < desd.Length; i++)
            {
                string[] nombr = desd[i].Split('=');
                if (nombr[0] == "codigo_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The discount code is converted to an integer. Text that fails to
                            // convert leaves the default and is only recorded in log.txt.
                            factura.facturas[0].descuentos[j].codigo_descuento = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - descuentos codigo_descuento -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "porcentaje_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // porcentaje_descuento is passed through as text, unlike
                            // codigo_descuento, which is converted to an integer.
                            factura.facturas[0].descuentos[j].porcentaje_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - descuentos porcentaje_descuento -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_base_calculo_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].descuentos[j].valor_base_calculo_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - descuentos valor_base_calculo_descuento -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valor_total_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The discount total is stored as given. The code does not check it
                            // against valor_descuento_total in valor_factura.
                            factura.facturas[0].descuentos[j].valor_total_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - descuentos valor_total_descuento -" + e);
                            }
                        }
                    }
                }
            }
        }
    }
    if (generalidades != "N/A")
    {
        // The generalidades loop also stops one short, which is why the version step above always
        // ends the string with '|'.
        string[] genn = generalidades.Split('|');

        // An empty generalidades splits into one piece, so this loop does nothing and every
        // generalidades member keeps its default.
        for (int i = 0; i < genn.Length - 1; i++)
        {
            // A value that contains '=' is cut at the second '='. A base64 path or subject line
            // with '=' in it loses its tail.
            string[] nombr = genn[i].Split('=');

            // The log texts in this block name nota_debito but refer to the generalidades fields
            // of this invoice.
            if (nombr[0] == "tipo_ambiente_dian")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // tipo_ambiente_dian has to convert to an integer. Text such as "2"
                        // converts; anything else is logged and the field keeps its default.
                        factura.generalidades.tipo_ambiente_dian = Convert.ToInt32(nombr[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito tipo ambiente -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "version")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // This reads the value stamped at the start. With the DLL present, the
                        // caller's own version is always replaced; without it, the caller's value
                        // is used as sent.
                        factura.generalidades.version = Convert.ToInt32(nombr[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.version -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "identificador_transmision")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // identificador_transmision is stored as text, with no format check.
                        factura.generalidades.identificador_transmision = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.identificador_transmision -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_tipo")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // rg_tipo is stored as text and is never checked against rg_base_64, so
                        // either one can be sent without the other.
                        factura.generalidades.rg_tipo = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_tipo -" + e);
                        }
                    }
                }
                else
                {
                    // "N/A" for rg_tipo is sent as an empty string, while the other rg_ keys keep
                    // their default on "N/A".
                    factura.generalidades.rg_tipo = "";
                }
            }
            else if (nombr[0] == "rg_base_64")
            {
                if (nombr[1] != "N/A")
                {
                    // Any exception from base64 is caught here and written to log.txt, and
                    // rg_base_64 stays unassigned. The send then goes ahead without that content.
                    try
                    {
                        // The value is the path of a file, whose bytes base64() stores as a
                        // Base64 string.
                        factura.generalidades.rg_base_64 = base64(nombr[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_base_64 -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_qr_x")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // The pixel coordinates and sizes are kept as text. rg_px_qr and
                        // rg_px_cufe were created earlier, so these assignments never meet a null
                        // object.
                        factura.generalidades.rg_px_qr.x = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_qr_x -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_qr_y")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // The y coordinate goes into the same Rg_coordenadas object as rg_px_qr_x.
                        // The order of the keys in the input does not matter.
                        factura.generalidades.rg_px_qr.y = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_qr_y -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_qr_size")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.generalidades.rg_px_qr.size = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_qr_size -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_cufe_x")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // The rg_px_cufe_ keys fill their own Rg_coordenadas, separate from the QR
                        // one, so the two sets of coordinates never overwrite each other.
                        factura.generalidades.rg_px_cufe.x = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_cufe_x -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_cufe_y")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.generalidades.rg_px_cufe.y = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_cufe_y -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "rg_px_cufe_size")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.generalidades.rg_px_cufe.size = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.rg_px_cufe_size -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "notificacion_es_automatico")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // es_automatico is kept as the caller's text rather than converted to a
                        // boolean, so "true" and "True" reach the JSON as different strings.
                        factura.generalidades.notificacion.es_automatico = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.notificacion_es_automatico -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "notificacion_correo_obligado")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // correo_obligado is stored as one string. A value cannot contain '|',
                        // because that character ends the pair.
                        factura.generalidades.notificacion.correo_obligado = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.notificacion_correo_obligado -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "asunto")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // asunto and con_copia have no notificacion_ prefix in the input, but they
                        // still fill the notificacion object.
                        factura.generalidades.notificacion.asunto = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito generalidades.notificacion.asunto -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "con_copia")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // con_copia is a single string. Several addresses have to be combined
                        // inside it without '|' or '=' characters.
                        factura.generalidades.notificacion.con_copia = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito notificacion.con_copia -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "integrador_nombre")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        // integrador_nombre and integrador_tipo fill the integrador object created
                        // before parsing. If they are absent, it is serialized with unassigned
                        // members.
                        factura.generalidades.integrador.nombre = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito integrador.nombre -" + e);
                        }
                    }
                }
            }
            else if (nombr[0] == "integrador_tipo")
            {
                if (nombr[1] != "N/A")
                {
                    try
                    {
                        factura.generalidades.integrador.tipo = nombr[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error nota_debito integrador.tipo -" + e);
                        }
                    }
                }
            }
        }
    }

    if (informacion_mandante != "N/A")
    {


        // Runs over the same ';' groups that sized the array at 207, so the index never goes past
        // informacion_mandantes.Length - 2.
        for (int i = 0; i < informacion_mandantes.Length - 1; i++)
        {
            // RUT and nombre are created per mandate before parsing, so rut_resp and the nombre_*
            // keys can assign into them.
            factura.facturas[0].informacion_mandantes[i] = new Informacion_Mandantevp();
            // Each mandate gets its own RUT and Nombre object, so no two mandates ever share them.
            factura.facturas[0].informacion_mandantes[i].RUT = new rut();
            factura.facturas[0].informacion_mandantes[i].nombre = new Nombre();

            // A mandate's pairs are split on '|'. Unlike the buyer block, every segment is read
            // here, and a trailing empty one matches no key.
            string[] informacion_mandantesp = informacion_mandantes[i].Split('|');


            for (int j = 0; j < informacion_mandantesp.Length; j++)
            {
                // A pair such as "ciudad=X" gives informaciom_mand[0] "ciudad" and
                // informaciom_mand[1] "X". Only the first two pieces are used.
                string[] informaciom_mand = informacion_mandantesp[j].Split('=');
                if (informaciom_mand[0] == "tipo_contribuyente")
                {
                    if (informaciom_mand[1] != "N/A")
                    {


                        try
                        {


                            // tipo_contribuyente is numeric. A non-numeric value is logged and the
                            // field keeps its default, while "N/A" sets it to 0.
                            factura.facturas[0].informacion_mandantes[i].tipo_contribuyente = Convert.ToInt32(informaciom_mand[1]);
                        }

                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes tipo_contribuyente -" + e);
                            }
                        }
                    }
                    else
                    {
                        // "N/A" for a numeric mandate field gives 0, while "N/A" for
                        // identificacion gives the string "0".
                        factura.facturas[0].informacion_mandantes[i].tipo_contribuyente = 0;
                    }
                }
                else if (informaciom_mand[0] == "tipo_regimen")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            // tipo_regimen is converted the same way. A failure is logged under a
                            // message that names another field, but the field that keeps its
                            // default is tipo_regimen.
                            factura.facturas[0].informacion_mandantes[i].tipo_regimen = Convert.ToInt32(informaciom_mand[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes detalle_factura descripion -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].tipo_regimen = 0;
                    }
                }
                else if (informaciom_mand[0] == "tipo_identificacion")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {


                            // tipo_identificacion has to convert with Convert.ToInt32, and
                            // surrounding spaces are accepted by that conversion.
                            factura.facturas[0].informacion_mandantes[i].tipo_identificacion = Convert.ToInt32(informaciom_mand[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes tipo_identificacion -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].tipo_identificacion = 0;
                    }
                }
                else if (informaciom_mand[0] == "identificacion")
                {
                    if (informaciom_mand[1] != "N/A")
                    {

                        try
                        {


                            // identificacion is kept as text, so leading zeros and any separators
                            // reach the JSON as written.
                            factura.facturas[0].informacion_mandantes[i].identificacion = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes identificacion -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].identificacion = "0";
                    }
                }
                else if (informaciom_mand[0] == "correo_electronico")
                {
                    if (informaciom_mand[1] != "N/A")
                    {

                        try
                        {

                            // correo_electronico is stored as given. "N/A" becomes an empty string
                            // rather than leaving the field unassigned.
                            factura.facturas[0].informacion_mandantes[i].correo_electronico = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes correo_electronico -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].correo_electronico = "";
                    }
                }
                else if (informaciom_mand[0] == "numero_movil")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].numero_movil = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes numero_movil -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].numero_movil = "";
                    }
                }
                else if (informaciom_mand[0] == "nombre_razon_social")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            // Mandate name keys carry a nombre_ prefix, while the buyer block uses
                            // razon_social, primer_nombre and so on without one. The same key text
                            // cannot be copied between the two blocks.
                            factura.facturas[0].informacion_mandantes[i].nombre.razon_social = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes razon_social -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].nombre.razon_social = "";
                    }
                }
                else if (informaciom_mand[0] == "nombre_primer_nombre")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            // primer_nombre goes into the mandate's own Nombre object, which was
                            // created just before this group was parsed.
                            factura.facturas[0].informacion_mandantes[i].nombre.primer_nombre = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes primer_nombre -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].nombre.primer_nombre = "";
                    }
                }
                else if (informaciom_mand[0] == "nombre_segundo_nombre")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].nombre.segundo_nombre = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes - segundo_nombre -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].nombre.segundo_nombre = "";
                    }
                }
                else if (informaciom_mand[0] == "nombre_apellido")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].nombre.apellido = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - informacion_mandantes apellido -" + e);
                            }
                        }
                    }

                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].nombre.apellido = "";
                    }
                }
                else if (informaciom_mand[0] == "departamento")
                {
                    if (informaciom_mand[1] != "N/A")
                    {

                        try
                        {
                            // departamento, zona, ciudad, direccion and pais are all stored as
                            // text, and "N/A" turns each of them into an empty string.
                            factura.facturas[0].informacion_mandantes[i].departamento = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes departamento -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].departamento = "";
                    }
                }
                else if (informaciom_mand[0] == "zona")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].zona = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes zona -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].zona = "";
                    }
                }
                else if (informaciom_mand[0] == "ciudad")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].ciudad = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes ciudad -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].ciudad = "";
                    }
                }
                else if (informaciom_mand[0] == "direccion")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].direccion = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes direccion -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].direccion = "";
                    }
                }
                else if (informaciom_mand[0] == "pais")
                {
                    if (informaciom_mand[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].informacion_mandantes[i].pais = informaciom_mand[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato informacion_mandantes pais -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].informacion_mandantes[i].pais = "";
                    }
                }
                else if (informaciom_mand[0] == "rut_resp")
                {

                    // rut_resp and rut_adua keep one value each. A second occurrence in the same
                    // group replaces the first, and "N/A" is stored literally because there is no
                    // "N/A" check here.
                    try
                    {
                        // A new one-element array replaces any earlier one, which is why only the
                        // last rut_resp in a group is kept.
                        factura.facturas[0].informacion_mandantes[i].RUT.resp_calidades_atributos = new String[1];
                        // If this segment has no '=', reading informaciom_mand[1] throws. Unlike
                        // the other mandate keys, that is caught and logged here, because the read
                        // is inside the try.
                        factura.facturas[0].informacion_mandantes[i].RUT.resp_calidades_atributos[0] = informaciom_mand[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_mandantes res_calidades_atributos -" + e);
                        }
                    }

                }
                else if (informaciom_mand[0] == "rut_adua")
                {

                    try
                    {
                        // rut_adua fills usuario_aduanero in the same way, so a mandate can carry
                        // at most one customs entry.
                        factura.facturas[0].informacion_mandantes[i].RUT.usuario_aduanero = new String[1];
                        factura.facturas[0].informacion_mandantes[i].RUT.usuario_aduanero[0] = informaciom_mand[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_mandantes usuario_aduanero -" + e);
                        }
                    }

                }

            }
        }



        // Contracts are only read when mandates are present. Because this block is nested inside
        // the mandate block, contratos is ignored when informacion_mandante is "N/A".
        if (contratos != "N/A")
        {
            // Contract groups are indexed with the mandate index, so contratos must not have more
            // ';' groups than informacion_mandante.
            for (int i = 0; i < contrato_informacion_mandantes.Length - 1; i++)
            {

                // Inside one mandate's group, contracts are separated by '!' and the list must end
                // with '!'. For example, "numero=1|fecha=x!numero=2|fecha=y!" gives two contracts.
                string[] contratos_add = contrato_informacion_mandantes[i].Split('!');


                // A mandate whose contract group has no '!' gets a zero-length contratos array.
                factura.facturas[0].informacion_mandantes[i].contratos = new Contrato[contratos_add.Length - 1];

                // When contratos has no ';' at all, the outer loop never runs and every mandate's
                // contratos stays unassigned rather than empty. Inside a group, "numero=1|!" gives
                // one contract, and the empty tail after '!' is skipped.
                for (int j = 0; j < contratos_add.Length - 1; j++)
                {
                    // Each contract object exists before its pairs are read, so a contract with
                    // only unknown keys still appears as an empty entry.
                    factura.facturas[0].informacion_mandantes[i].contratos[j] = new Contrato();




                    // Contract pairs are split on '|'. A contract value cannot contain '|', '!' or
                    // ';', because those characters separate the levels above it.
                    string[] contrato_info = contratos_add[j].Split('|');


                    for (int z = 0; z < contrato_info.Length; z++)
                    {
                        string[] contrato_params = contrato_info[z].Split('=');
                        // Only numero, fecha and tipo are recognized. Any other key in a contract
                        // is ignored with no log entry.
                        if (contrato_params[0] == "numero")
                        {
                            if (contrato_params[1] != "N/A")
                            {
                                try
                                {
                                    factura.facturas[0].informacion_mandantes[i].contratos[j].numero = contrato_params[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error factura_mandato informacion_mandantes contratos.numero -" + e);
                                    }
                                }
                            }
                            else
                            {
                                factura.facturas[0].informacion_mandantes[i].contratos[j].numero = "";
                            }
                        }
                        else if (contrato_params[0] == "fecha")
                        {
                            if (contrato_params[1] != "N/A")
                            {
                                try
                                {
                                    // fecha is stored as given, with no date parsing or format
                                    // check.
                                    factura.facturas[0].informacion_mandantes[i].contratos[j].fecha = contrato_params[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error factura_mandato informacion_mandantes contratos.fecha -" + e);
                                    }
                                }
                            }
                            else
                            {
                                factura.facturas[0].informacion_mandantes[i].contratos[j].fecha = "";
                            }
                        }
                        else if (contrato_params[0] == "tipo")
                        {
                            if (contrato_params[1] != "N/A")
                            {
                                try
                                {
                                    // tipo is stored as text. "N/A" gives an empty string, like
                                    // numero and fecha.
                                    factura.facturas[0].informacion_mandantes[i].contratos[j].tipo = contrato_params[1];
                                }
                                catch (Exception e)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error factura_mandato informacion_mandantes contratos.tipo -" + e);
                                    }
                                }
                            }
                            else
                            {
                                factura.facturas[0].informacion_mandantes[i].contratos[j].tipo = "";
                            }
                        }

                    }

                }
            }
        }
    }
    if (impuestos != "N/A")
    {
        // Tax groups are split on ';'. For example, "codigo_impuesto=1|porcentaje_impuesto=5|;"
        // gives one group plus an empty tail that is not read.
        string[] impues = impuestos.Split(';');
        // Tax groups use the ';'-terminated layout. Fields marked "N/A" become 0 or an empty
        // string rather than being left out.
        factura.facturas[0].impuestos = new Impuestos[impues.Length - 1];
        for (int j = 0; j < impues.Length - 1; j++)
        {
            // Each tax object is created before its pairs are read, so the array never holds a
            // null element.
            factura.facturas[0].impuestos[j] = new Impuestos();
            string[] imp = impues[j].Split('|');
            for (int i = 0; i < imp.Length; i++)
            {
                string[] nombr = imp[i].Split('=');
                if (nombr[0] == "codigo_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // codigo_impuesto has to be an integer. A failed conversion is logged
                            // and leaves the field at its default, while "N/A" sets it to 0
                            // explicitly.
                            factura.facturas[0].impuestos[j].codigo_impuesto = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato impuestos.codigo_impuesto -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].impuestos[j].codigo_impuesto = 0;
                    }
                }
                else if (nombr[0] == "porcentaje_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // porcentaje_impuesto stays text, so the caller's decimal separator
                            // reaches the JSON unchanged.
                            factura.facturas[0].impuestos[j].porcentaje_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato impuestos.porcentaje_impuesto -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].impuestos[j].porcentaje_impuesto = "";
                    }
                }
                else if (nombr[0] == "valor_base_calculo_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].impuestos[j].valor_base_calculo_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato impuestos.valor_base_calculo_impuesto -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].impuestos[j].valor_base_calculo_impuesto = "";
                    }
                }
                else if (nombr[0] == "valor_total_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].impuestos[j].valor_total_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato impuestos.valor_total_impuesto -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].impuestos[j].valor_total_impuesto = "";
                    }
                }
            }
        }
    }
    if (encabezado != "N/A")
    {
        // notass later holds the header pairs, not the notes, even though its name suggests notes.
        string[] notass;
        // Notes use a different syntax: ';'-terminated groups of "nombre:valor" pairs joined by
        // '|'. They are turned into one JSON-like text in nota[0].
        if (notas != "N/A")
        {
            // Note groups are split on ';' first and each group on '|' afterwards. A note value
            // therefore cannot contain a literal ';', which is why the <pyc> token exists.
            string[] nota = notas.Split(';');

            // nota is always a one-element array, whether or not notes are given.
            factura.facturas[0].encabezado.nota = new String[1];
            factura.facturas[0].encabezado.nota[0] = "";
            // One pair per name and value. For example, "a:1" becomes 'a':'1'.
            string linea_auxiliar = "";
            // cadena_a_concatenar is declared outside the group loop, so it keeps growing across
            // groups. For example, "a:1|b:2|;c:3|;" ends as "{'a':'1','b':'2','c':'3'}".
            string cadena_a_concatenar = "";

            // totalconcatenado is rebuilt from the whole accumulated text after every group, so
            // only its value after the last group reaches nota[0].
            string totalconcatenado = "";
            // The notes array always has one element. All groups build into cadena_a_concatenar without
            // clearing it between groups, so the final nota[0] holds every pair from every group
            // in a single brace pair.
            for (int j = 0; j < nota.Length - 1; j++)
            {
                // Splitting on '|' leaves an empty piece after the group's final '|', and the
                // inner loop skips it.
                string[] notas1 = nota[j].Split('|');

                
                
                // The Cadena object only supplies an empty string. Assigning it resets nota[0] at
                // the start of each group, before the new braces text is stored.
                Cadena notas_final = new Cadena();
                notas_final.Relleno = "";
                factura.facturas[0].encabezado.nota[0] = notas_final.Relleno;

                for (int i = 0; i < notas1.Length; i++) {
                    // The empty piece after a group's last '|' holds no pair.
                    if (notas1[i] == "") continue;
                    // Splits on the first ':' only, so a value may contain ':'.
                    string[] notas12 = notas1[i].Split(new[] { ':' }, 2);

                    // Names and values are wrapped in single quotes with no escaping, so a quote
                    // inside a value is copied into the text as is.
                    linea_auxiliar = "'" + notas12[0] + "':'" + notas12[1] + "'";
                    // Every pair is followed by a comma, and the single trailing comma is removed
                    // only when the braces text is built.
                    cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                }

                // Removes the trailing comma; groups with no pair so far give "{}". When notas
                // has no ';', the loop never runs and nota[0] stays empty.
                totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";

                // nota[0] is overwritten with the text for all groups so far. The <pyc> token is
                // expanded next, after the braces text has been built, so its ';' never acts as a
                // separator.
                factura.facturas[0].encabezado.nota[0] = totalconcatenado;

                // "<pyc>" stands in for ';' inside note values because ';' already separates note
                // groups.
                factura.facturas[0].encabezado.nota[0] = factura.facturas[0].encabezado.nota[0].Replace("<pyc>", ";");
            }
        }
        else
        {
            // With notes given as "N/A", nota still carries one empty string instead of being
            // omitted.
            factura.facturas[0].encabezado.nota = new String[1];
            factura.facturas[0].encabezado.nota[0] = "";
            Cadena notas_final = new Cadena();
            notas_final.Relleno = "";
            factura.facturas[0].encabezado.nota[0] = notas_final.Relleno;
        }

        // The header is split again here for the model, independently of the earlier marker-name
        // pass.
        notass = encabezado.Split('|');
        // The header loop stops one short, so encabezado must end with '|' or its last pair is
        // dropped. The marker-name pass above reads every segment.
        for (int j = 0; j < notass.Length - 1; j++)
        {
            // The key is the text before the first '=', and the value is the text up to the second
            // '='.
            string[] notasd = notass[j].Split('=');
            if (notasd[0] == "id_factura")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // The model's id_factura comes from this pass, while the marker name came
                        // from the earlier one. Both read the same key, but this pass stops before
                        // the last segment.
                        factura.facturas[0].encabezado.id_factura = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.id_factura -" + e);
                        }
                    }
                }
                else
                {
                    // "N/A" gives an empty id_factura in the JSON, while the marker name still
                    // contains the literal text "N/A".
                    factura.facturas[0].encabezado.id_factura = "";
                }
            }
            else if (notasd[0] == "fecha")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].encabezado.fecha = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.fecha -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.fecha = "";
                }
            }
            else if (notasd[0] == "hora")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].encabezado.hora = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.hora -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.hora = "";
                }
            }
            else if (notasd[0] == "moneda")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].encabezado.moneda = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.moneda -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.moneda = "";
                }
            }
            else if (notasd[0] == "tipo_factura")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // tipo_factura has to convert to an integer. "N/A" gives 0, and a failed
                        // conversion is logged and leaves the default.
                        factura.facturas[0].encabezado.tipo_factura = Convert.ToInt32(notasd[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.tipo_factura -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.tipo_factura = 0;
                }
            }
            else if (notasd[0] == "metodo_de_pago")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // metodo_de_pago and tipo_de_pago are separate keys. Both convert with
                        // Convert.ToInt32, and both fall back to 41 on "N/A".
                        factura.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(notasd[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.metodo pago -" + e);
                        }
                    }
                }
                else
                {
                    // "N/A" for metodo_de_pago and tipo_de_pago falls back to 41 rather than 0.
                    factura.facturas[0].encabezado.metodo_de_pago = 41;
                }
            }
            else if (notasd[0] == "tipo_de_pago")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(notasd[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.tipo_pago -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.tipo_de_pago = 41;
                }
            }
            else if (notasd[0] == "identificador_de_pago")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // identificador_de_pago is stored as text with no link to metodo_de_pago
                        // or tipo_de_pago.
                        factura.facturas[0].encabezado.identificador_de_pago = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.identificador pago -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.identificador_de_pago = "";
                }
            }
            else if (notasd[0] == "numero_resolucion_facturacion")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // numero_resolucion_facturacion is stored as given, with no check on its
                        // format.
                        factura.facturas[0].encabezado.numero_resolucion_facturacion = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.numero_resolucion_facturacion -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.numero_resolucion_facturacion = "";
                }
            }
            else if (notasd[0] == "fecha_vencimiento")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // fecha_vencimiento is text, with no date parsing and no comparison with
                        // fecha.
                        factura.facturas[0].encabezado.fecha_vencimiento = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.fecha_vencimiento -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.fecha_vencimiento = "";
                }
            }
            else if (notasd[0] == "numero_orden")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // numero_orden is stored raw here. Its <pyc> tokens are turned back into
                        // ';' only after the loop, once all pairs have been read.
                        factura.facturas[0].encabezado.numero_orden = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.numero_orden -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.numero_orden = "";
                }
            }
            else if (notasd[0] == "prefijo")
            {
                if (notasd[1] != "N/A")
                {
                    try
                    {
                        // The prefijo stored here goes into the JSON only. The marker names were
                        // built from the earlier pass over the same header.
                        factura.facturas[0].encabezado.prefijo = notasd[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato encabezado.prefijo -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].encabezado.prefijo = "";
                }
            }








        }
        // Runs after the loop, so numero_orden must have been set. If encabezado has no
        // numero_orden key, it is null here and Replace throws.
        factura.facturas[0].encabezado.numero_orden = factura.facturas[0].encabezado.numero_orden.Replace("<pyc>", ";");
    }

    if (informacion_adquiriente != "N/A")
    {

        string[] info_adq;
        // resp_calidades_atributos and usuario_aduanero are '|'-terminated value lists, not
        // key=value pairs. Each piece is copied as is into the buyer's RUT.
        if (resp_calidades_atributos != "N/A")
        {
            // Each '|' piece is one attribute. "A|B|" gives two entries, and a list without a
            // trailing '|' loses its last entry.
            string[] rcal_atr = resp_calidades_atributos.Split('|');

            // An empty string splits into one piece, so it gives an empty array, while "N/A" gives
            // an array holding one empty string.
            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new String[rcal_atr.Length - 1];

            for (int j = 0; j < rcal_atr.Length - 1; j++)
            {
                // Entries are copied with no trimming and no validation.
                factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[j] = rcal_atr[j];
            }
        }
        else
        {
            // "N/A" still sends a one-element array holding an empty string, rather than omitting
            // the list.
            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new String[1];
            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0] = "";
        }

        if (usuario_aduanero != "N/A")
        {
            // usuario_aduanero uses the same '|'-terminated list form as resp_calidades_atributos.
            string[] usad_ad = usuario_aduanero.Split('|');

            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new String[usad_ad.Length - 1];
            for (int j = 0; j < usad_ad.Length - 1; j++)
            {
                try
                {
                    // A plain element copy like this cannot throw for an index inside the array,
                    // so this catch only runs if the array or the input changes shape.
                    factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[j] = usad_ad[j];
                }
                catch (Exception e)
                {
                    using (StreamWriter w = new StreamWriter("log.txt", true))
                    {
                        w.WriteLine("Error factura_mandato informacion_adquiriente.usuario_aduanero -" + e);
                    }
                }
            }
        }
        else
        {
            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new String[1];
            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0] = "";
        }



        // The buyer's pairs must end with '|'. The nombre object is created here because only this
        // block fills it.
        info_adq = informacion_adquiriente.Split('|');
        // Nombre is created fresh here. The keys razon_social, primer_nombre, segundo_nombre and
        // apellido fill it.
        factura.facturas[0].informacion_adquiriente.nombre = new Nombre();

        // The loop stops one short, so the piece after the last '|' is never read.
        for (int j = 0; j < info_adq.Length - 1; j++)
        {
            string[] info_ad_s = info_adq[j].Split('=');
            if (info_ad_s[0] == "tipo_contribuyente")
            {
                if (info_ad_s[1] != "N/A")
                {

                    try
                    {
                        // tipo_contribuyente for the buyer is converted exactly as for mandates.
                        // "N/A" gives 0, and bad text is logged.
                        factura.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(info_ad_s[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.tipo_contribuyente -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.tipo_contribuyente = 0;
                }
            }
            else if (info_ad_s[0] == "tipo_regimen")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(info_ad_s[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.tipo_regimen -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.tipo_regimen = 0;
                }
            }
            else if (info_ad_s[0] == "tipo_identificacion")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(info_ad_s[1]);
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.tipo_identificacion -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.tipo_identificacion = 0;
                }
            }
            else if (info_ad_s[0] == "identificacion")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        // identificacion stays text, so leading zeros and separators are sent as
                        // written.
                        factura.facturas[0].informacion_adquiriente.identificacion = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.identificacion -" + e);
                        }
                    }
                }
                else
                {
                    // "N/A" sends the text "0" rather than an empty identification.
                    factura.facturas[0].informacion_adquiriente.identificacion = "0";
                }
            }
            else if (info_ad_s[0] == "correo_electronico")
            {
                if (info_ad_s[1] != "N/A")
                {

                    try
                    {
                        factura.facturas[0].informacion_adquiriente.correo_electronico = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.correo_electronico -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.correo_electronico = "";
                }
            }
            else if (info_ad_s[0] == "numero_movil")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.numero_movil = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.numero_movil -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.numero_movil = "";
                }
            }
            else if (info_ad_s[0] == "nombre_ciudad")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        // nombre_ciudad, nombre_departamento and nombre_pais are separate text
                        // fields from ciudad, departamento and pais. Each key fills only its own
                        // field.
                        factura.facturas[0].informacion_adquiriente.nombre_ciudad = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.nombre_ciudad -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre_ciudad = "";
                }
            }
            else if (info_ad_s[0] == "nombre_departamento")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        // The value goes into nombre_departamento, even though a failure is logged
                        // under a message that names the country field.
                        factura.facturas[0].informacion_adquiriente.nombre_departamento = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.nombre_pais -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre_departamento = "";
                }
            }
            else if (info_ad_s[0] == "nombre_pais")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.nombre_pais = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.nombre_pais -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre_pais = "";
                }
            }
            else if (info_ad_s[0] == "departamento")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.departamento = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.departamento -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.departamento = "";
                }
            }
            else if (info_ad_s[0] == "zona")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.zona = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.zona -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.zona = "";
                }
            }
            else if (info_ad_s[0] == "ciudad")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.ciudad = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.ciudad -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.ciudad = "";
                }
            }
            else if (info_ad_s[0] == "direccion")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.direccion = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.direccion -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.direccion = "";
                }
            }
            else if (info_ad_s[0] == "pais")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.pais = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.pais -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.pais = "";
                }
            }
            else if (info_ad_s[0] == "razon_social")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        // The buyer's name keys have no nombre_ prefix, unlike the mandate keys,
                        // but they fill the same kind of Nombre object.
                        factura.facturas[0].informacion_adquiriente.nombre.razon_social = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.razon_social -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre.razon_social = "";
                }
            }
            else if (info_ad_s[0] == "primer_nombre")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.primer_nombre -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = "";
                }
            }
            else if (info_ad_s[0] == "segundo_nombre")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.segundo_nombre -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = "";
                }
            }
            else if (info_ad_s[0] == "apellido")
            {
                if (info_ad_s[1] != "N/A")
                {
                    try
                    {
                        factura.facturas[0].informacion_adquiriente.nombre.apellido = info_ad_s[1];
                    }
                    catch (Exception e)
                    {
                        using (StreamWriter w = new StreamWriter("log.txt", true))
                        {
                            w.WriteLine("Error factura_mandato informacion_adquiriente.apellido -" + e);
                        }
                    }
                }
                else
                {
                    factura.facturas[0].informacion_adquiriente.nombre.apellido = "";
                }
            }
        }
    }
    /***************************
    *****************************
    ***FIN info_adquiriente ******
    *****************************
    *****************************/
    if (detalle_factura != "N/A")
    {
        // Invoice lines are ';'-terminated groups. "numero_linea=1|...;numero_linea=2|...;" gives
        // two lines.
        string[] detalle_factu = detalle_factura.Split(';');
        // Line withholdings are matched to invoice lines by position; a line with no ';' group of
        // its own ("N/A", or fewer groups than lines) gets none. It is split without an "N/A" check.
        string[] ret_det = retenciones_detalle.Split(';');
        // The array is sized from the line groups only. Withholding groups beyond the last line
        // are ignored.
        factura.facturas[0].detalle_factura = new Detalle_FacturaMavp[detalle_factu.Length - 1];
        // This first loop creates every line object and attaches its withholdings. The second loop
        // below fills the line's own fields into those same objects.
        for (int j = 0; j < detalle_factu.Length - 1; j++)
        {
            factura.facturas[0].detalle_factura[j] = new Detalle_FacturaMavp();
            // Within one line, withholdings are separated by '!' and the list must end with '!'. A
            // group with no '!' gives that line an empty array.
            string[] ret_det_a = (j < ret_det.Length ? ret_det[j] : "").Split('!');
            factura.facturas[0].detalle_factura[j].retenciones_detalle = new Retencion_Detalle[ret_det_a.Length - 1];
            for (int k = 0; k < ret_det_a.Length - 1; k++)
            {
                // Each withholding is created before its pairs are read, so the array never holds
                // a null element.
                factura.facturas[0].detalle_factura[j].retenciones_detalle[k] = new Retencion_Detalle();
                // Pairs within one withholding are split on '|', and every segment is read.
                string[] ret_det_d = ret_det_a[k].Split('|');
                for (int r = 0; r < ret_det_d.Length; r++)
                {
                    string[] nombr = ret_det_d[r].Split('=');
                    if (nombr[0] == "codigo")
                    {
                        if (nombr[1] != "N/A")
                        {
                            try
                            {
                                // A failed code conversion is logged and leaves codigo at its
                                // default. Unlike several other numeric fields, there is no "N/A"
                                // fallback value here.
                                factura.facturas[0].detalle_factura[j].retenciones_detalle[k].codigo = Convert.ToInt32(nombr[1]);
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error FM - detalle_factura retenciones_detalles codigo  -" + e);
                                }
                            }
                        }
                    }
                    else if (nombr[0] == "porcentaje")
                    {
                        if (nombr[1] != "N/A")
                        {
                            try
                            {
                                // porcentaje is kept as the caller's text.
                                factura.facturas[0].detalle_factura[j].retenciones_detalle[k].porcentaje = nombr[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error FM - detalle_factura retenciones_detalles porcentaje  -" + e);
                                }
                            }
                        }
                    }
                    else if (nombr[0] == "valor_base")
                    {
                        if (nombr[1] != "N/A")
                        {
                            try
                            {
                                factura.facturas[0].detalle_factura[j].retenciones_detalle[k].valor_base = nombr[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error FM - detalle_factura retenciones_detalles valor base  -" + e);
                                }
                            }
                        }
                    }
                    else if (nombr[0] == "valor_retenido")
                    {
                        if (nombr[1] != "N/A")
                        {
                            try
                            {
                                // valor_retenido is stored as given and is not compared with
                                // porcentaje times valor_base.
                                factura.facturas[0].detalle_factura[j].retenciones_detalle[k].valor_retenido = nombr[1];
                            }
                            catch (Exception e)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error FM - detalle_factura retenciones_detalles valor retenido  -" + e);
                                }
                            }
                        }
                    }
                }
            }
        }
        /***************************
        *****************************
        ***FIN Retenciones_Detalle ***
        *****************************
        *****************************/
        for (int j = 0; j < detalle_factu.Length - 1; j++)
        {
            // Every line gets these nested objects even when its keys are absent, so they always
            // appear in the JSON.
            factura.facturas[0].detalle_factura[j].valores_unitarios = new Valores_Unitariosvp();
            // The line's Impuestos_Detalle is a single object, so only one tax per line can be
            // described through the impuestos_detalle_ keys.
            factura.facturas[0].detalle_factura[j].impuestos_detalle = new Impuestos_Detalle();
            factura.facturas[0].detalle_factura[j].cargo_descuento = new Cargo_Descuento();
            factura.facturas[0].detalle_factura[j].regalo = new Regalo();
            factura.facturas[0].detalle_factura[j].datos_mandante = new Dato_Mandante();
            factura.facturas[0].detalle_factura[j].codificacion_estandar = new Codificacion_Estandar();
            // Line pairs are split on '|' and every segment is read, so a trailing empty piece is
            // harmless.
            string[] detalle_factur = detalle_factu[j].Split('|');
            for (int i = 0; i < detalle_factur.Length; i++)
            {
                string[] nombr = detalle_factur[i].Split('=');
                // For every pair, the whole key chain is tested in order. A key that matches no
                // branch is dropped without a log entry.
                if (nombr[0] == "marca")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // marca is stored as text, and "N/A" becomes an empty string.
                            factura.facturas[0].detalle_factura[j].marca = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura marca  -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].marca = "";
                    }
                }
                else if (nombr[0] == "modelo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].modelo = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura modelo  -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].modelo = "";
                    }
                }
                else if (nombr[0] == "cod_grupo_bien_servicio")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // cod_grupo_bien_servicio is the one numeric code in this object.
                            // cod_segmento_bien_servicio and cod_bien_servicio stay text.
                            factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + e);
                            }
                        }
                    }
                    else
                    {
                        // A missing group code becomes 999.
                        factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_grupo_bien_servicio = 999;
                    }
                }
                else if (nombr[0] == "nombre_grupo_bien_servicio")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].codificacion_estandar.nombre_grupo_bien_servicio = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].codificacion_estandar.nombre_grupo_bien_servicio = "";
                    }
                }
                else if (nombr[0] == "cod_segmento_bien_servicio")
                {
                    if (nombr[1] != "N/A")
                    {

                        try
                        {
                            // The segment code is kept as text, so leading zeros survive.
                            factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_segmento_bien_servicio = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_segmento_bien_servicio = "";
                    }
                }
                else if (nombr[0] == "cod_bien_servicio")
                {
                    if (nombr[1] != "N/A")
                    {

                        try
                        {
                            factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_bien_servicio = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error factura_mandato - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + e);
                            }
                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].codificacion_estandar.cod_bien_servicio = "";
                    }
                }
                else if (nombr[0] == "datos_mandante_numero_contrato")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The datos_mandante_ keys fill the line's Dato_Mandante. "N/A" leaves
                            // a field unassigned rather than empty.
                            factura.facturas[0].detalle_factura[j].datos_mandante.numero_contrato = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura datos_mandante_numero_contrato  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "datos_mandante_tipo_identificacion_mandante")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // tipo_identificacion_mandante has to convert with Convert.ToInt32,
                            // and a failure is logged.
                            factura.facturas[0].detalle_factura[j].datos_mandante.tipo_identificacion_mandante = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura datos_mandante_tipo_identificacion_mandante  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "datos_mandante_identificacion_mandante")
                {
                    if (nombr[1] != "N/A")
                    {

                        try
                        {
                            // identificacion_mandante is text and is not checked against the
                            // informacion_mandante groups.
                            factura.facturas[0].detalle_factura[j].datos_mandante.identificacion_mandante = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura datos_mandante_identificacion_mandante  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "datos_mandante_nombre_mandante")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].datos_mandante.nombre_mandante = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura datos_mandante_nombre_mandante  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valor_total_detalle_con_cargo_descuento")
                {
                    
                    if (nombr[1] != "N/A")
                    {

                        try
                        {
                            // valor_total_detalle_con_cargo_descuento is stored as given and is
                            // not recomputed from cargo_descuento.
                            factura.facturas[0].detalle_factura[j].valor_total_detalle_con_cargo_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_total_detalle_con_cargo_descuento  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_a_pagar")
                {
                   
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The valores_unitarios_ prefix selects the nested
                            // Valores_Unitariosvp, and the rest of the key names its field.
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_a_pagar = nombr[1];

                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_a_pagar  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_reteica")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The unit withholding values are text and are not derived from the
                            // line's retenciones_detalle.
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_reteica = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_reteica  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_retefuente")
                {
                    
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_retefuente = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_retefuente  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_reteiva")
                {

                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_reteiva = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_reteiva  -" + e);
                            }
                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_impuesto_4")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_impuesto_4 = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_impuesto_4  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_impuesto_3")
                {

                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_impuesto_3 = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_impuesto_3  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_impuesto_2")
                {
                   
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_impuesto_2 = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_impuesto_2  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_impuesto_1")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The four unit tax values are independent keys, each stored as given.
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_impuesto_1 = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_impuesto_1  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_con_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_con_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_con_descuento  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "valores_unitarios_valor_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].valores_unitarios.valor_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_descuento  -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "impuestos_detalle_valor_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // impuestos_detalle_ keys fill the line's single Impuestos_Detalle.
                            factura.facturas[0].detalle_factura[j].impuestos_detalle.valor_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_impuesto -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "impuestos_detalle_valor_base_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].impuestos_detalle.valor_base_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura porcentaje_impuesto -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "impuestos_detalle_porcentaje_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // porcentaje_impuesto for the line is kept as text, while
                            // impuestos_detalle_codigo_impuesto is converted to an integer.
                            factura.facturas[0].detalle_factura[j].impuestos_detalle.porcentaje_impuesto = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura porcentaje_impuesto -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "impuestos_detalle_codigo_impuesto")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].impuestos_detalle.codigo_impuesto = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura codigo_impuesto -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "cargo_descuento_valor_cargo_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // The cargo_descuento_ keys fill one Cargo_Descuento per line. Whether
                            // it is a charge or a discount depends on es_descuento.
                            factura.facturas[0].detalle_factura[j].cargo_descuento.valor_cargo_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_cargo_descuento -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "cargo_descuento_valor_base_cargo_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].cargo_descuento.valor_base_cargo_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_base_cargo_descuento -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "cargo_descuento_porcentaje_cargo_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].cargo_descuento.porcentaje_cargo_descuento = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura porcentaje_cargo_descuento -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "cargo_descuento_es_descuento")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // Convert.ToBoolean accepts "true" or "false" in any letter case. A
                            // value such as "1" throws, is logged, and leaves es_descuento at its
                            // default.
                            factura.facturas[0].detalle_factura[j].cargo_descuento.es_descuento = Convert.ToBoolean(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura es_descuento -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "regalo_precio_referencia")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // precio_referencia is text, while regalo_cod_precio_referencia is
                            // converted to an integer.
                            factura.facturas[0].detalle_factura[j].regalo.precio_referencia = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura precio_referencia -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "regalo_cod_precio_referencia")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].regalo.cod_precio_referencia = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura cod_precio_referencia -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "regalo_es_regalo")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // es_regalo uses the same boolean conversion as es_descuento, so only
                            // "true" or "false" in any case are accepted.
                            factura.facturas[0].detalle_factura[j].regalo.es_regalo = Convert.ToBoolean(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura regalo_es_regalo -" + e);
                            }

                        }
                    }
                }
                else if (nombr[0] == "numero_linea")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // numero_linea is converted to an integer. The code does not check
                            // that line numbers are unique or in order.
                            factura.facturas[0].detalle_factura[j].numero_linea = Convert.ToInt32(nombr[1]);
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura numero_linea -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].numero_linea = 0;
                    }
                }
                else if (nombr[0] == "cantidad")
                {
                    if (nombr[1] != "N/A")
                    {
                        // For example, with SeparadorDecimal set to "," the input "2.5" becomes
                        // "2,5" and parses as 2.5. A value with a grouping comma is not handled by
                        // this swap.
                        try
                        {
                            // The input always uses '.' for decimals. It is swapped for
                            // SeparadorDecimal so that decimal.Parse, which uses the current
                            // culture, reads it correctly.
                            factura.facturas[0].detalle_factura[j].cantidad = decimal.Parse(nombr[1].Replace(".", SeparadorDecimal));
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura cantidad -" + e);
                            }

                        }
                    }
                    else
                    {
                        // "N/A" sets cantidad to 0, and a failed parse leaves its default.
                        factura.facturas[0].detalle_factura[j].cantidad = 0;
                    }
                }
                else if (nombr[0] == "unidad_de_cantidad")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            factura.facturas[0].detalle_factura[j].unidad_de_cantidad = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura unidad_de_cantidad -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].unidad_de_cantidad = "";
                    }
                }
                else if (nombr[0] == "valor_unitario")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // valor_unitario stays text, unlike cantidad, which is parsed to
                            // decimal.
                            factura.facturas[0].detalle_factura[j].valor_unitario = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_unitario -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].valor_unitario = "";
                    }
                }
                else if (nombr[0] == "descripcion")
                {
                    if (nombr[1] != "N/A")
                    {
                        // A description cannot contain '|', ';' or a second '=' literally, because
                        // those characters split the input before this point. The tokens below
                        // stand in for layout.
                        string reemplazo2 = nombr[1];

                        // For example, "A<salto>B" becomes "A \r\n B" and "A<intercalado>B"
                        // becomes "A ~|~ B".
                        try
                        {
                            // Markup tokens in the description are expanded into the separators
                            // and line breaks the service expects. "~*~" ends up the same as
                            // "<intercalado>".
                            factura.facturas[0].detalle_factura[j].descripcion = reemplazo2.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura descripion -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].descripcion = "";
                    }
                }
                else if (nombr[0] == "valor_total_detalle")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // valor_total_detalle is stored as given and is not recomputed from
                            // cantidad and valor_unitario.
                            factura.facturas[0].detalle_factura[j].valor_total_detalle = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura valor_total_detalle -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].valor_total_detalle = "";
                    }
                }
                else if (nombr[0] == "nota_detalle")
                {
                    if (nombr[1] != "N/A")
                    {
                        try
                        {
                            // nota_detalle is stored without the token expansion applied to
                            // descripcion.
                            factura.facturas[0].detalle_factura[j].nota_detalle = nombr[1];
                        }
                        catch (Exception e)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error FM - detalle_factura nota_detalle -" + e);
                            }

                        }
                    }
                    else
                    {
                        factura.facturas[0].detalle_factura[j].nota_detalle = "";
                    }
                }
            }
        }
    }
    /*  AQUI OBTENEMOS EL TOKEN */

    /*  CONSTRUIMOS LA PETICION */

    // The model is serialized once, written to json.json in the current directory (overwritten on
    // every call), and then embedded in the form body.
    string json_factura = JsonConvert.SerializeObject(factura, Formatting.None).Trim();


    // Opening with append set to false truncates json.json, so it always holds only the last
    // invoice built. The path is relative to the process's current directory.
    using (StreamWriter w = new StreamWriter("json.json", false))
    {

        // WriteLine adds a line break after the JSON, so the file holds one line.
        w.WriteLine(json_factura);

    }


    // The header value is " Bearer " plus the token, with a leading space.
    string token1 = " Bearer " + token;

    // The client targets urlp as given, or the test address chosen earlier. No resource path is
    // added to it.
    var client = new RestClient(urlp);


    // The request carries no resource of its own, so the whole address comes from the client.
    var request = new RestRequest(Method.POST);
    // The accept header asks for JSON, which the deserialization of the reply depends on.
    request.AddHeader("accept", "application/json");
    // The token is sent unchanged after " Bearer ". An empty token still sends the header with
    // only that prefix.
    request.AddHeader("authorization", token1);


    string body;
    // The multipart body is built by hand. The placeholders "factura" and "documentoobligado" are
    // replaced by text.
    body = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";

    // Order matters: the JSON is inserted first, so any "documentoobligado" inside the invoice
    // data is also replaced by the next line.
    body = body.Replace("factura", json_factura);
    // documento_obligado is inserted last, so its own text is never searched for the "factura"
    // placeholder.
    body = body.Replace("documentoobligado", documento_obligado);

    // An empty testid sends the two-part body. Any other value sends the three-part body to the
    // test address chosen earlier.
    if (testid == "")
    {
        // With ParameterType.RequestBody, this RestSharp call takes its first argument as the
        // content type. The boundary named there therefore has to match the one written in the
        // body text.
        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", body, ParameterType.RequestBody);
    }
    else
    {
        // The test body adds a testSetId part.
        string bodyH = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";
        // Placeholders are replaced in the order factura, documentoobligado, TESTID. Text in the
        // invoice JSON or in documento_obligado that matches a later placeholder is replaced too.
        bodyH = bodyH.Replace("factura", json_factura);
        bodyH = bodyH.Replace("documentoobligado", documento_obligado);
        bodyH = bodyH.Replace("TESTID", testid);
        request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", bodyH, ParameterType.RequestBody);
    }

    // Any status reply set before this point cannot reach here, because this block only runs when
    // no marker decided the answer.
    resultado = "";
    try
    {
        // Network failures are written to ErrorDll.json and the console. resultado then stays
        // empty, the deserialized reply is null, and no marker is written.
        IRestResponse response = client.Execute(request);
        // The status code is not checked, so an error body is handled like any other reply. A null
        // Content makes ToString throw and ends up in the catch below.
        resultado = response.Content.ToString();
    }
    catch (Exception e1)
    {
        // ErrorDll.json is appended in the current directory and receives the exception's text,
        // which is not JSON.
        string pathR = "ErrorDll.json";
        using (StreamWriter w = new StreamWriter(pathR, true))
        {
            w.WriteLine(e1);
        }
        // The console line repeats the same exception for callers that run with a console
        // attached.
        Console.WriteLine("{0} Exception caught.", e1);
    }


    // Deserialization is dynamic, so codigo_error is compared as a JToken against strings. A reply
    // without codigo_error falls into the non-zero branch. A reply that is not JSON, such as a
    // gateway's HTML error page, is left null like an empty one, and returned as it is.
    dynamic respuesta_webservice = null;
    try { respuesta_webservice = JsonConvert.DeserializeObject(resultado); } catch (JsonException) { }
    // Only a parsed reply drives the marker files. With a null reply the method returns the raw
    // text or an empty string.
    if (respuesta_webservice != null)
    {

        // Codes 28 and 98 put the invoice in waiting. This blocks resending for the rest of the
        // day, and the service's reply is still returned.
        if (respuesta_webservice.codigo_error == "28" || respuesta_webservice.codigo_error == "98")
        {
            // The name is rebuilt from the same trimmed prefix and id, so this is exactly the file
            // the waiting check looks for on the next call.
            string errorC8d = "Error_8_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

            string fullPath1d = path + "\\" + errorC8d;
            // File.Create overwrites an existing waiting marker, which moves its write time to now
            // and starts the same-day block again.
            using (FileStream fs = File.Create(fullPath1d))
            {
                using (var writer = new StreamWriter(fs))
                {
                    // Only the file's write time is used by the check; the text it holds is never
                    // read.
                    writer.Write("En Espera");
                }
            }
        }
        else
        {
            // Code "0" writes no marker and returns the service's reply unchanged.
            if (respuesta_webservice.codigo_error != "0")
            {
                // A failure whose text contains any of these fragments is treated as already
                // processed. The 01 marker is set and code 1 replaces the reply.
                if (
                     resultado.IndexOf("rocesado") != -1 ||
                     resultado.IndexOf("teriormente") != -1 ||
                     resultado.IndexOf("egistrado") != -1
                   )
                {
                    // The processed marker uses the same prefix-and-id key as the check before the
                    // send.
                    string error01d = "Error_01_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

                    string fullPath2f = path + "\\" + error01d;

                    Registro_Error error = new Registro_Error();

                    // The processed marker is written before the reply is replaced. From then on,
                    // every call for this invoice stops at the marker check with code 1.
                    using (FileStream fs = File.Create(fullPath2f))
                    {
                        using (var writer = new StreamWriter(fs))
                        {
                            writer.Write("Procesado");
                        }
                    }

                    // Code "1" here matches the code the marker check returns, so callers see the
                    // same code whether the service or the marker answered.
                    error.codigo_error = "1";
                    error.descripcion_error = "Ya esta procesada Factura_" + prefF.Trim() + idF.Trim() + "";
                    Resultado[] resultados = new Resultado[1];
                    resultados[0] = new Resultado();
                    resultados[0].propiedad = "";
                    resultados[0].descripcion = "";
                    error.resultado = resultados;
                    // The service's own reply text is discarded, and only the local code 1 JSON is
                    // returned.
                    resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
                }
                else
                {
                    //el error generado es desconocido
                    string error02d = "Error_02_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

                    // The 02 file counts failures of unknown kind for this invoice. It is the only
                    // marker whose content is read back.
                    string fullPath3f = path + "\\" + error02d;

                    // A success with code "0" leaves an existing 02 file in place, so failures
                    // before a success still count toward the limit.
                    if (!File.Exists(fullPath3f))
                    {
                        // The first failure creates the file without checking the count, so the
                        // limit starts being checked from the second failure onward.
                        using (FileStream fs = File.Create(fullPath3f))
                        {
                            using (var writer = new StreamWriter(fs))
                            {
                                // The first failure writes "1|" with no line break. A second
                                // failure appends "1|" plus a line break, which gives "1|1|" after
                                // cleanup and a count of 2.
                                writer.Write("1|");
                            }
                        }
                    }
                    else
                    {
                        // AppendText opens the existing file for appending, and WriteLine adds a
                        // line break after each "1|".
                        using (StreamWriter sw = File.AppendText(fullPath3f))
                        {
                            sw.WriteLine("1|");
                        }
                        // The whole counter file is read back right after the append, so the count
                        // includes the current failure.
                        string cad = File.ReadAllText(fullPath3f);
                        // Line breaks are removed before counting. The count is the number of '|'
                        // characters, so "1|1|" counts 2.
                        string newText = cad.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");

                        // Splitting on '|' gives one more piece than there are '|' characters,
                        // which is why one is subtracted on the next line.
                        string[] cad2 = newText.Split('|');

                        // For example, after the sixth failure the cleaned text is "1|1|1|1|1|1|",
                        // which gives seven pieces and a count of 6.
                        int contador = cad2.Length - 1;

                        // The limit is reached on the sixth recorded failure. The counter file is
                        // then replaced by the 99 marker, which blocks every later send of this
                        // invoice. Earlier failures return the service's reply unchanged.
                        if (contador > 5)
                        {
                            // The counter file is deleted before the 99 marker is created, so the
                            // 02 file and the 99 marker do not exist together for this invoice.
                            File.Delete(fullPath3f);


                            string error99 = "Error_99_Factura_" + prefF.Trim() + idF.Trim() + ".txt";

                            string fullPath4 = path + "\\" + error99;

                            // After this file exists, the first marker check answers code 99 on
                            // every later call until the file is removed outside this method.
                            using (FileStream fs = File.Create(fullPath4))
                            {
                                using (StreamWriter sw = new StreamWriter(fs))
                                {
                                    sw.Write("Excedio intentos");
                                }
                            }

                            Registro_Error error = new Registro_Error();
                            error.codigo_error = "99";
                            // The description names the invoice by its trimmed prefix and id, the
                            // same key used in the marker file name.
                            error.descripcion_error = "Excedio intentos Factura_" + prefF.Trim() + idF.Trim() + " Control belritro.dll";
                            Resultado[] resultados = new Resultado[1];
                            resultados[0] = new Resultado();
                            resultados[0].propiedad = "";
                            resultados[0].descripcion = "";
                            error.resultado = resultados;
                            // The service's reply is replaced by the local code 99 JSON, so the
                            // caller sees the block on the same call that caused it.
                            resultado = JsonConvert.SerializeObject(error, Formatting.None).Trim();
                        }

                    }
                }
            }
        }
    }
}

                // Returns the last value set: a local status JSON, the raw reply, or empty.
                return resultado;
            }
        }
    }
}
