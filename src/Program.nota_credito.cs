/*
 * Builds one credit-note request from pipe-delimited parameter strings, serializes it with
 * Json.NET, posts it with RestSharp as a multipart form to urlp, and returns the response body.
 * Most data parameters hold "N/A" to skip a section or name=value pairs separated by '|', with ';'
 * separating repeated records such as taxes, notes and items. Some sections depend on others:
 * notas is parsed only with encabezado, and nombre and the two RUT lists only with
 * informacion_adquiriente. Per-item taxes are paired with detalle_factura items by position.
 * Conversion failures are appended to log.txt and parsing continues, but some malformed segments
 * throw out of the method.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using RestSharp;

namespace belritro
{
    public partial class Program
    {
        /// <summary>
        /// urlp is the endpoint and token the bearer credential. documento_obligado is sent as its
        /// own form field, not inside the JSON. The other strings each feed one section of the
        /// tree. Each section parameter is compared with "N/A" before use, so a null argument
        /// passes that check and then fails at Split. The return value is the raw response content,
        /// or "" when the request step throws.
        /// </summary>
        public string nota_credito(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre, string detalle_factura, string impuestos_detalle, string impuestos, string valnc, string generalidades, string informacion_factura, string resp_calidades_atributos, string usuario_aduanero)
        {
            // The credit-note array has exactly one slot, and every section below writes into
            // index 0. Callers therefore get one credit note per call, however many records the
            // input strings hold.
            Datanc facturacion = new Datanc
            {
                generalidades = new Generalidades(),
                nota_credito = new Nota_Credito[1]
            };
            // These sub-objects are created before any parsing, so the sections below can assign
            // fields without null checks. A section passed as "N/A" still serializes as an object
            // with default fields, not as null. Impuestos, detalle_factura and nombre are not
            // created here, so they stay null unless their own input is given.
            facturacion.nota_credito[0] = new Nota_Credito();
            facturacion.nota_credito[0].valor_nota_credito = new Valor_Nota_Credito();
            facturacion.nota_credito[0].encabezado = new EncabezadoNC();
            facturacion.nota_credito[0].informacion_adquiriente = new Informacion_Adquiriente();
            facturacion.nota_credito[0].informacion_adquiriente.RUT = new rut();
            facturacion.nota_credito[0].informacion_factura = new Informacion_Factura();

            // The notification object and the two coordinate objects must exist before the loop,
            // because keys such as rg_px_qr_x and asunto assign into them directly. Coordinates
            // are stored as raw text, with no numeric check.
            facturacion.generalidades.notificacion = new Notificacion();
            facturacion.generalidades.rg_px_cufe = new Rg_coordenadas();
            facturacion.generalidades.rg_px_qr = new Rg_coordenadas();
            // Json stays "" until the serialization step near the end. Nothing reads it before
            // then.
            string json = "";
            #region generalidades
            // The sentinel match is exact and case-sensitive, so "n/a" or " N/A" is treated as
            // data. When the comparison succeeds, generalidades keeps only what the constructor
            // gave it plus the three sub-objects created above.
            if (generalidades != "N/A")
            {
                string[] generalidad = generalidades.Split('|');
                // The bound Length - 1 skips the last segment, so the list must end with '|'. For
                // example, "version=1|rg_tipo=X|" splits into three segments, the last one empty,
                // and both pairs are read. Without the trailing '|', rg_tipo=X would be the last
                // segment and would be silently dropped.
                for (int i = 0; i < generalidad.Length - 1; i++)
                {

                    // Only par_generalidades[0] and par_generalidades[1] are used. A value that itself holds '=' is cut at
                    // its first '='. A segment with no '=' makes par_generalidades[1] throw IndexOutOfRange,
                    // and for keys outside a try block this aborts the whole method.
                    string[] par_generalidades = generalidad[i].Split('=');
                    // Keys are matched exactly and case-sensitively, and a key matching none of
                    // these branches is ignored. If a key appears twice, the later segment
                    // overwrites the earlier one because each branch simply assigns.
                    if (par_generalidades[0] == "version")
                    {
                        // A value of "N/A" leaves version untouched. Rg_tipo, rg_base_64,
                        // notificacion_correo_obligado and con_copia are set to "" for "N/A"
                        // instead. The other keys here behave like version, so "N/A" and a missing
                        // key give the same result.
                        if (par_generalidades[1] != "N/A")
                        {
                            // A non-numeric version, or one outside the Int32 range, is logged and
                            // leaves version at its default, as "N/A" does.
                            try
                            {
                                // Convert.ToInt32 on a string parses with the current culture and
                                // integer style, which allows surrounding whitespace and a sign. A
                                // value such as "1.0" throws FormatException and "99999999999"
                                // throws OverflowException, and both are caught below.
                                facturacion.generalidades.version = Convert.ToInt32(par_generalidades[1]);
                            }
                            catch (Exception xe)
                            {
                                // Each failure opens log.txt in append mode, relative to the
                                // process's working directory, and creates it if it is missing.
                                // The using block closes the file after one line, so earlier
                                // entries survive a later crash. The full exception text,
                                // including its stack trace, follows the field name.
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.version -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "identificador_transmision")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // The transmission identifier is copied as text without trimming
                                // or validation. Surrounding spaces in the input therefore reach
                                // the JSON unchanged.
                                facturacion.generalidades.identificador_transmision = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.identificador_transmision -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "rg_tipo")
                    {
                        // For "N/A", rg_tipo becomes an empty string rather than staying unset, so
                        // the JSON carries "" for this field.
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.rg_tipo = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_tipo -" + xe);
                                }
                            }
                        }
                        else { facturacion.generalidades.rg_tipo = ""; }
                    }
                    else if (par_generalidades[0] == "rg_base_64")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // The value goes through the base64 helper and its result is
                                // stored. If the helper throws, the error is logged and rg_base_64
                                // keeps its previous value. Only an explicit "N/A" sets it to "".
                                facturacion.generalidades.rg_base_64 = base64(par_generalidades[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_base_64 -" + xe);
                                }
                            }
                        }
                        else
                            facturacion.generalidades.rg_base_64 = "";
                    }
                    else if (par_generalidades[0] == "rg_px_qr_x")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // The QR x, y and size values are written into the rg_px_qr object
                                // created at the top. Because they stay strings, a non-numeric
                                // coordinate is accepted here and is not logged.
                                facturacion.generalidades.rg_px_qr.x = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_qr -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "rg_px_qr_y")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.rg_px_qr.y = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_qr.y -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "rg_px_qr_size")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.rg_px_qr.size = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_qr.size -" + xe);
                                }
                            }
                        }
                    }

                    else if (par_generalidades[0] == "rg_px_cufe_x")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // The CUFE coordinates use the same pattern as the QR ones but
                                // target rg_px_cufe. The two coordinate sets are independent, so
                                // giving one does not fill in the other.
                                facturacion.generalidades.rg_px_cufe.x = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_cufe.x -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "rg_px_cufe_y")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.rg_px_cufe.y = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_cufe.y -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "rg_px_cufe_size")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.rg_px_cufe.size = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.rg_px_cufe.size -" + xe);
                                }
                            }
                        }
                    }



                    else if (par_generalidades[0] == "notificacion_es_automatico")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // Es_automatico is stored as the text sent, not converted to a
                                // boolean. "true", "1" and "si" all pass through unchanged.
                                facturacion.generalidades.notificacion.es_automatico = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.notificacion_es_automatico -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "notificacion_correo_obligado")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // For "N/A", the mail address becomes "" rather than staying
                                // unset. An absent key still leaves it at its default.
                                facturacion.generalidades.notificacion.correo_obligado = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.notificacion_correo_obligado -" + xe);
                                }
                            }
                        }
                        else
                            facturacion.generalidades.notificacion.correo_obligado = "";
                    }
                    else if (par_generalidades[0] == "asunto")
                    {
                        // This key is plain "asunto", without the "notificacion_" prefix the first
                        // two notification keys use, yet it writes into notificacion. Callers must
                        // send "asunto" and "con_copia" bare, or the branch never matches.
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                facturacion.generalidades.notificacion.asunto = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.notificacion.asunto -" + xe);
                                }
                            }
                        }
                    }
                    else if (par_generalidades[0] == "con_copia")
                    {
                        if (par_generalidades[1] != "N/A")
                        {
                            try
                            {
                                // Con_copia holds the whole value after the first '='. A list of
                                // several addresses must therefore use a separator other than '|'
                                // and '=', since those split the input first.
                                facturacion.generalidades.notificacion.con_copia = par_generalidades[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito generalidades.notificacion.con_copia -" + xe);
                                }
                            }
                        }
                        else
                            facturacion.generalidades.notificacion.con_copia = "";
                    }
                }
            }
            #endregion

            #region ValNotaCredito
            // The credit-note totals follow the same trailing '|' rule as generalidades. For
            // "N/A", each of the seven keys here is set to "", so an explicit "N/A" and an absent
            // key can serialize differently.
            if (valnc != "N/A")
            {
                string[] valores = valnc.Split('|');

                for (int i = 0; i < valores.Length - 1; i++)
                {
                    // The second element is read only after a key has matched. A segment with an
                    // unknown key and no '=' is therefore skipped harmlessly, while a known key
                    // written without '=' throws IndexOutOfRangeException outside any try.
                    string[] par_valnc = valores[i].Split('=');
                    if (par_valnc[0] == "valor_base")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                // Amounts stay strings, so decimal separators and digit counts
                                // pass to the JSON exactly as sent. Nothing here rounds or
                                // reformats them.
                                facturacion.nota_credito[0].valor_nota_credito.valor_base = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_base -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_base = ""; }
                    }
                    else if (par_valnc[0] == "valor_base_calculo_impuestos")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_base_calculo_impuestos -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_base_calculo_impuestos = ""; }
                    }
                    else if (par_valnc[0] == "valor_total_impuesto_1")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_1 -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_1 = ""; }
                    }
                    else if (par_valnc[0] == "valor_total_impuesto_2")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_2 = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_2 -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_2 = ""; }
                    }
                    else if (par_valnc[0] == "valor_total_impuesto_3")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_3 = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_3 -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_3 = ""; }
                    }
                    else if (par_valnc[0] == "valor_total_impuesto_4")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_4 = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.valor_total_impuesto_4 -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.valor_total_impuesto_4 = ""; }
                    }
                    else if (par_valnc[0] == "total_nota_credito")
                    {
                        if (par_valnc[1] != "N/A")
                        {
                            try
                            {
                                // The total is taken as sent. Nothing in this method derives it
                                // from valor_base or the four tax totals, so inconsistent figures
                                // go out unchanged.
                                facturacion.nota_credito[0].valor_nota_credito.total_nota_credito = par_valnc[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito valor_nota_credito.total_nota_credito -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].valor_nota_credito.total_nota_credito = ""; }
                    }
                }
            }
            #endregion

            #region### Impuestos
            // The tax list has two levels: ';' ends each tax entry and '|' separates its fields.
            // For example,
            // "codigo_impuesto=1|porcentaje_impuesto=19;codigo_impuesto=4|porcentaje_impuesto=8;"
            // splits into three pieces and yields two Impuestos.
            if (impuestos != "N/A")
            {
                string[] Impuesto = impuestos.Split(';');
                // The array size is Length - 1, so every entry must end with ';'. A single entry
                // without ';' gives an empty array. "" also gives an empty array, while "N/A"
                // leaves impuestos null in the JSON.
                facturacion.nota_credito[0].impuestos = new Impuestos[Impuesto.Length - 1];
                for (int i = 0; i < Impuesto.Length - 1; i++)
                {
                    // Each entry gets a fresh object. A field that is missing from its segment
                    // list stays at the type's default rather than inheriting the previous entry's
                    // value.
                    facturacion.nota_credito[0].impuestos[i] = new Impuestos();
                    string[] campos_impuestos = Impuesto[i].Split('|');
                    // Unlike the outer lists, this loop covers every '|' segment, so an entry
                    // needs no trailing '|'. A trailing '|' gives an empty last segment, and its
                    // Split('=') has no par_impuesto[1].
                    for (int i3 = 0; i3 < campos_impuestos.Length; i3++)
                    {
                        string[] par_impuesto = campos_impuestos[i3].Split('=');
                        // Reading par_impuesto[1] here is outside the try. A segment that lacks '='
                        // throws out of the method instead of being logged.
                        if (par_impuesto[0] == "codigo_impuesto")
                        {
                            if (par_impuesto[1] != "N/A")
                            {
                                try
                                {
                                    // For "N/A", the tax code becomes 0. Text that is not an
                                    // integer is logged and leaves the code at its default, which
                                    // gives the same 0 only if the type declares no other initial
                                    // value.
                                    facturacion.nota_credito[0].impuestos[i].codigo_impuesto = Convert.ToInt32(par_impuesto[1]);
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito impuestos.codigo_impuesto -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].impuestos[i].codigo_impuesto = 0;
                            }
                        }
                        else if (par_impuesto[0] == "porcentaje_impuesto")
                        {
                            if (par_impuesto[1] != "N/A")
                            {
                                try
                                {
                                    // Percentages are kept as text, so "19" and "19.00" reach the
                                    // JSON as sent.
                                    facturacion.nota_credito[0].impuestos[i].porcentaje_impuesto = par_impuesto[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito impuestos.porcentaje_impuesto -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].impuestos[i].porcentaje_impuesto = "";
                            }
                        }
                        else if (par_impuesto[0] == "valor_base_calculo_impuesto")
                        {
                            if (par_impuesto[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].impuestos[i].valor_base_calculo_impuesto = par_impuesto[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito impuestos.valor_base_calculo_impuesto -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].impuestos[i].valor_base_calculo_impuesto = "";
                            }
                        }
                        else if (par_impuesto[0] == "valor_total_impuesto")
                        {
                            if (par_impuesto[1] != "N/A")
                            {
                                try
                                {
                                    // Valor_total_impuesto is copied as text. It is not checked
                                    // against the base and the percentage of the same entry.
                                    facturacion.nota_credito[0].impuestos[i].valor_total_impuesto = par_impuesto[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito impuestos.valor_total_impuesto -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].impuestos[i].valor_total_impuesto = "";
                            }
                        }
                    }
                }
            }
            #endregion

            #region encabezado
            // encabezado
            if (encabezado != "N/A")
            {
                // Notes are read only when encabezado is given. If encabezado is "N/A", nota stays
                // null even when notas holds data.
                if (notas != "N/A")
                {
                    // Each note group must end with ';', and its '|'-separated items are
                    // name:value pairs. The ':' form differs from the '=' used by the other
                    // sections.
                    string[] registros_notas = notas.Split(';');
                    int tam = 1;
                    if (registros_notas.Length > 1)
                    {
                        tam = registros_notas.Length - 1;
                    }
                    else
                    {
                        tam = registros_notas.Length;
                    }
                    // nota always holds a single string, rewritten whole with every group's
                    // pairs gathered so far.
                    facturacion.nota_credito[0].encabezado.nota = new string[1];
                    facturacion.nota_credito[0].encabezado.nota[0] = "";
                    string cadena_a_concatenar = "";
                    // The bound Length - 1 drops a group that lacks a closing ';'. Notas "a:1"
                    // with no ';' therefore leaves nota[0] as "". With "a:1|b:2;c:3;", the first
                    // pass gives "{'a':'1','b':'2'}" and the second gives
                    // "{'a':'1','b':'2','c':'3'}".
                    for (int i4 = 0; i4 < registros_notas.Length - 1; i4++)
                    {
                        string[] campos_notas = registros_notas[i4].Split('|');

                        Cadena cad = new Cadena();
                        cad.Relleno = "";
                        facturacion.nota_credito[0].encabezado.nota[0] = "";
                        // Each pair is rendered as 'name':'value' with single quotes. The result
                        // is a brace-wrapped string built by hand; it is not JSON produced by the
                        // serializer, and it is stored as a plain string value.
                        string linea_auxiliar = "";
                        string totalconcatenado = "";
                        for (int i5 = 0; i5 < campos_notas.Length; i5++)
                        {
                            // An empty segment ends the group. For "a:1||b:2;", only 'a' is kept.
                            // A group that starts with '|' contributes no pairs at all.
                            if (campos_notas[i5] != "")
                            {
                                // A pair is split on its first ':', so a value may hold ':' (a
                                // time, for example). A segment with no ':' throws, and this is
                                // not caught.
                                string[] par_nota = campos_notas[i5].Split(new[] { ':' }, 2);

                                // Quotes inside a name or value are not escaped.
                                linea_auxiliar = "'" + par_nota[0] + "':'" + par_nota[1] + "'";
                                cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                            }
                            else
                            {
                                break;
                            }
                        }
                        Cadena cad15 = new Cadena();
                        // The trailing comma is removed before the braces are added. If the groups
                        // so far produced no pairs (their first segment is empty), cadena_a_concatenar is "" and
                        // gives "{}".
                        totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                        // Groups are split on ';' first, so a literal semicolon cannot survive
                        // inside a note. The token is turned back into ';' only after splitting.
                        // The replacement runs over the whole built string, names included.
                        facturacion.nota_credito[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                    }
                }
                else
                {
                    // When notas is "N/A" but encabezado is present, nota becomes a one-element
                    // array holding "". The header therefore carries a nota array either way.
                    int tam = 1;
                    facturacion.nota_credito[0].encabezado.nota = new string[tam];
                    OtrosNotas objnota = new OtrosNotas();
                    facturacion.nota_credito[0].encabezado.nota[0] = "";
                }

                // The header list is read only after the notes, and the loop bound skips the last
                // segment, so encabezado must end with '|'. The notes and header fields write to
                // different members, so their order does not affect the result.
                string[] campos_encabezado = encabezado.Split('|');
                for (int i2 = 0; i2 < campos_encabezado.Length - 1; i2++)
                {
                    string[] par_encabezado = campos_encabezado[i2].Split('=');
                    if (par_encabezado[0] == "id_nota_credito")
                    {
                        if (par_encabezado[1] != "N/A")
                        {
                            try
                            {
                                // For "N/A", the credit-note identifier becomes "" rather than
                                // staying unset. Like the other header strings, it is copied
                                // without validation.
                                facturacion.nota_credito[0].encabezado.id_nota_credito = par_encabezado[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito encabezado.id_nota_credito -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].encabezado.id_nota_credito = "";
                        }
                    }
                    else if (par_encabezado[0] == "fecha")
                    {
                        if (par_encabezado[1] != "N/A")
                        {
                            try
                            {
                                // The date and time are stored exactly as sent, with no parsing.
                                // Whatever format the caller uses reaches the JSON unchanged.
                                facturacion.nota_credito[0].encabezado.fecha = par_encabezado[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito encabezado.fecha -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].encabezado.fecha = "";
                        }
                    }
                    else if (par_encabezado[0] == "hora")
                    {
                        if (par_encabezado[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].encabezado.hora = par_encabezado[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito encabezado.hora -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].encabezado.hora = "";
                        }
                    }
                    else if (par_encabezado[0] == "moneda")
                    {
                        if (par_encabezado[1] != "N/A")
                        {
                            try
                            {
                                // The currency is free text, copied as given.
                                facturacion.nota_credito[0].encabezado.moneda = par_encabezado[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito encabezado.moneda -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].encabezado.moneda = "";
                        }
                    }
                    else if (par_encabezado[0] == "tipo_nota_credito")
                    {
                        if (par_encabezado[1] != "N/A")
                        {
                            try
                            {
                                // Tipo_nota_credito has three outcomes. A number is stored as is.
                                // "N/A" stores 2. Unparseable text is logged and the field is left
                                // unset, as it is when the key is absent.
                                facturacion.nota_credito[0].encabezado.tipo_nota_credito = Convert.ToInt32(par_encabezado[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito encabezado.tipo_nota_credito -" + xe);
                                }
                            }
                        }
                        else
                        {
                            // This fallback of 2 applies only to an explicit "N/A". A missing
                            // tipo_nota_credito key never reaches this branch.
                            facturacion.nota_credito[0].encabezado.tipo_nota_credito = 2;
                        }
                    }
                }

            }
            #endregion

            #region Informacion factura
            // Unlike encabezado, this loop reads every segment. A trailing '|' is optional here,
            // and the empty segment it produces matches no key and is skipped.
            if (informacion_factura != "N/A")
            {
                string[] campos_informacion_factura = informacion_factura.Split('|');

                for (int i = 0; i < campos_informacion_factura.Length; i++)
                {
                    string[] par_informacion_factura = campos_informacion_factura[i].Split('=');
                    if (par_informacion_factura[0] == "id_factura")
                    {
                        if (par_informacion_factura[1] != "N/A")
                        {
                            try
                            {
                                // The invoice identifier is copied as text, and "N/A" yields "".
                                // The same applies to codigo_unico_factura below.
                                facturacion.nota_credito[0].informacion_factura.id_factura = par_informacion_factura[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_factura.id_factura -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_factura.id_factura = "";
                        }
                    }
                    else if (par_informacion_factura[0] == "codigo_unico_factura")
                    {
                        if (par_informacion_factura[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_factura.codigo_unico_factura = par_informacion_factura[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_factura.codigo_unico_factura -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_factura.codigo_unico_factura = "";
                        }
                    }
                    else if (par_informacion_factura[0] == "fecha")
                    {
                        if (par_informacion_factura[1] != "N/A")
                        {
                            try
                            {
                                // These fecha and hora keys share names with the header's, but
                                // each section splits its own parameter. The two never clash, and
                                // each lands in its own object.
                                facturacion.nota_credito[0].informacion_factura.fecha = par_informacion_factura[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_factura.fecha -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_factura.fecha = "";
                        }
                    }
                    else if (par_informacion_factura[0] == "hora")
                    {
                        if (par_informacion_factura[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_factura.hora = par_informacion_factura[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacio_factura.hora -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_factura.hora = "";
                        }
                    }
                }
            }
            #endregion
            #region informacion adquiriente
            // Informacion_adquiriente gates three other parameters. When it is "N/A", nombre,
            // resp_calidades_atributos and usuario_aduanero are all ignored, whatever they hold.
            if (informacion_adquiriente != "N/A")
            {
                if (nombre != "N/A")
                {
                    // The Nombre object is created only in this branch, so with nombre "N/A" it
                    // serializes as null. RUT, by contrast, was created at the top.
                    facturacion.nota_credito[0].informacion_adquiriente.nombre = new Nombre();
                    string[] campos_nombre = nombre.Split('|');
                    // The name loop covers every segment, so a trailing '|' is optional. A company
                    // can send only razon_social and a person only the name parts, and the fields
                    // not sent stay at their defaults.
                    for (int i = 0; i < campos_nombre.Length; i++)
                    {
                        string[] par_nombre = campos_nombre[i].Split('=');
                        if (par_nombre[0] == "razon_social")
                        {
                            if (par_nombre[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].informacion_adquiriente.nombre.razon_social = par_nombre[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito informacion_adquiriente.nombre.razon_social -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.nombre.razon_social = "";
                            }
                        }
                        else if (par_nombre[0] == "primer_nombre")
                        {
                            if (par_nombre[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = par_nombre[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito informacion_adquiriente.nombre.primer_nombre -" + xe);
                                    }
                                }
                            }
                            else
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.nombre.primer_nombre = "";
                            }
                        }
                        else if (par_nombre[0] == "segundo_nombre")
                        {
                            if (par_nombre[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = par_nombre[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito informacion_adquiriente.nombre.segundo_nombre -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].informacion_adquiriente.nombre.segundo_nombre = ""; }
                        }
                        else if (par_nombre[0] == "apellido")
                        {
                            if (par_nombre[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].informacion_adquiriente.nombre.apellido = par_nombre[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito informacion_adquiriente.nombre.apellido -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].informacion_adquiriente.nombre.apellido = ""; }
                        }
                    }
                }

                // The acquirer's own fields use the Length - 1 bound, so this list must end with
                // '|', unlike nombre above.
                string[] campos_informacion_adquiriente = informacion_adquiriente.Split('|');
                for (int i = 0; i < campos_informacion_adquiriente.Length - 1; i++)
                {
                    string[] par_informacion_adquiriente = campos_informacion_adquiriente[i].Split('=');
                    if (par_informacion_adquiriente[0] == "tipo_contribuyente")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                // The three type codes are parsed as Int32, and "N/A" stores 0. A
                                // non-integer value is logged and the field is left at its
                                // default.
                                facturacion.nota_credito[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(par_informacion_adquiriente[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.tipo_contribuyente -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_adquiriente.tipo_contribuyente = 0;
                        }
                    }
                    else if (par_informacion_adquiriente[0] == "tipo_regimen")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(par_informacion_adquiriente[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.tipo_regimen -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_adquiriente.tipo_regimen = 0;
                        }
                    }
                    else if (par_informacion_adquiriente[0] == "tipo_identificacion")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(par_informacion_adquiriente[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.tipo_identificacion -" + xe);
                                }
                            }
                        }
                        else
                        {
                            facturacion.nota_credito[0].informacion_adquiriente.tipo_identificacion = 0;
                        }
                    }
                    else if (par_informacion_adquiriente[0] == "identificacion")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                // The identification number is parsed as Int64, so values longer
                                // than the Int32 range fit. A value with separators such as
                                // "123-4" throws FormatException, which is logged, and the field
                                // is left unset.
                                facturacion.nota_credito[0].informacion_adquiriente.identificacion = Convert.ToInt64(par_informacion_adquiriente[1]);
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.identificacion -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.identificacion = 0; }
                    }
                    else if (par_informacion_adquiriente[0] == "correo_electronico")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                // Contact and location fields are copied as text, and "N/A" stores
                                // "". An address that contains '=' keeps only the part before the
                                // first '='.
                                facturacion.nota_credito[0].informacion_adquiriente.correo_electronico = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.correo_electronico -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.correo_electronico = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "numero_movil")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.numero_movil = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.numero_movil -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.numero_movil = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "departamento")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.departamento = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.departamento -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.departamento = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "zona")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.zona = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.zona -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.zona = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "ciudad")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.ciudad = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.ciudad -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.ciudad = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "direccion")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.direccion = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.direccion -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.direccion = ""; }
                    }
                    else if (par_informacion_adquiriente[0] == "pais")
                    {
                        if (par_informacion_adquiriente[1] != "N/A")
                        {
                            try
                            {
                                facturacion.nota_credito[0].informacion_adquiriente.pais = par_informacion_adquiriente[1];
                            }
                            catch (Exception xe)
                            {
                                using (StreamWriter w = new StreamWriter("log.txt", true))
                                {
                                    w.WriteLine("Error nota_credito informacion_adquiriente.pais -" + xe);
                                }
                            }
                        }
                        else { facturacion.nota_credito[0].informacion_adquiriente.pais = ""; }
                    }
                }
                if (resp_calidades_atributos != "N/A")
                {
                    // This list holds bare values, not name=value pairs. For example, "A|B|" gives
                    // ["A","B"] and is stored as is.
                    string[] campos_resp_calidades_atributos = resp_calidades_atributos.Split('|');
                    // The array size is Length - 1, so the list must end with '|'. "A" alone gives
                    // an empty array, "" gives an empty array, and "N/A" leaves the RUT member
                    // null.
                    facturacion.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[campos_resp_calidades_atributos.Length - 1];
                    for (int i = 0; i < campos_resp_calidades_atributos.Length - 1; i++)
                    {
                        try
                        {
                            facturacion.nota_credito[0].informacion_adquiriente.RUT.resp_calidades_atributos[i] = campos_resp_calidades_atributos[i];
                        }
                        catch (Exception xe)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error nota_credito informacion_adquiriente.resp_calidades_atributos -" + xe);
                            }
                        }
                    }
                }
                if (usuario_aduanero != "N/A")
                {
                    // The same trailing '|' sizing rule as resp_calidades_atributos applies. Each
                    // segment is stored verbatim, with no trimming.
                    string[] campos_usuario_aduanero = usuario_aduanero.Split('|');
                    facturacion.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero = new string[campos_usuario_aduanero.Length - 1];
                    for (int i = 0; i < campos_usuario_aduanero.Length - 1; i++)
                    {
                        try
                        {
                            facturacion.nota_credito[0].informacion_adquiriente.RUT.usuario_aduanero[i] = campos_usuario_aduanero[i];
                        }
                        catch (Exception xe)
                        {
                            using (StreamWriter w = new StreamWriter("log.txt", true))
                            {
                                w.WriteLine("Error nota_credito informacion_adquiriente.usuario_aduanero -" + xe);
                            }
                        }
                    }
                }
            }
            #endregion
            #region detalle_factura
            // Items are ';'-terminated, and impuestos_detalle is split the same way and matched by
            // position: item d takes tax group d. An item with no group of its own ("N/A", or
            // fewer groups than items) gets an empty tax block.
            if (detalle_factura != "N/A")
            {
                // Items must end with ';' because the array is sized Length - 1. For example,
                // "numero_linea=1|cantidad=2;numero_linea=2|cantidad=1;" gives two items.
                string[] registros_detalle_factura = detalle_factura.Split(';');
                // Impuestos_detalle is split even when it is "N/A". The resulting single "N/A"
                // segment matches no key, so item 0 gets an empty tax object rather than an error.
                string[] registros_impuestos_detalle = impuestos_detalle.Split(';');
                facturacion.nota_credito[0].detalle_factura = new Detalle_FacturaNC[registros_detalle_factura.Length - 1];
                for (int d = 0; d < registros_detalle_factura.Length - 1; d++)
                {
                    #region 
                    // Each item gets its own tax object before its fields are read. Every item
                    // therefore serializes a tax block, filled only from its own group.
                    facturacion.nota_credito[0].detalle_factura[d] = new Detalle_FacturaNC();
                    facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle = new Impuestos_Detalle();
                    // The bounds check lets items outnumber tax groups without an exception. Extra
                    // groups beyond the item count are simply never read.
                    string[] campos_impuesto_detalle = (d < registros_impuestos_detalle.Length ? registros_impuestos_detalle[d] : "").Split('|');
                    for (int i = 0; i < campos_impuesto_detalle.Length; i++)
                    {
                        // Within one tax group, a repeated key overwrites the earlier one. Only
                        // one tax per item can be expressed, because impuestos_detalle is a single
                        // object, not an array.
                        string[] par_impuesto_detalle = campos_impuesto_detalle[i].Split('=');
                        if (par_impuesto_detalle[0] == "codigo_impuesto")
                        {
                            if (par_impuesto_detalle[1] != "N/A")
                            {
                                try
                                {
                                    // For "N/A", the code becomes 0. Text that does not parse is
                                    // logged and the field is left unset, as with the header tax
                                    // code.
                                    facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.codigo_impuesto = Convert.ToInt32(par_impuesto_detalle[1]);
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.codigo_impuesto -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.codigo_impuesto = 0; }

                        }
                        else if (par_impuesto_detalle[0] == "porcentaje_impuesto")
                        {
                            if (par_impuesto_detalle[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.porcentaje_impuesto = par_impuesto_detalle[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.porcentaje_impuesto -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.porcentaje_impuesto = ""; }

                        }
                        else if (par_impuesto_detalle[0] == "valor_base_impuesto")
                        {
                            // The per-item keys differ from the header-level tax keys: this
                            // section uses valor_base_impuesto and valor_impuesto, not
                            // valor_base_calculo_impuesto and valor_total_impuesto. Sending the
                            // header names here matches nothing.
                            if (par_impuesto_detalle[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.valor_base_impuesto = par_impuesto_detalle[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.valor_base_impuesto -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.valor_base_impuesto = ""; }
                        }
                        else if (par_impuesto_detalle[0] == "valor_impuesto")
                        {
                            if (par_impuesto_detalle[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.valor_impuesto = par_impuesto_detalle[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.impuestos_detalle.valor_impuesto -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].impuestos_detalle.valor_impuesto = ""; }

                        }
                    }
                    // The item fields are read after the item's tax group, but the two write to
                    // separate members, so the order has no effect on the result. Every segment is
                    // read, so a trailing '|' is optional.
                    string[] campos_detalle = registros_detalle_factura[d].Split('|');
                    #region elementos detalle factura 

                    


                    for (int i = 0; i < campos_detalle.Length; i++)
                    {
                        string[] par_detalle = campos_detalle[i].Split('=');
                        if (par_detalle[0] == "numero_linea")
                        {
                            if (par_detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The line number is parsed as Int32, and "N/A" stores 0.
                                    // Nothing here checks that line numbers are unique or
                                    // sequential across items.
                                    facturacion.nota_credito[0].detalle_factura[d].numero_linea = Convert.ToInt32(par_detalle[1]);
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.numero_linea -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].numero_linea = 0; }
                        }
                        else if (par_detalle[0] == "cantidad")
                        {
                            if (par_detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The quantity is an Int32 parsed with integer style. A
                                    // fractional value such as "2.5" throws FormatException, is
                                    // logged, and leaves cantidad at its default.
                                    facturacion.nota_credito[0].detalle_factura[d].cantidad = Convert.ToInt32(par_detalle[1]);
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.cantidad -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].cantidad = 0; }
                        }
                        else if (par_detalle[0] == "valor_unitario")
                        {
                            if (par_detalle[1] != "N/A")
                            {
                                try
                                {
                                    facturacion.nota_credito[0].detalle_factura[d].valor_unitario = par_detalle[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.valor_unitario -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].valor_unitario = ""; }
                        }
                        else if (par_detalle[0] == "descripcion")
                        {
                            if (par_detalle[1] != "N/A")
                            {
                                try
                                {
                                    string descrip = par_detalle[1];
                                    // A literal '|' or '=' would have split the field earlier, so
                                    // the description carries tokens that are expanded only now.
                                    // The replacements run in order. "A<salto>B" becomes "A \r\n
                                    // B", and "X<intercalado>Y" becomes "X ~|~ Y". The earlier
                                    // outputs contain no "~*~", so the last replacement cannot
                                    // rewrite them.
                                    facturacion.nota_credito[0].detalle_factura[d].descripcion = descrip.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");

                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.descripcion -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].descripcion = ""; }
                        }
                        else if (par_detalle[0] == "valor_total_detalle")
                        {
                            if (par_detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The line total is copied as text. It is not computed from
                                    // cantidad and valor_unitario.
                                    facturacion.nota_credito[0].detalle_factura[d].valor_total_detalle = par_detalle[1];
                                }
                                catch (Exception xe)
                                {
                                    using (StreamWriter w = new StreamWriter("log.txt", true))
                                    {
                                        w.WriteLine("Error nota_credito detalle_factura.valor_total_detalle -" + xe);
                                    }
                                }
                            }
                            else { facturacion.nota_credito[0].detalle_factura[d].valor_total_detalle = ""; }
                        }
                    }
                    #endregion
                    #endregion
                }
            }
            #endregion

            #region POST Nota Credito
            // All sections are finished before serialization. The JSON reflects every default and
            // "" normalisation applied above.
            // The whole tree is serialized, including fields never set by the parsing above. Unset
            // strings and arrays go out as null, and unset numbers go out as 0, depending on how
            // the types declare them.
            json = JsonConvert.SerializeObject(facturacion, Newtonsoft.Json.Formatting.None); json = json.Trim();
            // The token goes into the authorization header after the word Bearer. It is not
            // validated or trimmed here.
            string auth = " Bearer " + token;
            // The request is created without a resource path, so the POST goes to urlp exactly as
            // passed.
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            // The accept header asks for a JSON reply, but the reply is returned as raw text
            // without being parsed.
            request.AddHeader("accept", "application/json");
            request.AddHeader("authorization", auth);
            // The multipart body is a fixed template with two placeholder words. Each delimiter
            // line is "--" followed by the boundary declared below, which gives six leading
            // dashes, and the final delimiter also ends with "--".
            string datax = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";
            // String.Replace does not rescan the text it inserts. The single "factura" in the
            // template is therefore swapped for the JSON once, even though the JSON itself
            // contains words such as detalle_factura. The document placeholder is replaced
            // afterwards.
            string datax1 = datax.Replace("factura", json).Replace("documentoobligado", documento_obligado);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the
            // Content-Type. The boundary in that name must match the delimiter lines in datax1, or
            // the server cannot split the two form fields.
            request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", datax1, ParameterType.RequestBody);
            string respuesta = "";
            try
            {
                // The HTTP status code is not inspected. An error reply from the server still
                // returns its body to the caller as if it had succeeded.
                IRestResponse response = client.Execute(request);
                respuesta = response.Content.ToString();
            }
            catch (Exception e)
            {
                // Exceptions from the send step are appended as plain text to this file in the
                // working directory, separate from the parsing log.
                string path = "ErrorDll.json";
                using (StreamWriter writer = new StreamWriter(path, true))
                    writer.WriteLine(e);
                // The same exception is also printed to the console, and respuesta stays "".
                Console.WriteLine("{0} Exception caught.", e);
            }
            #endregion
            // The caller receives either the server's response body or "", and must tell success
            // from failure by inspecting that text.
            return respuesta;
        }
    }
}
