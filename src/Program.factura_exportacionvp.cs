/*
 * Turns a set of delimited argument strings into one invoice payload, posts it as a multipart form
 * with a bearer token, and returns a JSON string to the caller. It first stamps the belritro.dll
 * file version into generalidades, reads the prefix and id from the header, and checks per-invoice
 * marker files under ruta\webhook. Any marker ends the call with a control reply and no request.
 * After the post, the reply's codigo_error and text decide which marker is written: a same-day
 * hold, a processed flag, or a failure counter that becomes a permanent block.
 */
namespace belritro
{
    using Newtonsoft.Json;
    using RestSharp;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography.X509Certificates;

    public partial class Program
    {
        // Factura electronica de exportacion

        //--------------INICIO METODO FACTURA_ELECTRONICA DE EXPORTACION -WEBHOOK--------------------------------------------


        public string factura_exportacionvp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string descuentos, string retenciones, string recargos, string retenciones_detalle, string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos, string usuario_aduanero, string testid, string cambio_de_moneda, string ruta)
        {
            // json_respuesta stays empty unless a marker file or the API reply fills it, so the caller can get
            // "" back.
            string json_respuesta = "";
            // Without a base folder none of the marker files or the webhook folder can be placed,
            // so the method returns control code 5 before reading any other argument.
            if (ruta.Length == 0)
            {
                // This branch runs only when ruta is the empty string. Nothing has been read or
                // written yet, so no marker, folder, log or payload file is touched on this path.
                Registro_Error error = new Registro_Error();

                // Codes 5, 99, 8 and 1 come from this method itself. They are strings, as the
                // codigo_error values compared after the post are, so a caller can test a control
                // reply and an API reply with the same string comparison.
                error.codigo_error = "5";
                error.descripcion_error = "ruta invalida - Control belritro.dll";
                // new Resultado[1] holds a null reference at index 0. The element has to be
                // created before its fields are set, which is why every control reply repeats this
                // two-step pattern.
                error.resultado = new Resultado[1];
                error.resultado[0] = new Resultado();
                error.resultado[0].propiedad = "";
                // Empty strings rather than nulls fill the single resultado entry. A caller
                // reading resultado[0].propiedad therefore gets text from every control reply.
                error.resultado[0].descripcion = "";
                // The control reply has the same shape as the other control codes (codigo_error,
                // descripcion_error and a single empty resultado entry), so callers can parse all
                // of them the same way.
                string json100 = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                json100 = json100.Trim();
                // Returning here skips the version step, the webhook folder and every marker
                // check, so an empty ruta never creates any file.
                return json100;
            }
            else
            {
                //VALIDA Y ACTUALIZA LA VERSION --------------------------------------
                string path7 = ruta + @"\belritro.dll";
                // The version step runs only when belritro.dll sits in the base folder; otherwise
                // generalidades goes on exactly as it was passed in.
                if (System.IO.File.Exists(path7))
                {
                    // The version is read from the belritro.dll found in ruta, not from the
                    // running assembly. The number sent therefore follows whichever copy of the
                    // file sits in the base folder.
                    FileVersionInfo _fileVersion = FileVersionInfo.GetVersionInfo(path7);
                    string _version = _fileVersion.FileVersion;
                    _version = _version.Replace(".", "");
                    // Trim removes only surrounding spaces. Any other non-digit text left in the
                    // version makes the later Convert.ToInt32 on the version pair fail, and that
                    // failure goes to log.txt instead of the payload.
                    _version = _version.Trim();

                    // An empty generalidades is left empty. The text "N/A" is not empty, so it
                    // passes this test too.
                    if (generalidades != "")
                    {
                        // With no version key, one is appended. The leading "|" keeps it apart
                        // from the last pair even when the caller left out a trailing pipe.
                        if (("|" + generalidades).IndexOf("|version=") == -1)
                        {
                            // Input without a trailing pipe, such as "a=1", becomes
                            // "a=1|version=1234|" directly. Input that already ends in "|" gets
                            // the double pipe that the collapse below removes.
                            generalidades = generalidades + "|version=" + _version + "|";
                        }
                        else
                        {
                            //obtengo la version
                            string[] arrevf = generalidades.Split('|');
                            // generalidades is rebuilt pair by pair from the split, and every pair
                            // gets a trailing "|". Only the value of the version key is replaced;
                            // every other key keeps the value it was given.
                            string genarm = generalidades;
                            // Clearing generalidades before the loop means the rebuilt text holds
                            // only the non-empty pairs the loop emits. For example,
                            // "a=1||version=9|" is rebuilt as "a=1|version=1234|".
                            generalidades = "";
                            // Every piece of the split is visited, including the empty one after a
                            // trailing pipe. The emptiness test inside the loop filters such
                            // pieces out.
                            for (int mindice = 0; mindice < arrevf.Length; mindice++)
                            {
                                // Empty pieces come from doubled or trailing pipes. They are
                                // skipped so that the split on '=' always has a key to switch on.
                                if (arrevf[mindice] != "")
                                {
                                    // The piece is split on every '='. When the default branch
                                    // rebuilds the pair, only the text between the first and
                                    // second '=' is carried as the value.
                                    string[] arrgf10 = arrevf[mindice].Split('=');


                                    // Matching is exact and case-sensitive. A key written as
                                    // "Version" is not found by the IndexOf test above, so a
                                    // lowercase version pair is appended and both pairs reach the
                                    // parser, which acts only on the lowercase one.
                                    switch (arrgf10[0])
                                    {
                                        case "version":
                                            // If the text holds the version key more than once,
                                            // each copy is rewritten with the current file
                                            // version, so all copies agree.
                                            generalidades = generalidades + arrgf10[0] + "=" + _version + "|";
                                            break;
                                        default:
                                            // This branch reads the value at index 1, so every
                                            // non-version pair here is expected to contain '='.
                                            generalidades = generalidades + arrgf10[0] + "=" + arrgf10[1] + "|";
                                            break;
                                    }
                                }

                            }
                        }
                        // The collapse runs after both branches. After the rebuild branch it
                        // changes nothing, because every emitted pair ends in exactly one '|' and
                        // empty pieces were already dropped.
                        string Cadena = generalidades;
                        generalidades = "";
                        // Appending "|version=...|" to text that already ends in "|" leaves "||".
                        // Collapsing it keeps the later split from producing empty pairs. For
                        // example, "a=1|" becomes "a=1||version=1234|" and then
                        // "a=1|version=1234|".
                        generalidades = Cadena.Replace("||", "|"); ;
                    }
                }


                //fin valida version -------------------------
                string nombrecarpeta = @"\webhook";
                // All marker files for every invoice live in this one folder, named by prefix plus
                // invoice id. The folder is created on first use so that the later CreateText
                // calls have a place to write.
                string rutaC = ruta + nombrecarpeta;
                // Compruebe que la ruta de acceso no exista:
                if (!Directory.Exists(rutaC))
                {
                    // Creamos el directorio:
                    Directory.CreateDirectory(rutaC);

                }

                // The prefix and invoice id are read before any marker check because they name the
                // marker files. If the header lacks either key, both stay empty and the markers
                // are shared by every invoice that lacks them.
                string id_unico = "";
                // prefijou maps "N/A" to empty, so an invoice without a prefix gives marker names
                // such as Error_8_Factura_ followed only by the id. id_unico has no such mapping
                // and keeps "N/A" literally if the header says so.
                string prefijou = "";
                // This loop reads every piece, including the last. A header without a trailing '|'
                // therefore still supplies its final id_factura or prefijo to the marker names,
                // even though the payload loop further down skips that piece.
                string[] entrada = encabezado.Split('|');
                for (int i = 0; i < entrada.Length; i++)
                {
                    // Empty pieces from a trailing or doubled '|' are skipped. Pieces for other
                    // keys are split but otherwise ignored in this first read.
                    if (entrada[i] != "")
                    {
                        // The value comes from index 1 of a split on every '='. An id_factura or
                        // prefijo entry with no '=' throws an IndexOutOfRangeException out of the
                        // method before any marker is checked.
                        string[] arr_entrada = entrada[i].Split('=');
                        switch (arr_entrada[0])
                        {
                            case "id_factura":
                                // If id_factura appears more than once, the last occurrence wins
                                // for the marker names, since each match simply overwrites
                                // id_unico.
                                id_unico = arr_entrada[1];
                                break;
                            case "prefijo":
                                // The value is not trimmed here. The Trim calls that build the
                                // marker names remove surrounding spaces, so "prefijo= FE " and
                                // "prefijo=FE" lead to the same marker files.
                                prefijou = arr_entrada[1] == "N/A" ? "" : arr_entrada[1];
                                // Inside a switch that sits inside a for loop, continue moves on
                                // to the next header pair, which here has the same effect as
                                // break.
                                continue;
                        }

                    }

                }

                // There are three marker files per invoice. 99 means the retry limit was passed, 8
                // means the invoice is waiting, and 01 means the API already reports it as
                // processed. The checks below test them in that order.
                string namePoferr99 = "Error_99_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                // The parts are joined with a literal backslash. For example, ruta C:\app with
                // prefix FE and id 12 gives C:\app\webhook\Error_99_Factura_FE12.txt.
                string pathH99 = rutaC + @"\" + namePoferr99;
                string namePoferr8 = "Error_8_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                // The Error_02 failure counter written after a failed reply uses this same
                // prefix+id suffix. This method reads no other per-invoice files, so removing
                // those four files for an invoice resets its state completely.
                string pathH8 = rutaC + @"\" + namePoferr8;
                string namePoferr1 = "Error_01_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                string pathH1 = rutaC + @"\" + namePoferr1;
                // envio_bloqueado stays 0 only when no marker blocks the send. Any value of 1 skips
                // building and posting the invoice, and the control JSON already in json_respuesta is returned
                // instead.
                int envio_bloqueado = 0;
                // The over-limit marker is checked first and is never removed in this method. Once
                // it exists the invoice is refused on every later call until someone deletes the
                // file by hand.
                if (System.IO.File.Exists(pathH99) == true)
                {
                    // Setting the flag skips the whole build and send. The JSON prepared here
                    // becomes the return value unchanged, because nothing below reassigns
                    // json_respuesta while the flag is 1.
                    envio_bloqueado = 1;

                    Registro_Error error = new Registro_Error();

                    error.codigo_error = "99";
                    // For prefix FE and id 12 the description reads "Excedio Intentos -
                    // Factura_FE12 Control belritro.dll".
                    error.descripcion_error = "Excedio Intentos - Factura_" + prefijou.Trim() + id_unico.Trim() + " Control belritro.dll";
                    error.resultado = new Resultado[1];
                    error.resultado[0] = new Resultado();
                    error.resultado[0].propiedad = "";
                    error.resultado[0].descripcion = "";
                    json_respuesta = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                    json_respuesta = json_respuesta.Trim();
                }
                else
                {
                    // The waiting marker blocks sends only on the day it was last written. On a
                    // later day it is deleted and the invoice is sent again.
                    if (System.IO.File.Exists(pathH8) == true)
                    {
                        // GetLastWriteTime returns local time, as DateTime.Today does, so the
                        // comparison is by local calendar day. A marker written at 23:59 stops
                        // blocking one minute later.
                        DateTime encf = System.IO.File.GetLastWriteTime(pathH8);
                        DateTime date1 = DateTime.Today;
                        // The date is reduced to year, month and day concatenated, month and day
                        // padded to two digits. For example, 2023-5-7 gives "20230507". The same
                        // reduction is applied to today so the two strings can be compared directly.
                        string encf1 = encf.Year.ToString() + encf.Month.ToString("00") + encf.Day.ToString("00");
                        // DateTime.Today has a zero time part, so only its date fields matter. For
                        // a marker written yesterday at 22:00, encf1 and encf2 differ today and
                        // the marker is deleted.
                        string encf2 = date1.Year.ToString() + date1.Month.ToString("00") + date1.Day.ToString("00");

                        // Comparing the two formatted strings amounts to comparing the date parts.
                        // A marker whose write date lies in the future also differs from today, so
                        // it is deleted like a stale one.
                        if (encf1 == encf2)
                        {
                            // While this marker blocks the invoice, every call on the same day
                            // returns code 8 and makes no request to the API.
                            envio_bloqueado = 1;
                            Registro_Error error = new Registro_Error();

                            error.codigo_error = "8";
                            error.descripcion_error = "En Espera - Factura_" + prefijou.Trim() + id_unico.Trim() + " Control belritro.dll";
                            error.resultado = new Resultado[1];
                            error.resultado[0] = new Resultado();
                            error.resultado[0].propiedad = "";
                            error.resultado[0].descripcion = "";
                            json_respuesta = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                            json_respuesta = json_respuesta.Trim();
                        }
                        else
                        {
                            // Deleting the stale waiting marker lets the invoice fall through to a
                            // fresh send. A new marker is written only if the API again answers
                            // with code 28 or 98.
                            System.IO.File.Delete(pathH8);
                            envio_bloqueado = 0;
                        }


                    }
                    else
                    {
                        // The processed marker is checked only when no waiting marker exists. A
                        // waiting marker from an earlier day is deleted above and does not fall
                        // through to this test.
                        if (System.IO.File.Exists(pathH1) == true)
                        {
                            // Only this method writes the processed marker, after the API reply
                            // text shows the invoice was already handled. Once the file exists,
                            // every call returns code 1 until the file is removed.
                            envio_bloqueado = 1;
                            Registro_Error error = new Registro_Error();

                            error.codigo_error = "1";
                            // The call that first writes this marker returns the description "Ya
                            // esta procesada ...", while later blocked calls return this text. The
                            // two replies differ in wording but share codigo_error 1.
                            error.descripcion_error = "Registro Procesado - Factura_" + prefijou.Trim() + id_unico.Trim() + " Control belritro.dll";
                            error.resultado = new Resultado[1];
                            error.resultado[0] = new Resultado();
                            error.resultado[0].propiedad = "";
                            error.resultado[0].descripcion = "";
                            json_respuesta = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                            json_respuesta = json_respuesta.Trim();
                        }
                    }
                }


                // Everything from here to the end of the block builds and sends the request. It
                // runs only when no marker was found.
                if (envio_bloqueado == 0)
                {
                    // Any non-empty testid sends the request to the fixed habilitación endpoint,
                    // whatever urlp was passed. It also adds a testSetId part to the form body
                    // further down.
                    if (testid != "")
                    {
                        // urlServicio receives the fixed habilitación address, and its result
                        // replaces urlp for the rest of the call. The caller's urlp is used only
                        // when testid is the empty string.
                        urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/factura_exportacion");
                    }
                    // The payload is built fresh on every call, so no value carries over from one
                    // invoice to the next.
                    Datafexpvp factura = new Datafexpvp();
                    // The empty initializer sets no fields. The generalidades sub-objects are
                    // attached a few lines below.
                    factura.generalidades = new Generalidadesvp()
                    {
                    };

                    // Every payload carries exactly one invoice at index 0. The nested objects are
                    // created up front so that the field assignments below never hit a null
                    // parent.
                    factura.facturas = new Factexp[1];
                    factura.facturas[0] = new Factexp();
                    // This object is replaced when valor_factura is not "N/A". When it is "N/A",
                    // this empty object is what gets serialized.
                    factura.facturas[0].valor_factura = new Valor_Facturavp();
                    // When encabezado is "N/A", this empty header is sent as it is and no notes
                    // are built, because the notes block sits inside the header block.
                    factura.facturas[0].encabezado = new Encabezadovp();
                    factura.facturas[0].cambio_de_moneda = new Cambio_De_Monedavp();
                    factura.facturas[0].informacion_adquiriente = new Informacion_Adquirientevp();
                    // RUT is created together with informacion_adquiriente because the attribute
                    // and customs-user arrays are later assigned into it with no null test.
                    factura.facturas[0].informacion_adquiriente.RUT = new rut();
                    factura.generalidades.notificacion = new Notificacion();
                    factura.generalidades.integrador = new Integrador();
                    factura.generalidades.rg_px_cufe = new Rg_coordenadas();
                    // Both coordinate objects exist before any parsing, so the QR and CUFE
                    // coordinate keys can appear in generalidades in any order.
                    factura.generalidades.rg_px_qr = new Rg_coordenadas();

                    // "N/A" means no exchange data was given. In that case COP with a base of
                    // "0.00" and today's date is sent instead.
                    if (cambio_de_moneda != "N/A")
                    {
                        // An empty cambio_de_moneda is not "N/A". It splits into a single empty
                        // piece, the loop does not run, and code, rate and date stay null unless
                        // the header sets them.
                        string[] valor_cambio_de_moneda = cambio_de_moneda.Split('|');

                        // The loop stops one short of the split length, so the list must end with
                        // "|". For example, "codigo=USD|fecha_cambio=2024-01-02|" splits into 3
                        // parts and 2 are read. Without the trailing pipe the last pair would be
                        // dropped.
                        for (int i = 0; i < valor_cambio_de_moneda.Length - 1; i++)
                        {

                            // For "codigo=USD" the split gives codigo and USD, and USD is stored
                            // as it is. No trimming is applied, so surrounding spaces reach the
                            // payload.
                            string[] valor_cambio_de_moneda2 = valor_cambio_de_moneda[i].Split('=');

                            // Unknown keys are ignored. Each pair must contain '=' or reading
                            // index 1 throws, and that throw is not caught here.
                            switch (valor_cambio_de_moneda2[0])
                            {
                                case "codigo":
                                    factura.facturas[0].cambio_de_moneda.codigo = valor_cambio_de_moneda2[1];
                                    break;
                                case "fecha_cambio":
                                    // fecha_cambio is stored as the text given, with no date
                                    // parsing, so the date reaches the payload in exactly the
                                    // format the caller wrote.
                                    factura.facturas[0].cambio_de_moneda.fecha_cambio = valor_cambio_de_moneda2[1];
                                    break;
                                case "valor_base_trm":
                                    // valor_base_trm is kept as text, so its decimal separator and
                                    // number of decimals are whatever the caller wrote.
                                    factura.facturas[0].cambio_de_moneda.valor_base_trm = valor_cambio_de_moneda2[1];
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The header's fecha_cambio, codigo and valor_base_trm keys are read later
                        // and can still override these defaults.
                        factura.facturas[0].cambio_de_moneda.codigo = "COP";
                        factura.facturas[0].cambio_de_moneda.valor_base_trm = "0.00";
                        // DateTime.Now is local time, so near midnight the date sent follows the
                        // clock of the machine running this code.
                        DateTime fechaCambioTrm3 = DateTime.Now;
                        // The date is written as yyyy-MM-dd in local time.
                        factura.facturas[0].cambio_de_moneda.fecha_cambio = fechaCambioTrm3.ToString("yyyy-MM-dd");

                    }

                    #region Recargos
                    // Only the exact text "N/A" skips the block. An empty string gives a
                    // zero-length recargos array instead of leaving it null.
                    if (recargos != "N/A")
                    {
                        // Each surcharge ends with ';', so the array length is the number of
                        // separators. For example, "a;b;" gives 2 surcharges, and the empty piece
                        // after the last ';' is never read.
                        string[] arrecargos = recargos.Split(';');
                        // The array length and the loop bound both use Length - 1, so every
                        // created slot is filled. For "x;y;z;" there are 4 pieces and 3
                        // surcharges.
                        factura.facturas[0].recargos = new Recargos[arrecargos.Length - 1];
                        for (int ia = 0; ia < arrecargos.Length - 1; ia++)
                        {
                            // Each surcharge starts as a new object, so any field its entry does
                            // not name stays null.
                            factura.facturas[0].recargos[ia] = new Recargos();
                            // Inside one surcharge, every '|'-separated piece is read, including a
                            // trailing empty one. The empty piece matches no case and is skipped.
                            string[] arrRe = arrecargos[ia].Split('|');

                            for (int xq = 0; xq < arrRe.Length; xq++)
                            {
                                // A piece with no '=' does not throw at this point, because index
                                // 1 is read only after its key has matched a case.
                                string[] arrRe1 = arrRe[xq].Split('=');

                                switch (arrRe1[0])
                                {
                                    case "nombre_recargo":
                                        // An "N/A" value leaves the field unset, which is null for
                                        // these string fields, instead of sending the text "N/A".
                                        if (arrRe1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].recargos[ia].nombre_recargo = arrRe1[1];
                                            }
                                            catch (Exception ex178)
                                            {
                                                // Failures are appended to log.txt in the current
                                                // working directory, not in ruta, and processing
                                                // continues with the next field.
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - recargos nombre_recargo -" + ex178);
                                                }

                                            }

                                        }

                                        break;
                                    case "porcentaje_recargo":
                                        if (arrRe1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].recargos[ia].porcentaje_recargo = arrRe1[1];
                                            }
                                            catch (Exception ex179)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - recargos porcentaje_recargo -" + ex179);
                                                }

                                            }
                                        }

                                        break;
                                    case "valor_base_calculo_recargo":
                                        if (arrRe1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].recargos[ia].valor_base_calculo_recargo = arrRe1[1];
                                            }
                                            catch (Exception ex180)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - recargos valor_base_calculo_recargo -" + ex180);
                                                }

                                            }
                                        }

                                        break;
                                    case "valor_total_recargo":
                                        if (arrRe1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].recargos[ia].valor_total_recargo = arrRe1[1];
                                            }
                                            catch (Exception ex181)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - recargos valor_total_recargo -" + ex181);
                                                }

                                            }
                                        }

                                        break;

                                }
                            }
                        }
                    }
                    #endregion
                    // Only the exact "N/A" skips the invoice withholdings. Each entry becomes one
                    // Retencion_Detalle, the same type used for the per-line withholdings further
                    // down.
                    if (retenciones != "N/A")
                    {
                        // Invoice-level withholdings follow the same "…;" list format as the
                        // surcharges: one Retencion_Detalle per ';'-terminated entry.
                        string[] arretenciones = retenciones.Split(';');
                        // For "codigo=6|porcentaje=2.5|valor_base=100|valor_retenido=2.5|;" the
                        // split gives 2 pieces, and one withholding is built.
                        factura.facturas[0].retenciones = new Retencion_Detalle[arretenciones.Length - 1];
                        for (int ia = 0; ia < arretenciones.Length - 1; ia++)
                        {
                            // Keys missing from an entry leave that withholding's fields as
                            // Retencion_Detalle initializes them, never copied from the entry
                            // before.
                            factura.facturas[0].retenciones[ia] = new Retencion_Detalle();
                            string[] arre = arretenciones[ia].Split('|');

                            for (int xq = 0; xq < arre.Length; xq++)
                            {
                                string[] arre1 = arre[xq].Split('=');
                                switch (arre1[0])
                                {
                                    case "codigo":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                // A withholding code that is not an integer is
                                                // written to log.txt, and the code keeps its default
                                                // value of 0.
                                                factura.facturas[0].retenciones[ia].codigo = Convert.ToInt32(arre1[1]);
                                            }
                                            catch (Exception ex182)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - retenciones codigo -" + ex182);
                                                }

                                            }
                                        }
                                        break;
                                    case "porcentaje":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                // porcentaje is stored as text exactly as written.
                                                // No range or format test is applied.
                                                factura.facturas[0].retenciones[ia].porcentaje = arre1[1];
                                            }
                                            catch (Exception ex183)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - retenciones porcentaje -" + ex183);
                                                }
                                            }
                                        }
                                        break;
                                    case "valor_base":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].retenciones[ia].valor_base = arre1[1];
                                            }
                                            catch (Exception ex184)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - retenciones valor_base -" + ex184);
                                                }
                                            }
                                        }
                                        break;
                                    case "valor_retenido":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].retenciones[ia].valor_retenido = arre1[1];
                                            }
                                            catch (Exception ex185)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - retenciones valor_retenido -" + ex185);
                                                }
                                            }
                                        }
                                        break;

                                }
                            }
                        }
                    }
                    #region Descuentos

                    if (descuentos != "N/A")
                    {
                        // Invoice-level discounts use the same "…;" entry format, with
                        // '|'-separated key=value pairs inside each entry.
                        string[] ardescuentos = descuentos.Split(';');
                        // The array stays null when descuentos is "N/A". It is empty, not null,
                        // when descuentos is an empty string.
                        factura.facturas[0].descuentos = new Descuentos[ardescuentos.Length - 1];
                        for (int ia = 0; ia < ardescuentos.Length - 1; ia++)
                        {
                            // Each discount starts as a new Descuentos, so a key missing from one
                            // discount never takes the value from the discount before it.
                            factura.facturas[0].descuentos[ia] = new Descuentos();
                            string[] ardes = ardescuentos[ia].Split('|');

                            for (int xq = 0; xq < ardes.Length; xq++)
                            {
                                string[] ardes1 = ardes[xq].Split('=');
                                // Keys are matched exactly. codigo_descuento differs from the
                                // codigo key of the withholdings, so an entry copied from the
                                // withholdings list matches no case here.
                                switch (ardes1[0])
                                {
                                    case "codigo_descuento":
                                        if (ardes1[1] != "N/A")
                                        {
                                            try
                                            {
                                                // A discount code that is not an integer is written
                                                // to log.txt, and the code keeps its default value
                                                // of 0.
                                                factura.facturas[0].descuentos[ia].codigo_descuento = Convert.ToInt32(ardes1[1]);
                                            }
                                            catch (Exception ex190)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - descuentos codigo_descuento -" + ex190);
                                                }
                                            }
                                        }
                                        break;
                                    case "porcentaje_descuento":
                                        if (ardes1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].descuentos[ia].porcentaje_descuento = ardes1[1];
                                            }
                                            catch (Exception ex191)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion- descuentos porcentaje_descuento -" + ex191);
                                                }

                                            }
                                        }
                                        break;
                                    case "valor_base_calculo_descuento":
                                        if (ardes1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].descuentos[ia].valor_base_calculo_descuento = ardes1[1];
                                            }
                                            catch (Exception ex192)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion- descuentos valor_base_calculo_descuento -" + ex192);
                                                }

                                            }
                                        }
                                        break;
                                    case "valor_total_descuento":
                                        if (ardes1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].descuentos[ia].valor_total_descuento = ardes1[1];
                                            }
                                            catch (Exception ex193)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - descuentos valor_total_descuento -" + ex193);
                                                }

                                            }
                                        }
                                        break;
                                }
                            }
                        }

                    }
                    #endregion
                    // By this point generalidades may already carry the version pair added above,
                    // so version is read here together with the caller's own keys.
                    if (generalidades != "N/A")
                    {
                        // An empty generalidades reaches this point only when the version step
                        // added nothing. It splits into one piece and the loop below does no work.
                        string[] argen = generalidades.Split('|');
                        // Integrador and Notificacion are created again, which drops any values
                        // set before. rg_px_cufe and rg_px_qr are kept as they were created above.
                        factura.generalidades.integrador = new Integrador();
                        factura.generalidades.notificacion = new Notificacion();
                        // The loop stops one short of the split length, so the list must end in
                        // "|". The version rewrite above always leaves it that way.
                        for (int argen1 = 0; argen1 < argen.Length - 1; argen1++)
                        {
                            // Keys that match no case, including ones the version step copied
                            // through unchanged, leave the switch with no effect.
                            string[] argen2 = argen[argen1].Split('=');
                            switch (argen2[0])
                            {
                                case "integrador_tipo":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.integrador.tipo = argen2[1];
                                        }
                                        catch (Exception ex51)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generelidades integrador tipo -" + ex51);
                                            }

                                        }
                                    }
                                    break;
                                case "integrador_nombre":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.integrador.nombre = argen2[1];
                                        }
                                        catch (Exception ex52)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generelidades integrador nombre -" + ex52);
                                            }

                                        }
                                    }
                                    break;
                                case "tipo_ambiente_dian":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // tipo_ambiente_dian must be an integer. Any other
                                            // value is written to log.txt and the field keeps its
                                            // default.
                                            factura.generalidades.tipo_ambiente_dian = Convert.ToInt32(argen2[1]);
                                        }
                                        catch (Exception ex63)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generelidades tipo_ambiente_dian -" + ex63);
                                            }

                                        }
                                    }
                                    break;
                                case "version":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The version from the steps above, for example
                                            // "1234", is sent as a number. A value that cannot be
                                            // parsed is written to log.txt instead.
                                            factura.generalidades.version = Convert.ToInt32(argen2[1]);
                                        }
                                        catch (Exception ex64)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion- generelidades version -" + ex64);
                                            }

                                        }
                                    }
                                    break;
                                case "identificador_transmision":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // identificador_transmision is copied as text with no
                                            // change.
                                            factura.generalidades.identificador_transmision = argen2[1];
                                        }
                                        catch (Exception ex1003)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades identificador_transmision -" + ex1003);
                                            }

                                        }
                                    }
                                    break;
                                case "rg_tipo":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Any value other than "N/A" is copied as given. An
                                            // empty value from "rg_tipo=" sets the field to an
                                            // empty string, the same result as "N/A".
                                            factura.generalidades.rg_tipo = argen2[1];
                                        }
                                        catch (Exception ex3)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_tipo -" + ex3);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // For rg_tipo, rg_base_64 and con_copia, "N/A" is sent as
                                        // an empty string instead of being left null.
                                        factura.generalidades.rg_tipo = "";
                                    }
                                    break;
                                case "rg_base_64":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The value goes through the base64 helper before it
                                            // is stored. A failure in that helper is written to
                                            // log.txt and leaves the field unset.
                                            factura.generalidades.rg_base_64 = base64(argen2[1]);
                                        }
                                        catch (Exception ex3)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_tipo -" + ex3);
                                            }

                                        }
                                    }
                                    else
                                        factura.generalidades.rg_base_64 = "";
                                    break;
                                case "rg_px_qr_x":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Coordinates and sizes are kept as text and not
                                            // parsed, so their format and units are whatever the
                                            // caller sends.
                                            factura.generalidades.rg_px_qr.x = argen2[1];
                                        }
                                        catch (Exception ex32)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_px_qr_x -" + ex32);
                                            }

                                        }
                                    }
                                    break;
                                case "rg_px_qr_y":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.rg_px_qr.y = argen2[1];
                                        }
                                        catch (Exception ex33)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion- generalidades rg_px_qr_y -" + ex33);
                                            }
                                        }
                                    }
                                    break;
                                case "rg_px_qr_size":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.rg_px_qr.size = argen2[1];
                                        }
                                        catch (Exception ex34)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion- generalidades rg_px_qr_size -" + ex34);
                                            }
                                        }
                                    }
                                    break;
                                case "rg_px_cufe_x":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The CUFE coordinates follow the same pattern as the
                                            // QR ones and write into the rg_px_cufe object created
                                            // at the start of the build.
                                            factura.generalidades.rg_px_cufe.x = argen2[1];
                                        }
                                        catch (Exception ex35)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_px_cufe_x -" + ex35);
                                            }
                                        }
                                    }
                                    break;
                                case "rg_px_cufe_y":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.rg_px_cufe.y = argen2[1];
                                        }
                                        catch (Exception ex36)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_px_cufe_y -" + ex36);
                                            }
                                        }
                                    }
                                    break;
                                case "rg_px_cufe_size":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.generalidades.rg_px_cufe.size = argen2[1];
                                        }
                                        catch (Exception ex37)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades rg_px_cufe_size -" + ex37);
                                            }
                                        }
                                    }
                                    break;
                                case "notificacion_es_automatico":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // es_automatico is copied as text. The line flags
                                            // es_descuento and es_regalo, by contrast, go through
                                            // Convert.ToBoolean.
                                            factura.generalidades.notificacion.es_automatico = argen2[1];
                                        }
                                        catch (Exception ex38)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades notificacion_es_automatico -" + ex38);
                                            }
                                        }
                                    }
                                    break;
                                case "notificacion_correo_obligado":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Only keys present in generalidades fill the fresh
                                            // Notificacion. Notification keys that are absent stay
                                            // null, and of all of them only con_copia turns "N/A"
                                            // into an empty string.
                                            factura.generalidades.notificacion.correo_obligado = argen2[1];
                                        }
                                        catch (Exception ex39)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades notificacion_correo_obligado -" + ex39);
                                            }
                                        }
                                    }
                                    break;
                                case "asunto":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The key is plain "asunto", without the notificacion_
                                            // prefix, although it writes into the notification
                                            // object.
                                            factura.generalidades.notificacion.asunto = argen2[1];
                                        }
                                        catch (Exception ex40)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades asunto -" + ex40);
                                            }
                                        }
                                    }
                                    break;
                                case "con_copia":
                                    if (argen2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // con_copia is sent as one string. Several recipients
                                            // have to be joined with a character other than '|' or
                                            // '=', since the parsing here treats both as
                                            // separators.
                                            factura.generalidades.notificacion.con_copia = argen2[1];
                                        }
                                        catch (Exception ex41)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - generalidades con_copia -" + ex41);
                                            }
                                        }
                                    }
                                    else
                                        factura.generalidades.notificacion.con_copia = "";
                                    break;
                            }
                        }
                    }
                    // valor_factura is created again here, so the totals are the ones from this
                    // string only.
                    if (valor_factura != "N/A")
                    {
                        factura.facturas[0].valor_factura = new Valor_Facturavp();
                        // For "valor_base=100.00|total_factura=119.00|" the split gives 3 pieces,
                        // and both pairs are read.
                        string[] valor_fact = valor_factura.Split('|');

                        // The loop stops one short of the split length, so the totals must end in
                        // "|" or the last pair is lost.
                        for (int i = 0; i < valor_fact.Length - 1; i++)
                        {
                            string[] valor_fact2 = valor_fact[i].Split('=');
                            switch (valor_fact2[0])
                            {
                                case "valor_total_a_pagar":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // All totals are carried as text, so their decimal
                                            // separator and decimals reach the API exactly as
                                            // written.
                                            factura.facturas[0].valor_factura.valor_total_a_pagar = valor_fact2[1];
                                        }
                                        catch (Exception ex188)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura  valor_total_a_pagar" + ex188);
                                            }

                                        }

                                    }
                                    break;
                                case "valor_total_reteica":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_reteica = valor_fact2[1];
                                        }
                                        catch (Exception ex189)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura  valor_total_reteica" + ex189);
                                            }

                                        }

                                    }
                                    break;
                                case "valor_total_retefuente":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_retefuente = valor_fact2[1];
                                        }
                                        catch (Exception ex1008)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura  valor_total_retefuente" + ex1008);
                                            }

                                        }

                                    }
                                    break;
                                case "valor_total_reteiva":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_reteiva = valor_fact2[1];
                                        }
                                        catch (Exception ex1018)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura  valor_total_reteiva" + ex1018);
                                            }

                                        }

                                    }
                                    break;
                                case "valor_base_mas_impuestos":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_base_mas_impuestos is not worked out here from
                                            // valor_base and the tax totals. Whatever the caller
                                            // sends is passed on.
                                            factura.facturas[0].valor_factura.valor_base_mas_impuestos = valor_fact2[1];
                                        }
                                        catch (Exception ex1218)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_base_mas_impuestos -" + ex1218);
                                            }

                                        }
                                    }
                                    break;
                                case "valor_base":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_base = valor_fact2[1];
                                        }
                                        catch (Exception ex1222)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_base -" + ex1222);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // From valor_base on, "N/A" becomes an empty string. The
                                        // withholding totals above it are left null instead.
                                        factura.facturas[0].valor_factura.valor_base = "";
                                    }
                                    break;
                                case "valor_base_calculo_impuestos":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_base_calculo_impuestos = valor_fact2[1];
                                        }
                                        catch (Exception ex1229)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_base_calculo_impuestos -" + ex1229);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_base_calculo_impuestos = "";
                                    }

                                    break;
                                case "valor_anticipo":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // An empty value from "valor_anticipo=" is sent as an
                                            // empty string, the same as "N/A".
                                            factura.facturas[0].valor_factura.valor_anticipo = valor_fact2[1];
                                        }
                                        catch (Exception ex1231)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_anticipo -" + ex1231);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_anticipo = "";
                                    }

                                    break;
                                case "valor_descuento_total":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_descuento_total = valor_fact2[1];
                                        }
                                        catch (Exception ex1237)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_descuento_total -" + ex1237);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_descuento_total = "";
                                    }
                                    break;
                                case "valor_total_recargos":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // valor_total_recargos is independent of the recargos
                                            // list parsed earlier. The method never sums that list
                                            // into this total.
                                            factura.facturas[0].valor_factura.valor_total_recargos = valor_fact2[1];
                                        }
                                        catch (Exception ex1241)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_total_recargos -" + ex1241);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_total_recargos = "";
                                    }
                                    break;
                                case "valor_total_impuesto_1":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The four tax-total slots are separate keys numbered
                                            // 1 to 4. Nothing in this method links a slot number
                                            // to the codigo_impuesto values in the impuestos list.
                                            factura.facturas[0].valor_factura.valor_total_impuesto_1 = valor_fact2[1];
                                        }
                                        catch (Exception ex1257)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_total_impuesto_1 -" + ex1257);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_1 = "";
                                    }
                                    break;
                                case "valor_total_impuesto_2":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_impuesto_2 = valor_fact2[1];
                                        }
                                        catch (Exception ex1267)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_total_impuesto_2 -" + ex1267);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_2 = "";
                                    }
                                    break;
                                case "valor_total_impuesto_3":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_impuesto_3 = valor_fact2[1];
                                        }
                                        catch (Exception ex1277)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion- valor_factura valor_total_impuesto_3 -" + ex1277);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_3 = "";
                                    }
                                    break;
                                case "valor_total_impuesto_4":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].valor_factura.valor_total_impuesto_4 = valor_fact2[1];
                                        }
                                        catch (Exception ex1271)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_total_impuesto_4 -" + ex1271);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.valor_total_impuesto_4 = "";
                                    }
                                    break;
                                case "total_factura":
                                    if (valor_fact2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // A later total_factura pair in the same string
                                            // overwrites an earlier one, as with every key here,
                                            // because each match simply assigns.
                                            factura.facturas[0].valor_factura.total_factura = valor_fact2[1];
                                        }
                                        catch (Exception ex11127)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura total_factura -" + ex11127);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].valor_factura.total_factura = "";
                                    }
                                    break;
                            }

                        }
                    }

                    #region Impuestos
                    // Each tax entry ends with ';', and the array is sized to the number of ';'
                    // separators, the same way as surcharges and discounts.
                    if (impuestos != "N/A")
                    {
                        // For
                        // "codigo_impuesto=1|porcentaje_impuesto=19|valor_base_calculo_impuesto=100|valor_total_impuesto=19|;"
                        // one Impuestos entry is built.
                        string[] arimpuestos = impuestos.Split(';');
                        factura.facturas[0].impuestos = new Impuestos[arimpuestos.Length - 1];
                        for (int ia = 0; ia < arimpuestos.Length - 1; ia++)
                        {
                            factura.facturas[0].impuestos[ia] = new Impuestos();
                            string[] arre = arimpuestos[ia].Split('|');

                            for (int xq = 0; xq < arre.Length; xq++)
                            {
                                string[] arre1 = arre[xq].Split('=');
                                switch (arre1[0])
                                {
                                    case "codigo_impuesto":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                // A code that is not an integer is written to
                                                // log.txt and leaves codigo_impuesto as Impuestos
                                                // initializes it. The entry is still sent with its
                                                // other fields.
                                                factura.facturas[0].impuestos[ia].codigo_impuesto = Convert.ToInt32(arre1[1]);
                                            }
                                            catch (Exception ex1195)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - impuestos codigo_impuesto -" + ex1195);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // An "N/A" tax code is sent as 0, and the other tax
                                            // fields in this block are sent as empty strings,
                                            // never null.
                                            factura.facturas[0].impuestos[ia].codigo_impuesto = 0;
                                        }
                                        break;
                                    case "porcentaje_impuesto":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                // porcentaje_impuesto is text, so "19" and "19.00"
                                                // are both forwarded unchanged.
                                                factura.facturas[0].impuestos[ia].porcentaje_impuesto = arre1[1];
                                            }
                                            catch (Exception ex1196)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - impuestos porcentaje_impuesto -" + ex1196);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].impuestos[ia].porcentaje_impuesto = "";
                                        }
                                        break;
                                    case "valor_base_calculo_impuesto":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].impuestos[ia].valor_base_calculo_impuesto = arre1[1];
                                            }
                                            catch (Exception ex1197)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - impuestos valor_base_calculo_impuesto -" + ex1197);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].impuestos[ia].valor_base_calculo_impuesto = "";
                                        }
                                        break;
                                    case "valor_total_impuesto":
                                        if (arre1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].impuestos[ia].valor_total_impuesto = arre1[1];
                                            }
                                            catch (Exception ex1198)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - impuestos valor_total_impuesto -" + ex1198);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].impuestos[ia].valor_total_impuesto = "";
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    #endregion
                    // The header is read twice: once above for the marker names, and here to fill
                    // the payload.
                    if (encabezado != "N/A")
                    {
                        // A new Encabezadovp replaces the one created at the start, so the notes
                        // and header keys below start from empty fields.
                        factura.facturas[0].encabezado = new Encabezadovp();
                        #region Notas 
                        //Nota compleja es una nota que necesita una conversion para quedar de la forma adecuada
                        if (notas != "N/A")
                        {
                            // Each note ends with ';', and inside a note the pairs are written as
                            // name:value and end with '|'. For example, "a:1|b:2|;" becomes
                            // "{'a':'1','b':'2'}" after the conversion below.
                            string[] arnotaC = notas.Split(';');
                            int nmayor = 1;
                            if (arnotaC.Length > 1)
                            {
                                nmayor = arnotaC.Length - 1;
                            }
                            else
                            {
                                nmayor = arnotaC.Length;
                            }
                            // Only one note slot is sent. Every note's pairs are gathered into
                            // nota[0].
                            factura.facturas[0].encabezado.nota = new string[1];
                            // The slot starts as an empty string. When notas has no ';' at all,
                            // even a non-empty text such as "a:1|", the split gives one piece, the
                            // loop does not run, and nota[0] stays empty rather than null.
                            factura.facturas[0].encabezado.nota[0] = "";
                            // cadena_a_concatenar is declared outside the note loop, so the pairs
                            // of every note pile up here. For "a:1|;b:2|;" the final nota[0] is
                            // "{'a':'1','b':'2'}".
                            string cadena_a_concatenar = "";
                            for (int j = 0; j < arnotaC.Length - 1; j++)
                            {

                                // The loop below skips the last '|' piece of a note, so a pair
                                // after the note's final '|' is not read. For example, "a:1|b:2"
                                // yields only a.
                                string[] strennotaC1 = arnotaC[j].Split('|');
                                Cadena cadenaMC = new Cadena();
                                cadenaMC.Relleno = "";
                                // nota[0] is reset at the start of each note and set again once
                                // the pairs are joined. Only the last assignment remains, and it
                                // already includes every earlier note's pairs.
                                factura.facturas[0].encabezado.nota[0] = cadenaMC.Relleno;

                                string linea_auxiliar = "";
                                string totalconcatenado = "";
                                // Recorriendo las notas
                                for (int ctm = 0; ctm < strennotaC1.Length - 1; ctm++)
                                {
                                    // Each pair is split on its first ':', so a value may itself
                                    // contain ':'.
                                    string[] mCArrvalor1 = strennotaC1[ctm].Split(new[] { ':' }, 2);

                                    // For "obs:pago: contado" the name is obs and the value is
                                    // "pago: contado", giving 'obs':'pago: contado'.
                                    linea_auxiliar = "'" + mCArrvalor1[0] + "':'" + mCArrvalor1[1] + "'";

                                    cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                                }

                                Cadena envioModificador = new Cadena();

                                // TrimEnd drops the trailing comma. If the notes so far have no
                                // pairs, cadena_a_concatenar is empty and gives "{}".
                                totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";

                                // A literal ';' inside a note has to arrive as "<puntoycoma>"
                                // because ';' separates the notes. The marker is turned back into
                                // ';' only after splitting.
                                factura.facturas[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");

                            }
                        }
                        else
                        {
                            // When notas is "N/A", the header still carries a one-element nota
                            // array holding an empty string, never null.
                            factura.facturas[0].encabezado.nota = new string[1];
                            factura.facturas[0].encabezado.nota[0] = "";
                            Cadena cadena = new Cadena();
                            cadena.Relleno = "";


                            factura.facturas[0].encabezado.nota[0] = cadena.Relleno;

                            OtrosNotas OtrosNotasC = new OtrosNotas()
                            {
                            };
                        }
                        #endregion
                        // The header loop stops one short of the split length, so the header must
                        // end in "|".
                        string[] valor_enc = encabezado.Split('|');

                        for (int i = 0; i < valor_enc.Length - 1; i++)
                        {
                            // The header is split by the same '|' and '=' rules as the first read
                            // at the top, but here the last piece is skipped. A header without a
                            // trailing '|' still names the marker files correctly but loses its
                            // final field from the payload.
                            string[] valor_enc2 = valor_enc[i].Split('=');
                            switch (valor_enc2[0])
                            {

                                // Exchange-rate keys given in the header are applied after the
                                // cambio_de_moneda argument was read, so here they overwrite those
                                // values. In this block "N/A" clears them to an empty string.
                                case "fecha_cambio":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].cambio_de_moneda.fecha_cambio = valor_enc2[1];
                                        }
                                        catch (Exception ex5)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - cambio de moneda fecha_cambio -" + ex5);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].cambio_de_moneda.fecha_cambio = "";
                                    }
                                    break;
                                case "codigo":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // The header key "codigo" has the same name as the one
                                            // in cambio_de_moneda, and it sets the currency code,
                                            // not any invoice code.
                                            factura.facturas[0].cambio_de_moneda.codigo = valor_enc2[1];
                                        }
                                        catch (Exception ex5)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - cambio de moneda codigo -" + ex5);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].cambio_de_moneda.codigo = "";
                                    }
                                    break;
                                case "valor_base_trm":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].cambio_de_moneda.valor_base_trm = valor_enc2[1];
                                        }
                                        catch (Exception ex36)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - cambio de moneda valor base trm -" + ex36);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].cambio_de_moneda.valor_base_trm = "";
                                    }
                                    break;


                                case "id_factura":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // This is the same pair that named the marker files.
                                            // Only the marker names trim it, and "N/A" here
                                            // becomes an empty id in the payload while the marker
                                            // suffix keeps "N/A".
                                            factura.facturas[0].encabezado.id_factura = valor_enc2[1];
                                        }
                                        catch (Exception ex69)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado id_factura -" + ex69);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.id_factura = "";
                                    }

                                    break;
                                case "fecha":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // fecha and hora are passed on as text in whatever
                                            // format the caller uses. Nothing here joins or parses
                                            // them.
                                            factura.facturas[0].encabezado.fecha = valor_enc2[1];
                                        }
                                        catch (Exception ex168)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado fecha -" + ex168);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.fecha = "";
                                    }
                                    break;

                                case "hora":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].encabezado.hora = valor_enc2[1];
                                        }
                                        catch (Exception ex169)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado hora -" + ex169);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.hora = "";
                                    }
                                    break;


                                case "moneda":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // moneda in the header is a separate field from
                                            // cambio_de_moneda.codigo. Both are sent, and nothing
                                            // here makes them agree.
                                            factura.facturas[0].encabezado.moneda = valor_enc2[1];
                                        }
                                        catch (Exception ex169)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado moneda -" + ex169);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.moneda = "";
                                    }
                                    break;
                                case "tipo_factura":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // tipo_factura is converted with Convert.ToInt32.
                                            // "N/A" gives 0, and a non-numeric value is logged and
                                            // leaves the field as Encabezadovp initializes it.
                                            factura.facturas[0].encabezado.tipo_factura = Convert.ToInt32(valor_enc2[1]);
                                        }
                                        catch (Exception ex179)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado tipo_factura -" + ex179);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.tipo_factura = 0;
                                    }
                                    break;
                                case "metodo_de_pago":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // metodo_de_pago has no else branch, so "N/A" leaves
                                            // it as initialized rather than forcing a value,
                                            // unlike tipo_factura and tipo_de_pago.
                                            factura.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(valor_enc2[1]);
                                        }
                                        catch (Exception ex181)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado tipo_factura -" + ex181);
                                            }
                                        }
                                    }
                                    break;
                                case "tipo_de_pago":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(valor_enc2[1]);
                                        }
                                        catch (Exception ex182)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado tipo_de_pago -" + ex182);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // When tipo_de_pago is "N/A", 41 is sent.
                                        factura.facturas[0].encabezado.tipo_de_pago = 41;
                                    }
                                    break;



                                case "identificador_de_pago":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // identificador_de_pago stays text, so leading zeros
                                            // in a payment reference are kept.
                                            factura.facturas[0].encabezado.identificador_de_pago = valor_enc2[1];
                                        }
                                        catch (Exception ex182)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado tipo_de_pago -" + ex182);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.identificador_de_pago = "";
                                    }
                                    break;
                                case "numero_resolucion_facturacion":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // numero_resolucion_facturacion is text, so long
                                            // resolution numbers are not limited by any integer
                                            // range.
                                            factura.facturas[0].encabezado.numero_resolucion_facturacion = valor_enc2[1];
                                        }
                                        catch (Exception ex184)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado numero_resolucion_facturacion -" + ex184);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.numero_resolucion_facturacion = "";
                                    }
                                    break;
                                case "fecha_vencimiento":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // fecha_vencimiento is passed on as text and is not
                                            // compared with fecha.
                                            factura.facturas[0].encabezado.fecha_vencimiento = valor_enc2[1];
                                        }
                                        catch (Exception ex185)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado fecha_vencimiento -" + ex185);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.fecha_vencimiento = "";
                                    }
                                    break;

                                case "numero_orden":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].encabezado.numero_orden = valor_enc2[1];
                                        }
                                        catch (Exception ex185)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado numero_orden -" + ex185);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.numero_orden = "";
                                    }
                                    break;

                                case "prefijo":
                                    if (valor_enc2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // As in the marker names, "N/A" becomes an empty
                                            // prefix in the payload. Unlike the marker names, the
                                            // payload prefix is not trimmed.
                                            factura.facturas[0].encabezado.prefijo = valor_enc2[1];
                                        }
                                        catch (Exception ex64)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - encabezado prefijo -" + ex64);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].encabezado.prefijo = "";
                                    }
                                    break;
                            }

                        }
                    }

                    #region informacion adquiriente
                    // Buyer RUT lists, the name and the main buyer fields are filled only when
                    // informacion_adquiriente is not "N/A".
                    if (informacion_adquiriente != "N/A")
                    {
                        // The RUT lists are parsed only inside the buyer block. When
                        // informacion_adquiriente is "N/A", the RUT object exists but both of its
                        // arrays stay null.
                        if (resp_calidades_atributos != "N/A")
                        {
                            // The RUT attributes are a plain '|'-terminated list of values, not
                            // key=value pairs. For example, "O-13|O-15|" gives two entries.
                            string[] xsresp_calidades_atributos = resp_calidades_atributos.Split('|');
                            // The array size uses Length - 1, so an empty resp_calidades_atributos
                            // gives a zero-length array, and a list without a trailing '|' loses
                            // its last value.
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new String[xsresp_calidades_atributos.Length - 1];
                            for (int i = 0; i < xsresp_calidades_atributos.Length - 1; i++)
                            {
                                // Values are copied as given. An empty value from a doubled '|'
                                // becomes an empty array entry: "A||B|" gives A, an empty string
                                // and B.
                                factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[i]
                                = xsresp_calidades_atributos[i];

                            }

                        }
                        else
                        {
                            // "N/A" still sends a one-item array holding an empty string, never a
                            // null array. usuario_aduanero below does the same.
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new String[1];
                            factura.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0] = "";
                        }

                        if (usuario_aduanero != "N/A")
                        {
                            // usuario_aduanero uses the same plain-value list format. For "A|B|"
                            // the array holds A and B.
                            string[] xsusuario_aduanero = usuario_aduanero.Split('|');
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new String[xsusuario_aduanero.Length - 1];
                            for (int i = 0; i < xsusuario_aduanero.Length - 1; i++)
                            {
                                factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[i]
                                = xsusuario_aduanero[i];

                            }
                        }
                        else
                        {
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new String[1];
                            factura.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0] = "";

                        }

                        // nombre is parsed only inside the buyer block. When nombre is "N/A", no
                        // Nombre object is created and informacion_adquiriente.nombre stays null.
                        if (nombre != "N/A")
                        {
                            string[] nom = nombre.Split('|');

                            // Keys that nombre does not contain stay null on this fresh Nombre,
                            // while keys given as "N/A" become empty strings.
                            factura.facturas[0].informacion_adquiriente.nombre = new Nombre();

                            // Here every '|' piece is read, including a trailing empty one. A
                            // piece without '=' only throws when its key matches one of the cases,
                            // since index 1 is read only inside a case.
                            for (int i = 0; i < nom.Length; i++)
                            {
                                string[] nom1 = nom[i].Split('=');
                                switch (nom1[0])
                                {
                                    case "razon_social":
                                        if (nom1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].informacion_adquiriente.nombre.razon_social = nom1[1];
                                            }
                                            catch (Exception ex193)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - informacion_adquiriente razon_social -" + ex193);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.razon_social = "";
                                        }
                                        break;
                                    case "primer_nombre":
                                        if (nom1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = nom1[1];
                                            }
                                            catch (Exception ex194)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - informacion_adquiriente primer_nombre -" + ex194);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.primer_nombre = "";
                                        }
                                        break;
                                    case "segundo_nombre":
                                        if (nom1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = nom1[1];
                                            }
                                            catch (Exception ex195)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - informacion_adquiriente segundo_nombre -" + ex195);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.segundo_nombre = "";
                                        }
                                        break;
                                    case "apellido":
                                        if (nom1[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].informacion_adquiriente.nombre.apellido = nom1[1];
                                            }
                                            catch (Exception ex196)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - informacion_adquiriente apellido -" + ex196);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre.apellido = "";
                                        }
                                        break;
                                }
                            }
                        }

                        // The main buyer fields must end in "|" because the loop skips the last
                        // split piece.
                        string[] valor_infor_adquiriente = informacion_adquiriente.Split('|');
                        for (int i = 0; i < valor_infor_adquiriente.Length - 1; i++)
                        {
                            string[] valor_infor_adquiriente2 = valor_infor_adquiriente[i].Split('=');

                            switch (valor_infor_adquiriente2[0])
                            {
                                case "tipo_contribuyente":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // tipo_contribuyente, tipo_regimen and
                                            // tipo_identificacion are integers. "N/A" sends 0, and
                                            // a non-numeric value is written to log.txt and leaves
                                            // the field as initialized.
                                            factura.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(valor_infor_adquiriente2[1]);
                                        }
                                        catch (Exception ex1257)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - valor_factura valor_total_impuesto_1 -" + ex1257);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.tipo_contribuyente = 0;
                                    }
                                    break;
                                case "tipo_regimen":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(valor_infor_adquiriente2[1]);
                                        }
                                        catch (Exception ex198)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente tipo_regimen -" + ex198);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.tipo_regimen = 0;
                                    }
                                    break;
                                case "tipo_identificacion":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(valor_infor_adquiriente2[1]);
                                        }
                                        catch (Exception ex199)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente tipo_identificacion -" + ex199);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.tipo_identificacion = 0;
                                    }
                                    break;
                                case "identificacion":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.identificacion = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex200)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente identificacion -" + ex200);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // identificacion alone among the buyer text fields turns
                                        // "N/A" into the text "0" rather than an empty string.
                                        factura.facturas[0].informacion_adquiriente.identificacion = "0";
                                    }
                                    break;
                                case "correo_electronico":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.correo_electronico = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex201)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente correo_electronico -" + ex201);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.correo_electronico = "";
                                    }
                                    break;
                                case "numero_movil":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // numero_movil is text, so a leading '+' or leading
                                            // zeros are kept.
                                            factura.facturas[0].informacion_adquiriente.numero_movil = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex202)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente numero_movil -" + ex202);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.numero_movil = "";
                                    }
                                    break;
                                case "nombre_ciudad":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre_ciudad = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex203)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente nombre_ciudad -" + ex203);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_ciudad = "";
                                    }
                                    break;
                                case "nombre_departamento":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.nombre_departamento = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex204)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente nombre_departamento -" + ex204);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_departamento = "";
                                    }
                                    break;
                                case "nombre_pais":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // nombre_pais and pais are distinct keys, filled
                                            // separately. Neither is derived from the other here,
                                            // and the same holds for departamento and ciudad
                                            // against their nombre_ forms.
                                            factura.facturas[0].informacion_adquiriente.nombre_pais = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex205)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente nombre_pais -" + ex205);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.nombre_pais = "";
                                    }
                                    break;

                                case "departamento":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.departamento = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex206)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente departamento -" + ex206);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.departamento = "";
                                    }
                                    break;

                                case "zona":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.zona = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex207)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente zona -" + ex207);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.zona = "";
                                    }
                                    break;
                                case "ciudad":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.ciudad = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex208)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente ciudad -" + ex208);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.ciudad = "";
                                    }
                                    break;

                                case "direccion":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            // Because informacion_adquiriente uses '|' and '=' as
                                            // separators, an address that contains either
                                            // character is cut at that point.
                                            factura.facturas[0].informacion_adquiriente.direccion = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex209)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente direccion -" + ex209);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.direccion = "";
                                    }
                                    break;

                                case "pais":
                                    if (valor_infor_adquiriente2[1] != "N/A")
                                    {
                                        try
                                        {
                                            factura.facturas[0].informacion_adquiriente.pais = valor_infor_adquiriente2[1];
                                        }
                                        catch (Exception ex210)
                                        {
                                            using (StreamWriter w = new StreamWriter("log.txt", true))
                                            {
                                                w.WriteLine("Error factura_exportacion - informacion_adquiriente pais -" + ex210);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        factura.facturas[0].informacion_adquiriente.pais = "";
                                    }
                                    break;
                            }
                        }
                    }
                    #endregion
                    #region detalle_factura
                    // Invoice lines are ';'-terminated. retenciones_detalle holds one
                    // ';'-terminated group per line, in the same order, because group i is read
                    // for line i.
                    if (detalle_factura != "N/A")
                    {

                        // The line count comes from Length - 1. For
                        // "numero_linea=1|...;numero_linea=2|...;" two lines are created.
                        string[] detalle_fact = detalle_factura.Split(';');
                        // retenciones_detalle is split even when it is "N/A". Its pieces are then
                        // indexed by line number; a line with no group of its own gets no
                        // withholdings.
                        string[] retenciones_fact = retenciones_detalle.Split(';');

                        factura.facturas[0].detalle_factura = new Detalle_Facturaexpvp[detalle_fact.Length - 1];
                        for (int i = 0; i < detalle_fact.Length - 1; i++)
                        {
                            factura.facturas[0].detalle_factura[i] = new Detalle_Facturaexpvp();
                            // Inside a line, withholdings are separated by '!' and each one ends
                            // with it. For example, "codigo=1|porcentaje=2!;" gives one
                            // withholding for that line.
                            string[] retenciones_fact2 = (i < retenciones_fact.Length ? retenciones_fact[i] : "").Split('!');
                            factura.facturas[0].detalle_factura[i].retenciones_detalle = new Retencion_Detalle[retenciones_fact2.Length - 1];
                            for (int ir = 0; ir < retenciones_fact2.Length - 1; ir++)
                            {
                                factura.facturas[0].detalle_factura[i].retenciones_detalle[ir] = new Retencion_Detalle();
                                // Within one withholding every '|' piece is read, so a trailing
                                // empty piece does no harm. It matches no case and is never
                                // indexed at 1.
                                string[] retenciones_fact3 = retenciones_fact2[ir].Split('|');
                                for (int ir2 = 0; ir2 < retenciones_fact3.Length; ir2++)
                                {
                                    string[] retenciones_fact4 = retenciones_fact3[ir2].Split('=');
                                    switch (retenciones_fact4[0])
                                    {
                                        case "codigo":

                                            if (retenciones_fact4[1] != "N/A")
                                            {
                                                try
                                                {

                                                    // Per-line withholding codes follow the
                                                    // invoice-level rule: a non-integer is written to
                                                    // log.txt and the code stays as initialized.
                                                    factura.facturas[0].detalle_factura[i].retenciones_detalle[ir].codigo = Convert.ToInt32(retenciones_fact4[1]);
                                                }
                                                catch (Exception ex209)
                                                {
                                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                                    {
                                                        w.WriteLine("Error factura_exportacion - detalle_factura retenciones_detalles codigo  -" + ex209);
                                                    }

                                                }
                                            }
                                            break;
                                        case "porcentaje":
                                            if (retenciones_fact4[1] != "N/A")
                                            {
                                                try
                                                {
                                                    factura.facturas[0].detalle_factura[i].retenciones_detalle[ir].porcentaje = retenciones_fact4[1];
                                                }
                                                catch (Exception ex209)
                                                {
                                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                                    {
                                                        w.WriteLine("Error factura_exportacion - detalle_factura retenciones_detalles porcentaje  -" + ex209);
                                                    }

                                                }
                                            }
                                            break;
                                        case "valor_base":
                                            if (retenciones_fact4[1] != "N/A")
                                            {
                                                try
                                                {
                                                    factura.facturas[0].detalle_factura[i].retenciones_detalle[ir].valor_base = retenciones_fact4[1];
                                                }
                                                catch (Exception ex209)
                                                {
                                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                                    {
                                                        w.WriteLine("Error factura_exportacion - detalle_factura retenciones_detalles valor base  -" + ex209);
                                                    }

                                                }
                                            }
                                            break;
                                        case "valor_retenido":
                                            if (retenciones_fact4[1] != "N/A")
                                            {
                                                try
                                                {
                                                    factura.facturas[0].detalle_factura[i].retenciones_detalle[ir].valor_retenido = retenciones_fact4[1];
                                                }
                                                catch (Exception ex209)
                                                {
                                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                                    {
                                                        w.WriteLine("Error factura_exportacion - detalle_factura retenciones_detalles valor retenido  -" + ex209);
                                                    }

                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }

                        // A second pass fills the other line fields. The first pass has already
                        // created each line object and its withholdings, so this pass only adds
                        // the nested objects and the key=value fields.
                        for (int i = 0; i < detalle_fact.Length - 1; i++)
                        {
                            // These five nested objects are created for every line, even when the
                            // line names none of their keys, so none of them is null on a line.
                            factura.facturas[0].detalle_factura[i].valores_unitarios = new Valores_Unitariosvp();
                            factura.facturas[0].detalle_factura[i].impuestos_detalle = new Impuestos_Detalle();
                            factura.facturas[0].detalle_factura[i].cargo_descuento = new Cargo_Descuento();
                            factura.facturas[0].detalle_factura[i].regalo = new Regalo();
                            factura.facturas[0].detalle_factura[i].codificacion_estandar = new Codificacion_Estandar();
                            // Inside a line, every '|' piece is read, including a trailing empty
                            // one, which matches no case.
                            string[] detalle_fact2 = detalle_fact[i].Split('|');
                            for (int ir = 0; ir < detalle_fact2.Length; ir++)
                            {
                                string[] detalle_fact3 = detalle_fact2[ir].Split('=');
                                // Keys for the nested objects begin with a prefix naming the
                                // object, such as valores_unitarios_ or regalo_. Keys for the line
                                // itself have no prefix.
                                switch (detalle_fact3[0])
                                {
                                    case "marca":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // marca and modelo turn "N/A" into empty strings,
                                                // while a key missing from the line leaves them
                                                // null.
                                                factura.facturas[0].detalle_factura[i].marca = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura marca  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].marca = "";
                                        }
                                        break;

                                    case "modelo":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].modelo = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura modelo  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].modelo = "";
                                        }
                                        break;

                                    case "cod_grupo_bien_servicio":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // cod_grupo_bien_servicio is the only integer in
                                                // codificacion_estandar. The segment and item codes
                                                // stay text.
                                                factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(detalle_fact3[1]);
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            // When the group code is "N/A", 999 is sent.
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_grupo_bien_servicio = 999;
                                        }
                                        break;

                                    case "nombre_grupo_bien_servicio":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.nombre_grupo_bien_servicio = "";
                                        }
                                        break;
                                    case "cod_segmento_bien_servicio":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_segmento_bien_servicio = "";
                                        }
                                        break;
                                    case "cod_bien_servicio":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // cod_bien_servicio is text like the segment code,
                                                // so codes with leading zeros are kept.
                                                factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + ex209);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].codificacion_estandar.cod_bien_servicio = "";
                                        }
                                        break;


                                    case "valor_total_detalle_con_cargo_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // valor_total_detalle_con_cargo_descuento has no
                                                // else branch, so "N/A" leaves it unset rather than
                                                // empty.
                                                factura.facturas[0].detalle_factura[i].valor_total_detalle_con_cargo_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_total_detalle_con_cargo_descuento  -" + ex209);
                                                }

                                            }
                                        }
                                        break;

                                    //Valor unitarios
                                    case "valores_unitarios_valor_a_pagar":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // The unit values under valores_unitarios_ are all
                                                // text and stay null on "N/A". The line's own text
                                                // fields, by contrast, become empty strings.
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_a_pagar = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_a_pagar  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_reteica":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_reteica = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_reteica  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_retefuente":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_retefuente = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_retefuente  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_reteiva":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_reteiva = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_reteiva  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_impuesto_4":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // The four impuesto slots under valores_unitarios
                                                // share numbering with valor_total_impuesto_1 to 4
                                                // at invoice level, but this method never compares
                                                // one with the other.
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_4 = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_impuesto_4  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_impuesto_3":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_3 = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_3  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_impuesto_2":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_2 = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_impuesto_2  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_impuesto_1":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_impuesto_1 = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_1  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_con_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_con_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_con_descuento  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "valores_unitarios_valor_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].valores_unitarios.valor_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_descuento  -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    //Impuestos
                                    case "impuestos_detalle_valor_impuesto":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // impuestos_detalle is a single object per line, so
                                                // repeated impuestos_detalle_ keys within one line
                                                // overwrite each other.
                                                factura.facturas[0].detalle_factura[i].impuestos_detalle.valor_impuesto = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_impuesto -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "impuestos_detalle_valor_base_impuesto":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].impuestos_detalle.valor_base_impuesto = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura porcentaje_impuesto -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "impuestos_detalle_porcentaje_impuesto":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].impuestos_detalle.porcentaje_impuesto = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura porcentaje_impuesto -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "impuestos_detalle_codigo_impuesto":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // The line tax code is an integer, as at invoice
                                                // level. "N/A" leaves it as initialized because
                                                // there is no else branch.
                                                factura.facturas[0].detalle_factura[i].impuestos_detalle.codigo_impuesto = Convert.ToInt32(detalle_fact3[1]);
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura codigo_impuesto -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    //Cargos y Descuentos
                                    case "cargo_descuento_valor_cargo_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // The charge and discount values are text. Only
                                                // es_descuento is parsed, as a boolean.
                                                factura.facturas[0].detalle_factura[i].cargo_descuento.valor_cargo_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_cargo_descuento -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "cargo_descuento_valor_base_cargo_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {

                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].cargo_descuento.valor_base_cargo_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_base_cargo_descuento -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "cargo_descuento_porcentaje_cargo_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].cargo_descuento.porcentaje_cargo_descuento = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura porcentaje_cargo_descuento -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "cargo_descuento_es_descuento":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // Convert.ToBoolean accepts only "True" or "False",
                                                // in any letter case. Anything else, such as "1", is
                                                // written to log.txt and the flag keeps its default
                                                // of false.
                                                factura.facturas[0].detalle_factura[i].cargo_descuento.es_descuento = Convert.ToBoolean(detalle_fact3[1]);
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura es_descuento -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    //Regalos
                                    case "regalo_precio_referencia":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].regalo.precio_referencia = detalle_fact3[1];
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura precio_referencia -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "regalo_cod_precio_referencia":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // regalo_cod_precio_referencia is parsed as an
                                                // integer, while regalo_precio_referencia next to it
                                                // stays text.
                                                factura.facturas[0].detalle_factura[i].regalo.cod_precio_referencia = Convert.ToInt32(detalle_fact3[1]);
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura cod_precio_referencia -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    case "regalo_es_regalo":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                factura.facturas[0].detalle_factura[i].regalo.es_regalo = Convert.ToBoolean(detalle_fact3[1]);
                                            }
                                            catch (Exception ex209)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura regalo_es_regalo -" + ex209);
                                                }

                                            }
                                        }
                                        break;
                                    //Detalle 
                                    case "numero_linea":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // numero_linea comes from the caller and is not
                                                // derived from the line's position in
                                                // detalle_factura, so lines may carry any numbers.
                                                // "N/A" sends 0.
                                                factura.facturas[0].detalle_factura[i].numero_linea = Convert.ToInt32(detalle_fact3[1]);
                                            }
                                            catch (Exception ex211)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura numero_linea -" + ex211);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].numero_linea = 0;
                                        }
                                        break;
                                    case "cantidad":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // Quantities are parsed with decimal.Parse in the
                                                // current culture. Turning '.' into SeparadorDecimal
                                                // first means an input such as "2.5" still parses
                                                // where the culture uses ',' as the decimal
                                                // separator.
                                                factura.facturas[0].detalle_factura[i].cantidad = decimal.Parse(detalle_fact3[1].Replace(".", SeparadorDecimal));
                                            }
                                            catch (Exception ex212)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura cantidad -" + ex212);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].cantidad = 0.0M;
                                        }
                                        break;
                                    case "unidad_de_cantidad":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // unidad_de_cantidad is passed on as text, with no
                                                // list of unit codes applied here.
                                                factura.facturas[0].detalle_factura[i].unidad_de_cantidad = detalle_fact3[1];
                                            }
                                            catch (Exception ex213)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura unidad_de_cantidad -" + ex213);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].unidad_de_cantidad = "";
                                        }
                                        break;
                                    case "valor_unitario":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // valor_unitario is text, unlike cantidad, so no
                                                // culture-dependent parsing applies to it.
                                                factura.facturas[0].detalle_factura[i].valor_unitario = detalle_fact3[1];
                                            }
                                            catch (Exception ex214)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_unitario -" + ex214);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].valor_unitario = "";
                                        }
                                        break;
                                    case "descripcion":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            // For "Item<salto>Color rojo" the description becomes
                                            // "Item \r\n Color rojo", with a space kept on each
                                            // side of the line break.
                                            string cad_descripcion = detalle_fact3[1];
                                            try
                                            {
                                                // Layout markers in the description are turned into
                                                // the text the API expects. <inicio> and
                                                // <intercalado> become "~|~" separators, <salto>
                                                // becomes a CRLF line break, and "~*~" becomes the
                                                // same separator as <intercalado>. The real '|'
                                                // can't be sent in the raw input because '|'
                                                // separates the fields.
                                                factura.facturas[0].detalle_factura[i].descripcion = cad_descripcion.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");
                                            }
                                            catch (Exception ex215)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura descripion -" + ex215);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].descripcion = "";
                                        }
                                        break;
                                    case "valor_total_detalle":
                                        if (detalle_fact3[1] != "N/A")
                                        {
                                            try
                                            {
                                                // valor_total_detalle is passed on as sent and is
                                                // not worked out from cantidad and valor_unitario.
                                                factura.facturas[0].detalle_factura[i].valor_total_detalle = detalle_fact3[1];
                                            }
                                            catch (Exception ex217)
                                            {
                                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                                {
                                                    w.WriteLine("Error factura_exportacion - detalle_factura valor_total_detalle -" + ex217);
                                                }

                                            }
                                        }
                                        else
                                        {
                                            factura.facturas[0].detalle_factura[i].valor_total_detalle = "";
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    #endregion


                    //fin de la instancia 
                    string json_factura = JsonConvert.SerializeObject(factura, Newtonsoft.Json.Formatting.None);
                    // SerializeObject with Formatting.None produces one line of JSON, and that
                    // text is placed into a single form part below.
                    json_factura = json_factura.Trim();
                    // json.json is written to the current working directory and overwritten on
                    // every send, so it holds only the last payload built.
                    using (StreamWriter writer1 = new StreamWriter("json.json", false))
                    {

                        // The writer is opened with append set to false, so the file is replaced
                        // on each send. It is written before the request goes out, so it exists
                        // even when the send fails.
                        writer1.WriteLine(json_factura);

                    }
                    // The token is sent after the word Bearer.
                    string token3 = " Bearer " + token;

                    // A new client is built on each call from urlp as it stands after the testid
                    // switch, so the test endpoint applies to this call only.
                    var client = new RestClient(urlp);
                    var request1 = new RestRequest(Method.POST);
                    // Headers are added by name as written. For token "abc" the authorization
                    // value is " Bearer abc", leading space included.
                    request1.AddHeader("accept", "application/json");
                    request1.AddHeader("authorization", token3);

                    // Only the exact empty string selects the two-part form. Any other testid,
                    // even one made of spaces, selects the three-part form and the test endpoint.
                    if (testid == "")
                    {
                        // The form body is built by hand. The single words "documentoobligado" and
                        // "factura" in the template are placeholders, replaced by the obligated
                        // party's document and by the payload JSON. The boundary in the content
                        // type has to match the one used inside the body.
                        request1.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW",
                        "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--"
                        .Replace("factura", json_factura)
                        .Replace("documentoobligado", documento_obligado),

                        ParameterType.RequestBody);
                    }
                    else
                    {
                        // In test mode a third form part, testSetId, carries the value of testid.
                        request1.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW",
                        "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--"
                        .Replace("factura", json_factura)
                        .Replace("documentoobligado", documento_obligado)
                        .Replace("TESTID", testid),

                        ParameterType.RequestBody);
                    }
                    try
                    {
                        // A failed send writes the exception to ErrorDll.json and to the console.
                        // json_respuesta then keeps whatever it held before, which on this path is an empty
                        // string.
                        IRestResponse response = client.Execute(request1);
                        // The body text is taken as received. The status code is not looked at, so
                        // an error status that carries a JSON body is handled like a success with
                        // that body.
                        json_respuesta = response.Content.ToString();
                    }
                    catch (Exception ex2800)
                    {
                        // ErrorDll.json is opened in append mode in the working directory and
                        // collects the exception text, one entry per failed send.
                        string pathJsonE = "ErrorDll.json";

                        using (StreamWriter writer = new StreamWriter(pathJsonE, true))
                        {
                            writer.WriteLine(ex2800);
                        }
                        Console.WriteLine("{0} Exception caught.", ex2800);

                    }
                    // An empty reply, or one that is not JSON such as a gateway's HTML error page,
                    // gives no object here, and then no marker file is written or changed.
                    dynamic respuesta_json = null;
                    // Only JsonException is caught. When the result is a JSON object, reading
                    // codigo_error dynamically yields null if the reply has no such key, so none
                    // of the code comparisons below match.
                    try { respuesta_json = JsonConvert.DeserializeObject<dynamic>(json_respuesta); } catch (JsonException) { }
                    if (respuesta_json != null)
                    {
                        // Codes 28 and 98 put the invoice on hold for the rest of the day. The
                        // marker's write time is what the same-day check at the top compares
                        // against.
                        if (respuesta_json.codigo_error == "28" || respuesta_json.codigo_error == "98")
                        {
                            // The name is rebuilt with the same suffix as at the top, so the file
                            // lands where the next call's same-day check looks. CreateText
                            // overwrites an existing marker, which renews its write time.
                            namePoferr8 = "Error_8_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                            pathH8 = rutaC + @"\" + namePoferr8;
                            using (var writer99 = System.IO.File.CreateText(pathH8))
                            {
                                // The text written is not read by this method. Only the file's
                                // existence and its write time matter.
                                writer99.Write("En Espera");
                            }
                        }
                        else
                        {
                            // Code "0" leaves no marker, so the same invoice can be sent again on
                            // the next call.
                            if (respuesta_json.codigo_error != "0")
                            {
                                // The reply text is searched for "rocesado", "teriormente" and
                                // "egistrado". They are matched without their first letter, so the
                                // match works whether that letter is upper or lower case. A match
                                // marks the invoice as processed, and control code 1 is returned
                                // in place of the API reply.
                                if ((-1 != json_respuesta.IndexOf("rocesado"))
                             || (-1 != json_respuesta.IndexOf("teriormente"))
                             || (-1 != json_respuesta.IndexOf("egistrado")))
                                {
                                    namePoferr1 = "Error_01_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                                    pathH1 = rutaC + @"\" + namePoferr1;
                                    // CreateText writes Procesado into the marker. At the top of
                                    // later calls, only whether the file exists is checked.
                                    using (var writer22 = System.IO.File.CreateText(pathH1))
                                    {
                                        writer22.Write("Procesado");
                                    }

                                    Registro_Error error = new Registro_Error();

                                    error.codigo_error = "1";
                                    error.descripcion_error = "Ya esta procesada Factura_" + prefijou.Trim() + id_unico.Trim();
                                    error.resultado = new Resultado[1];
                                    error.resultado[0] = new Resultado();
                                    error.resultado[0].propiedad = "";
                                    error.resultado[0].descripcion = "";
                                    json_respuesta = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                                    json_respuesta = json_respuesta.Trim();
                                }
                                else
                                {
                                    // Other failures are counted in the Error_02 file, one "1|"
                                    // per failure. Only the 99 marker written below stops later
                                    // sends.
                                    string namePoferr2 = "Error_02_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                                    // The counter shares the prefix+id suffix of the other
                                    // markers. A reply with codigo_error "0" leaves an existing
                                    // counter in place, so earlier failures still count toward the
                                    // limit.
                                    string pathH2 = rutaC + @"\" + namePoferr2;


                                    // The first failure creates the file and returns the API reply
                                    // unchanged. The limit test runs only from the second failure
                                    // on.
                                    if (!System.IO.File.Exists(pathH2))
                                    {
                                        // CreateText starts the counter only when none exists, so
                                        // a counter deleted by hand restarts the count at 1.
                                        using (StreamWriter writer = System.IO.File.CreateText(pathH2))
                                        {
                                            // The first failure writes "1|" without a line break.
                                            // The append below adds a line break after each later
                                            // entry, and the count strips line breaks before it
                                            // splits on '|'.
                                            writer.Write("1|");
                                        }
                                    }
                                    else
                                    {

                                        using (StreamWriter writera = System.IO.File.AppendText(pathH2))
                                        {
                                            // WriteLine adds a line break after the entry. After
                                            // the second failure the file holds "1|1|" plus a line
                                            // break, which counts as 2 once the breaks are
                                            // removed.
                                            writera.WriteLine("1|");
                                        }
                                        // The file is read back after the append has been closed,
                                        // so the count includes the entry just written.
                                        string textoErr2 = System.IO.File.ReadAllText(pathH2);
                                        string textoErr3 = textoErr2.Replace("\r\n", "").Replace("\n", "").Replace("\r", "");
                                        string[] tt1 = textoErr3.Split('|');
                                        // The count is the number of '|' separators, so it equals
                                        // the number of failures so far. For example, after three
                                        // failures the text is "1|1|1|", which splits into 4
                                        // pieces, giving a count of 3.
                                        int countsev2 = tt1.Length - 1;
                                        // The sixth failure (a count of 6) passes the limit. The
                                        // counter file is deleted, the 99 marker is written, and
                                        // control code 99 is returned from then on.
                                        if (countsev2 > 5)
                                        {
                                            // The counter is deleted only when the limit is
                                            // passed. Below the limit the API reply is returned
                                            // unchanged, and the counter keeps growing across
                                            // calls and days.
                                            System.IO.File.Delete(pathH2);
                                            namePoferr99 = "Error_99_Factura_" + prefijou.Trim() + id_unico.Trim() + ".txt";
                                            pathH99 = rutaC + @"\" + namePoferr99;
                                            // Once this file exists, the top of the method returns
                                            // code 99 on every call, before the waiting and
                                            // processed markers are looked at.
                                            using (var writer100 = System.IO.File.CreateText(pathH99))
                                            {
                                                writer100.Write("Excedio intentos");
                                            }
                                            Registro_Error error = new Registro_Error();

                                            error.codigo_error = "99";
                                            error.descripcion_error = "Excedio intentos Factura_" + prefijou.Trim() + id_unico.Trim() + " Control belritro.dll";
                                            error.resultado = new Resultado[1];
                                            error.resultado[0] = new Resultado();
                                            error.resultado[0].propiedad = "";
                                            error.resultado[0].descripcion = "";
                                            json_respuesta = JsonConvert.SerializeObject(error, Newtonsoft.Json.Formatting.None);
                                            json_respuesta = json_respuesta.Trim();
                                        }

                                    }
                                }
                            }
                        }
                    }
                }



            }
            // Every path returns json_respuesta. It holds a control JSON built here, the raw body of the API
            // reply, or an empty string when the request threw before any reply was read.
            return json_respuesta;
        }

    }
}
