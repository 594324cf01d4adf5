/*
 * Turns twenty text arguments into one contingency invoice object graph and sends it to a web
 * service. Each argument is split on its own separators: '|' between fields, ';' between repeated
 * groups, '!' between withholdings of one line and ':' inside notes. The pieces are matched by key
 * onto Datafco.facturas[0] and Datafco.generalidades, which are created up front so every section
 * can write straight into them. The filled graph is serialized by Json.NET and placed in a
 * hand-built multipart body with documento_obligado and, when testid is not empty, a testSetId
 * part. That body is posted through RestSharp with a bearer header. Field failures go to log.txt
 * and parsing continues, request failures go to ErrorDll.json, and every serialized invoice is
 * appended to json.txt.
 */
using System;
using System.IO;

using RestSharp;
using Newtonsoft.Json;

namespace belritro
{

    public partial class Program
    {
        /// <summary>
        /// Builds one contingency invoice from delimited text and posts it as multipart form data.
        /// Most arguments are "key=value" pieces joined by '|'. The list arguments (recargos,
        /// retenciones, descuentos, impuestos, detalle_factura, notas) hold several such groups
        /// joined by ';'. Passing the exact text "N/A" skips a section. Returns the raw response
        /// body, or "" when the request throws.
        /// </summary>
        public string factura_contingenciavp(string urlp, string token, string documento_obligado, string encabezado, string notas, string informacion_adquiriente, string nombre,
                            string detalle_factura, string descuentos, string retenciones, string recargos, string retenciones_detalle,
                            string impuestos, string valor_factura, string generalidades, string resp_calidades_atributos, string usuario_aduanero, string testid, string informacion_factura_contingencia, string cambio_de_moneda)
        {

            // Any test set id other than "" sends the invoice to the fixed test endpoint, so the
            // caller's urlp is ignored in that case. The same check decides below whether a
            // testSetId part is added to the body.
            if (testid != "")
            {

                // urlServicio receives the fixed test address, and its result replaces urlp. The
                // RestClient created near the end therefore targets that result and not anything
                // the caller passed.
                urlp = urlServicio("https://servicios-habilitacion.belritro.example/api/vp/factura_nacional");

            }

            // Every nested object is created before parsing starts, so each section below can
            // assign fields straight away. Those objects are also serialized when their input is
            // "N/A".
            Datafco datafco = new Datafco();
            // generalidades must exist before notificacion, integrador and the two coordinate
            // objects are attached to it. Assigning through a null generalidades would throw
            // NullReferenceException before any parsing starts.
            datafco.generalidades = new Generalidadesvp();
            // The array always has exactly one element. Every section below writes through
            // facturas[0], and no argument can add a second invoice.
            datafco.facturas = new Factcont[1];
            // new Factcont[1] holds a null element, so this object must be created before any of
            // the nested objects below are assigned to it.
            datafco.facturas[0] = new Factcont();
            // When valor_factura is "N/A", this empty totals object is what gets serialized.
            // Otherwise the totals section throws it away and builds a new one.
            datafco.facturas[0].valor_factura = new Valor_Facturavp();
            // The header section also builds a fresh Encabezadovp, so this instance is only sent
            // when encabezado is "N/A". In that case nothing below assigns nota or any header
            // field.
            datafco.facturas[0].encabezado = new Encabezadovp();
            // Both branches of the currency section write into this object, so it is populated on
            // every call before serialization.
            datafco.facturas[0].cambio_de_moneda = new Cambio_De_Monedavp();
            // The buyer object is created unconditionally and is serialized even when
            // informacion_adquiriente is "N/A". In that case none of its fields are assigned in
            // this method.
            datafco.facturas[0].informacion_adquiriente = new Informacion_Adquirientevp();
            // RUT has to exist before the buyer section assigns resp_calidades_atributos and
            // usuario_aduanero. When informacion_adquiriente is "N/A", those two arrays are never
            // assigned.
            datafco.facturas[0].informacion_adquiriente.RUT = new rut();
            // The notificacion and integrador created here are replaced in the generalidades
            // section when that argument is given. They reach the JSON only when generalidades is
            // "N/A".
            datafco.generalidades.notificacion = new Notificacion();
            // With generalidades set to "N/A", this integrador is serialized empty, because no
            // other code in this method writes to it.
            datafco.generalidades.integrador = new Integrador();
            // rg_px_cufe and rg_px_qr are two separate Rg_coordenadas instances, so x, y and size
            // set for one never affect the other. Unlike integrador and notificacion, they are not
            // recreated later.
            datafco.generalidades.rg_px_cufe = new Rg_coordenadas();
            datafco.generalidades.rg_px_qr = new Rg_coordenadas();
            // The contingency section below fills this object. With "N/A" it is serialized with
            // whatever defaults its class provides.
            datafco.facturas[0].informacion_factura_contingencia = new Informacion_Factura_Contingencia();

            // Only the pieces before the last '|' are read, so the input must end with '|'. For
            // example, "codigo=USD|fecha_cambio=2020-01-01|valor_base_trm=3800|" gives three
            // fields. Any text after the final '|' is dropped.
            if (cambio_de_moneda != "N/A")
            {
                // Split with no options keeps empty pieces. For example, "codigo=USD||" yields
                // three pieces with an empty one in the middle. An empty piece splits into a
                // single "" and matches no key.
                string[] arraycadena = cambio_de_moneda.Split('|');
                for (int k = 0; k < arraycadena.Length - 1; k++)
                {
                    // Each piece must contain '='. A recognised key with no '=' has no index 1 and
                    // throws, and nothing here catches it. A value is cut at its next '=', because
                    // only index 1 is kept.
                    string[] detalle2 = arraycadena[k].Split('=');
                    // Keys are compared exactly and are case-sensitive. Unknown keys are ignored
                    // without logging. A key given twice keeps the value from its last occurrence,
                    // because each match simply overwrites the field.
                    if (detalle2[0] == "codigo")
                    {
                        // Currency values are stored as text with no format check. An empty value
                        // such as "codigo=" stores "", and the COP fallback used for "N/A" is not
                        // applied.
                        datafco.facturas[0].cambio_de_moneda.codigo = detalle2[1];
                    }
                    else if (detalle2[0] == "fecha_cambio")
                    {
                        // fecha_cambio is copied as given. It is not checked against the
                        // yyyy-MM-dd layout that the fallback branch produces, so any date format
                        // the caller uses is sent unchanged.
                        datafco.facturas[0].cambio_de_moneda.fecha_cambio = detalle2[1];
                    }
                    else if (detalle2[0] == "valor_base_trm")
                    {
                        // valor_base_trm stays text, and its decimal mark is whatever the caller
                        // wrote. No SeparadorDecimal swap happens here, unlike the line quantity
                        // later.
                        datafco.facturas[0].cambio_de_moneda.valor_base_trm = detalle2[1];
                    }
                }
            }
            else
            {
                // When no currency is given, the invoice is sent as COP with a base rate of
                // "0.00", dated today in yyyy-MM-dd format using the local clock.
                datafco.facturas[0].cambio_de_moneda.codigo = "COP";
                // The base rate is the string "0.00" and not a number, which matches the text that
                // the parsing branch assigns to the same field.
                datafco.facturas[0].cambio_de_moneda.valor_base_trm = "0.00";
                // DateTime.Now is local time, not UTC, so the fallback date follows the machine's
                // time zone.
                DateTime myDateTime = DateTime.Now;
                // The date is taken when the call runs, so two calls on either side of local
                // midnight give different fecha_cambio values for the same input.
                datafco.facturas[0].cambio_de_moneda.fecha_cambio = myDateTime.ToString("yyyy-MM-dd"); ;
            }

            // This section has no try blocks. A recognised key written without '=' throws
            // IndexOutOfRangeException out of the method, and no request is sent.
            if (informacion_factura_contingencia != "N/A")
            {
                // Unlike the currency loop, this loop reads every piece, including the one after
                // the last '|'. A trailing empty piece matches no key and is skipped.
                string[] arraycadena = informacion_factura_contingencia.Split('|');
                for (int k = 0; k < arraycadena.Length; k++)
                {
                    // For "id_factura_contingencia=FC1|copia_factura=1", the two pieces give
                    // ["id_factura_contingencia","FC1"] and ["copia_factura","1"], and two fields
                    // are set. A trailing '|' would only add an empty piece that matches nothing.
                    string[] detalle2 = arraycadena[k].Split('=');
                    if (detalle2[0] == "id_factura_contingencia")
                    {
                        // Values are stored verbatim, including any spaces around them, because
                        // nothing in this method trims the pieces.
                        datafco.facturas[0].informacion_factura_contingencia.id_factura_contingencia = detalle2[1];
                    }
                    else if (detalle2[0] == "copia_factura")
                    {
                        // copia_factura is kept as text. Nothing here reads it as a flag or a
                        // number.
                        datafco.facturas[0].informacion_factura_contingencia.copia_factura = detalle2[1];
                    }
                    else if (detalle2[0] == "fecha_contingencia")
                    {
                        // fecha_contingencia is not parsed, so its format is whatever the caller
                        // supplies.
                        datafco.facturas[0].informacion_factura_contingencia.fecha_contingencia = detalle2[1];
                    }
                    else if (detalle2[0] == "tipo_contingencia")
                    {
                        // tipo_contingencia and codigo_tipo_contingencia are independent strings,
                        // and nothing here checks that they agree with each other.
                        datafco.facturas[0].informacion_factura_contingencia.tipo_contingencia = detalle2[1];
                    }
                    else if (detalle2[0] == "codigo_tipo_contingencia")
                    {
                        datafco.facturas[0].informacion_factura_contingencia.codigo_tipo_contingencia = detalle2[1];
                    }
                }
            }
            // Each charge is one ';'-terminated group. The array has one slot fewer than the split
            // result, because the text after the final ';' is not treated as a group. For example,
            // "a=1|;b=2|;" splits into three parts and gives two charges. Input with no ';' at all
            // gives an empty array.
            if (recargos != "N/A")
            {
                // Groups are split only on ';', so a ';' inside a value starts a new group. That
                // character cannot be carried in a charge value.
                string[] criterios = recargos.Split(';');
                datafco.facturas[0].recargos = new Recargos[criterios.Length - 1];
                // For an empty recargos (an empty string, not "N/A"), Split returns one element
                // and the array has length 0. The loop never runs, so an empty charge list is
                // serialized.
                for (int p = 0; p < criterios.Length - 1; p++)
                {
                    // Each group gets its own Recargos before its pieces are read. A key left out
                    // of a group keeps that class's default and does not take the previous group's
                    // value.
                    datafco.facturas[0].recargos[p] = new Recargos();
                    // Inside a group every '|' piece is read, so the group needs no trailing '|'.
                    // "nombre_recargo=Flete|porcentaje_recargo=5" sets both fields.
                    string[] arraycadena = criterios[p].Split('|');
                    for (int k = 0; k < arraycadena.Length; k++)
                    {
                        string[] detalle2 = arraycadena[k].Split('=');
                        // A value of "N/A" leaves the field unset, so it is serialized as the
                        // class default.
                        if (detalle2[0] == "nombre_recargo")
                        {
                            // detalle2[1] is read here, outside the try that follows. A recognised
                            // key with no '=' throws IndexOutOfRangeException that this method
                            // does not catch. Only the assignment itself is inside the try.
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].recargos[p].nombre_recargo = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    // Failures are appended to log.txt in the process working
                                    // directory, and parsing continues with the next piece.
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        // Concatenating the exception calls its ToString. Each log
                                        // entry therefore holds a fixed label naming the section
                                        // and field, followed by the exception type, message and
                                        // stack trace.
                                        w.WriteLine("Error factura_contingencia - recargos nombre_recargo -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle2[0] == "porcentaje_recargo")
                        {
                            // The "N/A" test compares the whole value exactly. "n/a" or " N/A"
                            // with a space is stored as ordinary text and is not treated as a
                            // skip.
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    // porcentaje_recargo stays text, so "5", "5.0" and "5,0" all
                                    // pass through unchanged. No numeric check happens here.
                                    datafco.facturas[0].recargos[p].porcentaje_recargo = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    // The writer opens log.txt in append mode, relative to the
                                    // current working directory. The using block disposes it, so
                                    // the file is closed again after each entry.
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia   recargos porcentaje_recargo -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle2[0] == "valor_base_calculo_recargo")
                        {
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    // valor_base_calculo_recargo and valor_total_recargo are not
                                    // checked against each other or against porcentaje_recargo.
                                    // The amounts are taken as given.
                                    datafco.facturas[0].recargos[p].valor_base_calculo_recargo = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - recargos valor_base_calculo_recargo -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle2[0] == "valor_total_recargo")
                        {
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].recargos[p].valor_total_recargo = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - recargos valor_total_recargo -" + eee);
                                    }
                                }
                            }
                        }

                    }

                }
            }
            // Invoice-level withholdings use the same ';'-terminated group layout as charges, with
            // each group turned into a Retencion_Detalle.
            if (retenciones != "N/A")
            {
                // retenciones follows the same rules as recargos. Text after the last ';' is
                // ignored, and a string with no ';' gives an empty array instead of one
                // withholding.
                string[] criterios6 = retenciones.Split(';');
                datafco.facturas[0].retenciones = new Retencion_Detalle[criterios6.Length - 1];
                for (int p = 0; p < criterios6.Length - 1; p++)
                {
                    // This is the same Retencion_Detalle type used later for per-line
                    // withholdings, so both lists serialize with the same field names.
                    datafco.facturas[0].retenciones[p] = new Retencion_Detalle();
                    string[] arraycadena6 = criterios6[p].Split('|');
                    for (int k = 0; k < arraycadena6.Length; k++)
                    {
                        string[] detalle6 = arraycadena6[k].Split('=');
                        // This codigo belongs to the withholding. It is unrelated to the currency
                        // codigo parsed earlier, because each section splits only its own
                        // argument.
                        if (detalle6[0] == "codigo")
                        {
                            // There is no else branch here. "N/A" leaves codigo at its default,
                            // while the tax section below writes 0 for the same input.
                            if (detalle6[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToInt32 throws on non-numeric text. That failure is
                                    // logged and codigo keeps its default.
                                    datafco.facturas[0].retenciones[p].codigo = Convert.ToInt32(detalle6[1]);
                                }
                                catch (Exception eee)
                                {
                                    // The label written before the exception names both the
                                    // section and the field, which is the only way to tell in
                                    // log.txt which value failed.
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - retenciones codigo -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle6[0] == "porcentaje")
                        {
                            if (detalle6[1] != "N/A")
                            {
                                try
                                {
                                    // porcentaje, valor_base and valor_retenido are copied as
                                    // text. Only codigo is converted to a number in this section.
                                    datafco.facturas[0].retenciones[p].porcentaje = detalle6[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - retenciones porcentaje -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle6[0] == "valor_base")
                        {
                            if (detalle6[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].retenciones[p].valor_base = detalle6[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - retenciones valor_base -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle6[0] == "valor_retenido")
                        {
                            if (detalle6[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].retenciones[p].valor_retenido = detalle6[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - retenciones valor_retenido -" + eee);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Discounts follow the same ';'-terminated layout. codigo_descuento must be an
            // integer, and the other discount fields are passed on as text.
            if (descuentos != "N/A")
            {
                // Each ';'-terminated group becomes one Descuentos.
                // "codigo_descuento=1|valor_total_descuento=10|;" gives one discount with those
                // two fields set.
                string[] criterios2 = descuentos.Split(';');
                datafco.facturas[0].descuentos = new Descuentos[criterios2.Length - 1];
                for (int p = 0; p < criterios2.Length - 1; p++)
                {
                    // A new object is made for each group, so fields from an earlier discount
                    // never carry into the next one.
                    datafco.facturas[0].descuentos[p] = new Descuentos();
                    string[] arraycadena2 = criterios2[p].Split('|');
                    for (int k = 0; k < arraycadena2.Length; k++)
                    {
                        string[] detalle2 = arraycadena2[k].Split('=');
                        if (detalle2[0] == "codigo_descuento")
                        {
                            // "N/A" for codigo_descuento skips the conversion and leaves the field
                            // at its default. No 0 is written explicitly.
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToInt32 accepts surrounding spaces and a leading
                                    // sign, so " 12 " becomes 12. "12.5" throws FormatException
                                    // and "99999999999" throws OverflowException. Both are caught
                                    // below, and codigo_descuento keeps its default.
                                    datafco.facturas[0].descuentos[p].codigo_descuento = Convert.ToInt32(detalle2[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - descuentos codigo_descuento -" + eee);
                                    }
                                }
                            }

                        }
                        else if (detalle2[0] == "porcentaje_descuento")
                        {
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    // porcentaje_descuento is text. Its relation to
                                    // valor_base_calculo_descuento and valor_total_descuento is
                                    // neither computed nor checked here.
                                    datafco.facturas[0].descuentos[p].porcentaje_descuento = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - descuentos porcentaje_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle2[0] == "valor_base_calculo_descuento")
                        {
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].descuentos[p].valor_base_calculo_descuento = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - descuentos valor_base_calculo_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle2[0] == "valor_total_descuento")
                        {
                            if (detalle2[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].descuentos[p].valor_total_descuento = detalle2[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - descuentos valor_total_descuento -" + eee);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // New integrador and notificacion objects replace the ones made at the start. rg_px_qr
            // and rg_px_cufe are not replaced, so this input sets their coordinates on the objects
            // created earlier. Like the currency input, this one must end with '|', because its
            // last piece is skipped.
            if (generalidades != "N/A")
            {
                // With "N/A" this whole section is skipped, and the empty integrador and
                // notificacion objects made at the start are serialized instead.
                string[] arraycadena7 = generalidades.Split('|');
                datafco.generalidades.integrador = new Integrador();
                datafco.generalidades.notificacion = new Notificacion();
                // Because the last piece is skipped, "version=1|rg_tipo=N/A" sets only version.
                // The final rg_tipo piece is dropped unless a '|' follows it.
                for (int k = 0; k < arraycadena7.Length - 1; k++)
                {
                    string[] detalle7 = arraycadena7[k].Split('=');
                    // The generalidades keys use prefixes (integrador_, rg_px_qr_, rg_px_cufe_,
                    // notificacion_) to choose the nested object. The stored field name is the
                    // part after the prefix.
                    if (detalle7[0] == "integrador_tipo")
                    {
                        // integrador_tipo has no else branch, so "N/A" leaves tipo unset on the
                        // freshly created Integrador.
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.integrador.tipo = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generelidades integrador tipo -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "integrador_nombre")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.integrador.nombre = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generelidades integrador nombre -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "tipo_ambiente_dian")
                    {
                        // tipo_ambiente_dian has no else branch either. "N/A" skips it, and the
                        // field is serialized with its default.
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // tipo_ambiente_dian and version are parsed as integers. Text that
                                // does not parse is logged and the field keeps its default.
                                datafco.generalidades.tipo_ambiente_dian = Convert.ToInt32(detalle7[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generelidades tipo_ambiente_dian -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "version")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // version follows the same integer rule as tipo_ambiente_dian.
                                // "N/A" skips it and does not set it to 0.
                                datafco.generalidades.version = Convert.ToInt32(detalle7[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generelidades version -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "identificador_transmision")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // identificador_transmision is text, and "N/A" leaves it unset.
                                // rg_tipo and rg_base_64 instead receive "" for "N/A".
                                datafco.generalidades.identificador_transmision = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades identificador_transmision -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_tipo")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.rg_tipo = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_tipo -" + eee);
                                }
                            }
                        }
                        else
                        {
                            // For rg_tipo, "N/A" gives an explicit empty string rather than
                            // leaving the field unset.
                            datafco.generalidades.rg_tipo = "";
                        }

                    }
                    else if (detalle7[0] == "rg_base_64")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // The raw value goes through base64 before it is stored.
                                // rg_base_64 is set to "" only when the value is "N/A".
                                datafco.generalidades.rg_base_64 = base64(detalle7[1]);

                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_base_64 -" + eee);
                                }
                            }
                        }
                        else
                            datafco.generalidades.rg_base_64 = "";

                    }
                    else if (detalle7[0] == "rg_px_qr_x")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // Coordinates and sizes are stored as text, not numbers.
                                // "rg_px_qr_x=10" stores "10" in rg_px_qr.x.
                                datafco.generalidades.rg_px_qr.x = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_qr_x -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_px_qr_y")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.rg_px_qr.y = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_qr_y -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_px_qr_size")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.rg_px_qr.size = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_qr_size -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_px_cufe_x")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // The cufe coordinates go to the rg_px_cufe object. A misspelled
                                // prefix such as "rg_px_cuf_x" matches no key and is dropped
                                // without logging.
                                datafco.generalidades.rg_px_cufe.x = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_cufe_x -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_px_cufe_y")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.rg_px_cufe.y = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_cufe_y -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "rg_px_cufe_size")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.rg_px_cufe.size = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades rg_px_cufe_size -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "notificacion_es_automatico")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                // es_automatico is kept as text and not converted to a boolean, so
                                // whatever spelling the caller uses is sent as a string.
                                datafco.generalidades.notificacion.es_automatico = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades notificacion_es_automatico -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "notificacion_correo_obligado")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.notificacion.correo_obligado = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades notificacion_correo_obligado -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "asunto")
                    {
                        // asunto and con_copia are read without a notificacion_ prefix, yet they
                        // are stored on the notificacion object like the prefixed keys.
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.notificacion.asunto = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades asunto -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle7[0] == "con_copia")
                    {
                        if (detalle7[1] != "N/A")
                        {
                            try
                            {
                                datafco.generalidades.notificacion.con_copia = detalle7[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - generalidades con_copia -" + eee);
                                }
                            }
                        }
                        else
                        {
                            // For con_copia, "N/A" gives an empty string, while the other
                            // notification fields are left unset.
                            datafco.generalidades.notificacion.con_copia = "";

                        }
                    }
                }
            }
            // The totals object is recreated here, and its last '|'-piece is skipped, so the input
            // must end with '|'. From valor_base on, "N/A" stores "". For the first five keys,
            // "N/A" leaves the field unset.
            if (valor_factura != "N/A")
            {
                // Recreating the totals object discards the one made at the start. Any key missing
                // from valor_factura is serialized with the class default.
                datafco.facturas[0].valor_factura = new Valor_Facturavp();
                // For "valor_base=100|total_factura=119|", the split gives three pieces. The loop
                // reads the first two and drops the empty third.
                string[] detalle9 = valor_factura.Split('|');
                for (int i = 0; i < detalle9.Length - 1; i++)
                {
                    string[] detalle8 = detalle9[i].Split('=');
                    if (detalle8[0] == "valor_total_a_pagar")
                    {
                        // "valor_total_a_pagar=N/A|" therefore sends the class default for that
                        // field and not an empty string.
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                // All totals are copied as text. Nothing here adds up the taxes,
                                // withholdings or discounts parsed above to check them against
                                // these totals.
                                datafco.facturas[0].valor_factura.valor_total_a_pagar = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura  valor_total_a_pagar" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle8[0] == "valor_total_reteica")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_reteica = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura  valor_total_reteica" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle8[0] == "valor_total_retefuente")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_retefuente = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura  valor_total_retefuente" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle8[0] == "valor_total_reteiva")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_reteiva = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura  valor_total_reteiva" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle8[0] == "valor_base_mas_impuestos")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_base_mas_impuestos = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_base_mas_impuestos -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle8[0] == "valor_base")
                    {
                        // From this key on, "N/A" writes "" explicitly, so the JSON carries an
                        // empty string instead of the class default.
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_base = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_base -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_base = "";
                        }
                    }
                    else if (detalle8[0] == "valor_base_calculo_impuestos")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_base_calculo_impuestos = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_base_calculo_impuestos -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_base_calculo_impuestos = "";
                        }
                    }
                    else if (detalle8[0] == "valor_anticipo")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_anticipo = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_anticipo -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_anticipo = "";
                        }
                    }
                    else if (detalle8[0] == "valor_descuento_total")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_descuento_total = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_descuento_total -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_descuento_total = "";
                        }
                    }
                    else if (detalle8[0] == "valor_total_recargos")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_recargos = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_recargos -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_total_recargos = "";
                        }
                    }
                    else if (detalle8[0] == "valor_total_impuesto_1")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                // valor_total_impuesto_1 through valor_total_impuesto_4 are four
                                // fixed slots. Nothing here links them to the entries of the
                                // impuestos list.
                                datafco.facturas[0].valor_factura.valor_total_impuesto_1 = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_impuesto_1 -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_total_impuesto_1 = "";
                        }
                    }
                    else if (detalle8[0] == "valor_total_impuesto_2")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_impuesto_2 = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_impuesto_2 -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_total_impuesto_2 = "";
                        }
                    }
                    else if (detalle8[0] == "valor_total_impuesto_3")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_impuesto_3 = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_impuesto_3 -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_total_impuesto_3 = "";
                        }
                    }
                    else if (detalle8[0] == "valor_total_impuesto_4")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].valor_factura.valor_total_impuesto_4 = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_impuesto_4 -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.valor_total_impuesto_4 = "";
                        }
                    }
                    else if (detalle8[0] == "total_factura")
                    {
                        if (detalle8[1] != "N/A")
                        {
                            try
                            {
                                // total_factura is copied as given. It is not derived from
                                // valor_base or the tax slots.
                                datafco.facturas[0].valor_factura.total_factura = detalle8[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura total_factura -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].valor_factura.total_factura = "";
                        }
                    }

                }
            }
            // Taxes use the same ';'-terminated groups. Inside a group "N/A" gives code 0 or "",
            // never an unset field.
            if (impuestos != "N/A")
            {
                // Tax groups follow the ';' rule. "codigo_impuesto=1|porcentaje_impuesto=19|;"
                // gives one Impuestos, and the empty text after the final ';' does not become
                // another.
                string[] criterios3 = impuestos.Split(';');
                datafco.facturas[0].impuestos = new Impuestos[criterios3.Length - 1];
                for (int p = 0; p < criterios3.Length - 1; p++)
                {
                    datafco.facturas[0].impuestos[p] = new Impuestos();
                    string[] arraycadena3 = criterios3[p].Split('|');
                    for (int k = 0; k < arraycadena3.Length; k++)
                    {
                        string[] detalle3 = arraycadena3[k].Split('=');
                        if (detalle3[0] == "codigo_impuesto")
                        {
                            if (detalle3[1] != "N/A")
                            {
                                try
                                {

                                    // A non-numeric codigo_impuesto is logged and keeps the
                                    // default, while "N/A" sets 0 in the else branch. The two
                                    // cases can therefore send different values.
                                    datafco.facturas[0].impuestos[p].codigo_impuesto = Convert.ToInt32(detalle3[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - impuestos codigo_impuesto -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].impuestos[p].codigo_impuesto = 0;

                            }

                        }
                        else if (detalle3[0] == "porcentaje_impuesto")
                        {
                            if (detalle3[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].impuestos[p].porcentaje_impuesto = detalle3[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - impuestos porcentaje_impuesto -" + eee);
                                    }

                                }
                            }
                            else
                            {
                                datafco.facturas[0].impuestos[p].porcentaje_impuesto = "";

                            }
                        }
                        else if (detalle3[0] == "valor_base_calculo_impuesto")
                        {
                            if (detalle3[1] != "N/A")
                            {
                                try
                                {
                                    // valor_base_calculo_impuesto and valor_total_impuesto stay
                                    // text and are not worked out from porcentaje_impuesto.
                                    datafco.facturas[0].impuestos[p].valor_base_calculo_impuesto = detalle3[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - impuestos valor_base_calculo_impuesto -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].impuestos[p].valor_base_calculo_impuesto = "";

                            }
                        }
                        else if (detalle3[0] == "valor_total_impuesto")
                        {
                            if (detalle3[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].impuestos[p].valor_total_impuesto = detalle3[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - impuestos valor_total_impuesto -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].impuestos[p].valor_total_impuesto = "";

                            }
                        }
                    }
                }
            }
            // The header is rebuilt here, so notes are only processed when the header itself is
            // given.
            if (encabezado != "N/A")
            {
                // The Encabezadovp built at the start is replaced here, so nota and all header
                // fields come only from this branch.
                datafco.facturas[0].encabezado = new Encabezadovp();
                string[] arraycadena;
                if (notas != "N/A")
                {
                    // Notes are ';'-terminated. Inside a note, "name:value" pairs are joined by
                    // '|', and each pair must also be followed by '|'.
                    string[] base2 = notas.Split(';');
                    int posible3;
                    if (base2.Length > 1)
                    {

                        posible3 = base2.Length - 1;
                    }
                    else
                    {
                        posible3 = base2.Length;
                    }
                    // nota always has exactly one element. Every note's pairs are gathered into it.
                    datafco.facturas[0].encabezado.nota = new string[1];
                    // nota[0] starts as "". Notes with no ';' at all leave it that way, because
                    // the loop below runs base2.Length - 1 times, which is zero for such input.
                    datafco.facturas[0].encabezado.nota[0] = "";
                    string cadena_a_concatenar = "";
                    // For "a:1|;b:2|;", base2 has three elements and the loop runs twice. After
                    // the first note nota[0] is "{'a':'1'}", after the second it is
                    // "{'a':'1','b':'2'}", and only that last value remains.
                    for (int base3 = 0; base3 < base2.Length - 1; base3++)
                    {
                        // Splitting a note on '|' keeps the empty piece after its last '|'. The r
                        // loop below stops before it.
                        string[] nota_por_nota = base2[base3].Split('|');

                        Cadena cade = new Cadena();
                        cade.Relleno = "";
                        // nota[0] is reset to Relleno, which was just set to "", before each note
                        // is assembled. It is overwritten again once the pairs are joined.
                        datafco.facturas[0].encabezado.nota[0] = cade.Relleno;

                        // Each pair is written from its name and value. For example, "a:1|b:2|"
                        // becomes "{'a':'1','b':'2'}". The result uses single quotes, not JSON
                        // double quotes.
                        string linea_auxiliar = "";
                        string totalconcatenado = "";
                        // cadena_a_concatenar is declared outside the loop over notes and never cleared, so
                        // pairs from earlier notes carry into later ones. Notes with no complete
                        // pair so far leave cadena_a_concatenar empty, and give "{}".
                        for (int r = 0; r < nota_por_nota.Length - 1; r++)
                        {
                            // Only the first ':' separates name from value.
                            string[] nombre_o_valor = nota_por_nota[r].Split(new[] { ':' }, 2);
                            // Name and value are inserted verbatim between single quotes. A pair
                            // with no ':' has no index 1 and throws, and nothing in this method
                            // catches it.
                            linea_auxiliar = "'" + nombre_o_valor[0] + "':'" + nombre_o_valor[1] + "'";
                            // Every pair is followed by a comma, and the one after the last pair
                            // is removed when the braces are added.
                            cadena_a_concatenar = cadena_a_concatenar + linea_auxiliar + ",";
                        }

                        Cadena cade2 = new Cadena();
                        // TrimEnd(',') strips all trailing commas. For example, "'a':'1','b':'2',"
                        // becomes "'a':'1','b':'2'" before the braces go around it.
                        totalconcatenado = "{" + cadena_a_concatenar.TrimEnd(',') + "}";
                        // ';' cannot appear inside a note because ';' separates notes. The caller
                        // writes "<puntoycoma>" instead, and it is turned back into ';' here.
                        datafco.facturas[0].encabezado.nota[0] = totalconcatenado.Replace("<puntoycoma>", ";");
                    }
                }
                else
                {
                    // Without notes, nota still gets one element holding "", so a header built
                    // here always serializes a note list with a single entry.
                    datafco.facturas[0].encabezado.nota = new string[1];
                    datafco.facturas[0].encabezado.nota[0] = "";
                    Cadena cade = new Cadena();
                    cade.Relleno = "";
                    datafco.facturas[0].encabezado.nota[0] = cade.Relleno;
                    OtrosNotas nota = new OtrosNotas();
                }
                // The header is read up to its last '|', so it must end with '|'.
                arraycadena = encabezado.Split('|');
                for (int i = 0; i < arraycadena.Length - 1; i++)
                {
                    // As in the other sections, detalle[1] is read for the "N/A" test outside any
                    // try. A recognised header key without '=' ends the call with an exception
                    // that is not caught.
                    string[] detalle = arraycadena[i].Split('=');

                    if (detalle[0] == "id_factura")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {

                                datafco.facturas[0].encabezado.id_factura = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado id_factura -" + eee);
                                }
                            }
                        }
                        else
                        {
                            // Unlike in the charge and discount groups, "N/A" here writes an
                            // explicit "", so the JSON holds an empty string instead of the class
                            // default.
                            datafco.facturas[0].encabezado.id_factura = "";
                        }
                    }
                    else if (detalle[0] == "fecha")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // fecha and hora are stored as separate strings exactly as
                                // received. No date or time parsing and no joining of the two
                                // happens here.
                                datafco.facturas[0].encabezado.fecha = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado fecha -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.fecha = "";

                        }
                    }
                    else if (detalle[0] == "hora")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].encabezado.hora = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado hora -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.hora = "";
                        }
                    }
                    else if (detalle[0] == "moneda")
                    {
                        // The header moneda is independent of cambio_de_moneda.codigo. Nothing
                        // keeps the two the same, and the COP fallback applies only to
                        // cambio_de_moneda.
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].encabezado.moneda = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado moneda -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.moneda = "";

                        }
                    }
                    else if (detalle[0] == "tipo_factura")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // "N/A" gives 0 below. Text that Convert.ToInt32 rejects is logged
                                // and leaves tipo_factura at the value the new Encabezadovp gave
                                // it.
                                datafco.facturas[0].encabezado.tipo_factura = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado tipo_factura -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.tipo_factura = 0;

                        }
                    }
                    else if (detalle[0] == "metodo_de_pago")
                    {

                        // For metodo_de_pago, "N/A" leaves the field at its default. tipo_de_pago
                        // instead falls back to 41.
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].encabezado.metodo_de_pago = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado tipo_factura -" + eee);
                                }
                            }
                        }
                    }
                    else if (detalle[0] == "tipo_de_pago")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // A failed conversion is logged and does not apply the 41
                                // fallback, which is used only for the literal "N/A".
                                datafco.facturas[0].encabezado.tipo_de_pago = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado tipo_de_pago -" + eee);
                                }
                            }
                        }
                        else
                        {
                            // 41 is the value tipo_de_pago gets when "N/A" is given.
                            datafco.facturas[0].encabezado.tipo_de_pago = 41;

                        }
                    }
                    else if (detalle[0] == "identificador_de_pago")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // identificador_de_pago is kept as text, even though the
                                // neighbouring tipo_de_pago and metodo_de_pago are integers.
                                datafco.facturas[0].encabezado.identificador_de_pago = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado tipo_de_pago -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.identificador_de_pago = "";

                        }
                    }
                    else if (detalle[0] == "numero_resolucion_facturacion")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].encabezado.numero_resolucion_facturacion = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado numero_resolucion_facturacion -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.numero_resolucion_facturacion = "";

                        }
                    }
                    else if (detalle[0] == "fecha_vencimiento")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // fecha_vencimiento is not compared with fecha. Any due date the
                                // caller sends is passed on unchanged.
                                datafco.facturas[0].encabezado.fecha_vencimiento = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado fecha_vencimiento -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.fecha_vencimiento = "";

                        }
                    }
                    else if (detalle[0] == "numero_orden")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].encabezado.numero_orden = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado numero_orden -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.numero_orden = "";

                        }
                    }
                    else if (detalle[0] == "prefijo")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // prefijo is stored apart from id_factura, and nothing here joins
                                // the two.
                                datafco.facturas[0].encabezado.prefijo = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - encabezado prefijo -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].encabezado.prefijo = "";

                        }
                    }
                }
            }
            // Buyer data, including the RUT lists and the name, is only filled in when
            // informacion_adquiriente is given.
            if (informacion_adquiriente != "N/A")
            {
                // Both RUT lists are filled before the name and the main buyer fields. The order
                // has no effect, because each step writes different fields of the same object.
                if (resp_calidades_atributos != "N/A")
                {
                    // The RUT lists are plain '|'-terminated values, not key=value pairs. For
                    // example, "O-13|O-15|" gives two entries. "N/A" gives a single "" entry,
                    // never an empty list.
                    string[] arraycadena4 = resp_calidades_atributos.Split('|');
                    datafco.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[arraycadena4.Length - 1];
                    // The loop stops before the piece after the last '|'. "O-13|O-15" with no
                    // trailing '|' therefore stores only "O-13".
                    for (int k = 0; k < arraycadena4.Length - 1; k++)
                    {
                        datafco.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[k] = arraycadena4[k];
                    }
                }
                else
                {
                    datafco.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos = new string[1];
                    datafco.facturas[0].informacion_adquiriente.RUT.resp_calidades_atributos[0] = "";
                }
                if (usuario_aduanero != "N/A")
                {
                    // This uses the same layout as the RUT attribute list. Input with no '|' gives
                    // an empty array, because the length is Split's count minus one.
                    string[] arraycadena5 = usuario_aduanero.Split('|');
                    datafco.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[arraycadena5.Length - 1];
                    for (int k = 0; k < arraycadena5.Length - 1; k++)
                    {
                        datafco.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[k] = arraycadena5[k];
                    }
                }
                else
                {
                    datafco.facturas[0].informacion_adquiriente.RUT.usuario_aduanero = new string[1];
                    datafco.facturas[0].informacion_adquiriente.RUT.usuario_aduanero[0] = "";
                }
                // The name pieces are all read, including the one after the last '|'. The name is
                // only sent when this argument is not "N/A".
                if (nombre != "N/A")
                {
                    string[] detalle3 = nombre.Split('|');
                    // Nombre is created only in this branch. With a "N/A" name, this method never
                    // assigns informacion_adquiriente.nombre.
                    datafco.facturas[0].informacion_adquiriente.nombre = new Nombre();
                    for (int k = 0; k < detalle3.Length; k++)
                    {
                        string[] detalle10 = detalle3[k].Split('=');
                        // Each name part maps "N/A" to "". "razon_social=N/A|primer_nombre=Ana"
                        // sends an empty razon_social and "Ana" as primer_nombre.
                        if (detalle10[0] == "razon_social")
                        {
                            if (detalle10[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].informacion_adquiriente.nombre.razon_social = detalle10[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - informacion_adquiriente razon_social -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre.razon_social = "";

                            }
                        }
                        else if (detalle10[0] == "primer_nombre")
                        {
                            if (detalle10[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].informacion_adquiriente.nombre.primer_nombre = detalle10[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - informacion_adquiriente primer_nombre -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre.primer_nombre = "";

                            }
                        }
                        else if (detalle10[0] == "segundo_nombre")
                        {
                            if (detalle10[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].informacion_adquiriente.nombre.segundo_nombre = detalle10[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - informacion_adquiriente segundo_nombre -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre.segundo_nombre = "";

                            }
                        }
                        else if (detalle10[0] == "apellido")
                        {
                            if (detalle10[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].informacion_adquiriente.nombre.apellido = detalle10[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - informacion_adquiriente apellido -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre.apellido = "";

                            }
                        }
                    }
                }
                // The main buyer fields must end with '|'. "N/A" gives 0 for the numeric fields
                // and "0" for identificacion.
                string[] arraycadena2 = informacion_adquiriente.Split('|');
                for (int i = 0; i < arraycadena2.Length - 1; i++)
                {
                    string[] detalle = arraycadena2[i].Split('=');

                    if (detalle[0] == "tipo_contribuyente")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // Text that does not parse as an integer is logged and leaves the
                                // field at its default. Only the literal "N/A" forces the 0
                                // written in the else branch.
                                datafco.facturas[0].informacion_adquiriente.tipo_contribuyente = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - valor_factura valor_total_impuesto_1 -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.tipo_contribuyente = 0;

                        }
                    }
                    else if (detalle[0] == "tipo_regimen")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.tipo_regimen = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente tipo_regimen -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.tipo_regimen = 0;

                        }
                    }
                    else if (detalle[0] == "tipo_identificacion")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.tipo_identificacion = Convert.ToInt32(detalle[1]);
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente tipo_identificacion -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.tipo_identificacion = 0;

                        }
                    }
                    else if (detalle[0] == "identificacion")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // identificacion stays text, so leading zeros and any separators
                                // in the number are sent as received.
                                datafco.facturas[0].informacion_adquiriente.identificacion = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente identificacion -" + eee);
                                }
                            }
                        }
                        else
                        {
                            // identificacion falls back to the text "0", not to an empty string.
                            datafco.facturas[0].informacion_adquiriente.identificacion = "0";

                        }
                    }
                    else if (detalle[0] == "correo_electronico")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // correo_electronico is copied without any format check. Several
                                // addresses in one value are sent as one string.
                                datafco.facturas[0].informacion_adquiriente.correo_electronico = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente correo_electronico -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.correo_electronico = "";

                        }
                    }
                    else if (detalle[0] == "numero_movil")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.numero_movil = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente numero_movil -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.numero_movil = "";

                        }
                    }
                    else if (detalle[0] == "nombre_ciudad")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                // nombre_ciudad, nombre_departamento and nombre_pais are separate
                                // keys from ciudad, departamento and pais. Both sets are read and
                                // stored independently.
                                datafco.facturas[0].informacion_adquiriente.nombre_ciudad = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente nombre ciudad -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.nombre_ciudad = "";

                        }
                    }
                    else if (detalle[0] == "nombre_departamento")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre_departamento = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente nombre_departamento -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.nombre_departamento = "";

                        }
                    }
                    else if (detalle[0] == "nombre_pais")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.nombre_pais = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente nombre pais -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.nombre_pais = "";

                        }
                    }
                    else if (detalle[0] == "departamento")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.departamento = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente departamento -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.departamento = "";

                        }
                    }
                    else if (detalle[0] == "zona")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.zona = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente zona -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.zona = "";

                        }
                    }
                    else if (detalle[0] == "ciudad")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.ciudad = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente ciudad -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.ciudad = "";

                        }
                    }
                    else if (detalle[0] == "direccion")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.direccion = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente direccion -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.direccion = "";

                        }
                    }
                    else if (detalle[0] == "pais")
                    {
                        if (detalle[1] != "N/A")
                        {
                            try
                            {
                                datafco.facturas[0].informacion_adquiriente.pais = detalle[1];
                            }
                            catch (Exception eee)
                            {
                                using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                {
                                    w.WriteLine("Error factura_contingencia - informacion_adquiriente pais -" + eee);
                                }
                            }
                        }
                        else
                        {
                            datafco.facturas[0].informacion_adquiriente.pais = "";

                        }
                    }
                }
            }
            // With "N/A", no lines are built, detalle_factura is never assigned, and
            // retenciones_detalle is not read at all.
            if (detalle_factura != "N/A")
            {
                // The withholding lists per line are matched to invoice lines by position. Group k
                // of retenciones_detalle belongs to line k; a line with no group of its own ("N/A",
                // or fewer groups than lines) gets no withholdings.
                string[] arraycadena5 = detalle_factura.Split(';');
                string[] reten_deta = retenciones_detalle.Split(';');
                // One Detalle_Facturavp is made per ';'-terminated group.
                // "numero_linea=1|cantidad=2|;numero_linea=2|cantidad=1|;" gives two lines.
                datafco.facturas[0].detalle_factura = new Detalle_Facturavp[arraycadena5.Length - 1];


                // This first pass only creates the line objects and their withholding arrays. The
                // line fields are parsed in the second pass, which relies on these objects already
                // existing.
                for (int k = 0; k < arraycadena5.Length - 1; k++)
                {
                    datafco.facturas[0].detalle_factura[k] = new Detalle_Facturavp();

                    // Within one line, withholdings are separated by '!' and the list must end
                    // with '!'. For example, "codigo=1|porcentaje=2|!codigo=3|!;" gives that line
                    // two withholdings. A line without '!' gets an empty array.
                    string[] reten_deta2 = (k < reten_deta.Length ? reten_deta[k] : "").Split('!');
                    // The array length is the number of '!' marks. "codigo=1|!" splits into two
                    // parts and gives one withholding, and the text after the final '!' is
                    // ignored.
                    datafco.facturas[0].detalle_factura[k].retenciones_detalle = new Retencion_Detalle[reten_deta2.Length - 1];
                    for (int s = 0; s < reten_deta2.Length - 1; s++)
                    {
                        datafco.facturas[0].detalle_factura[k].retenciones_detalle[s] = new Retencion_Detalle();
                        // All of a withholding's pieces are read, including the one after its last
                        // '|'. That empty piece matches no key.
                        string[] r_d2 = reten_deta2[s].Split('|');
                        for (int i = 0; i < r_d2.Length; i++)
                        {
                            string[] detalle = r_d2[i].Split('=');
                            if (detalle[0] == "codigo")
                            {
                                if (detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        // This follows the same integer rule as the invoice-level
                                        // codigo. Text that does not parse is logged, and "N/A"
                                        // leaves the field unset.
                                        datafco.facturas[0].detalle_factura[k].retenciones_detalle[s].codigo = Convert.ToInt32(detalle[1]);
                                    }
                                    catch (Exception eee)
                                    {
                                        using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                        {
                                            w.WriteLine("Error factura_contingencia - detalle_factura retenciones_detalles codigo  -" + eee);
                                        }
                                    }
                                }
                            }
                            else if (detalle[0] == "porcentaje")
                            {
                                if (detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        datafco.facturas[0].detalle_factura[k].retenciones_detalle[s].porcentaje = detalle[1];
                                    }
                                    catch (Exception eee)
                                    {
                                        using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                        {
                                            w.WriteLine("Error factura_contingencia - detalle_factura retenciones_detalles porcentaje  -" + eee);
                                        }
                                    }
                                }
                            }
                            else if (detalle[0] == "valor_base")
                            {
                                if (detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        datafco.facturas[0].detalle_factura[k].retenciones_detalle[s].valor_base = detalle[1];
                                    }
                                    catch (Exception eee)
                                    {
                                        using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                        {
                                            w.WriteLine("Error factura_contingencia - detalle_factura retenciones_detalles valor base  -" + eee);
                                        }
                                    }
                                }
                            }
                            else if (detalle[0] == "valor_retenido")
                            {
                                if (detalle[1] != "N/A")
                                {
                                    try
                                    {
                                        datafco.facturas[0].detalle_factura[k].retenciones_detalle[s].valor_retenido = detalle[1];
                                    }
                                    catch (Exception eee)
                                    {
                                        using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                        {
                                            w.WriteLine("Error factura_contingencia - detalle_factura retenciones_detalles valor retenido  -" + eee);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // A second pass over the same lines. The line objects already exist from the first
                // loop, and only their nested objects are created here before the fields are
                // parsed.
                for (int k = 0; k < arraycadena5.Length - 1; k++)
                {
                    // These nested objects are created for every line even when no key targets
                    // them. Each line therefore always serializes valores_unitarios,
                    // impuestos_detalle, cargo_descuento, regalo and codificacion_estandar.
                    datafco.facturas[0].detalle_factura[k].valores_unitarios = new Valores_Unitariosvp();
                    datafco.facturas[0].detalle_factura[k].impuestos_detalle = new Impuestos_Detalle();
                    datafco.facturas[0].detalle_factura[k].cargo_descuento = new Cargo_Descuento();
                    datafco.facturas[0].detalle_factura[k].regalo = new Regalo();
                    datafco.facturas[0].detalle_factura[k].codificacion_estandar = new Codificacion_Estandar();
                    // This splits the same group text that the first pass used, so the line fields
                    // and line k's withholdings come from group k of their respective arguments.
                    string[] arraycadena3 = arraycadena5[k].Split('|');
                    for (int i = 0; i < arraycadena3.Length; i++)
                    {
                        string[] detalle = arraycadena3[i].Split('=');
                        // Keys starting with valores_unitarios_, impuestos_detalle_,
                        // cargo_descuento_ or regalo_ choose the nested object. The stored field
                        // name is the text after that prefix.
                        if (detalle[0] == "marca")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].marca = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura marca  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].marca = "";

                            }
                        }
                        else if (detalle[0] == "modelo")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].modelo = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura modelo  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].modelo = "";

                            }
                        }
                        else if (detalle[0] == "cod_grupo_bien_servicio")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // cod_grupo_bien_servicio is the only codificacion_estandar
                                    // field converted to an integer. Its neighbours stay text.
                                    datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_grupo_bien_servicio = Convert.ToInt32(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura codificacion_estandar.cod_grupo_bien_servicio  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                // When "N/A" is given, cod_grupo_bien_servicio falls back to 999.
                                datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_grupo_bien_servicio = 999;

                            }
                        }
                        else if (detalle[0] == "nombre_grupo_bien_servicio")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].codificacion_estandar.nombre_grupo_bien_servicio = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura codificacion_estandar.nombre_grupo_bien_servicio  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].codificacion_estandar.nombre_grupo_bien_servicio = "";

                            }
                        }
                        else if (detalle[0] == "cod_segmento_bien_servicio")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_segmento_bien_servicio = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_segmento_bien_servicio = "";

                            }
                        }
                        else if (detalle[0] == "cod_bien_servicio")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_bien_servicio = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura codificacion_estandar.cod_segmento_bien_servicio  -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].codificacion_estandar.cod_bien_servicio = "";

                            }
                        }
                        else if (detalle[0] == "valor_total_detalle_con_cargo_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // valor_total_detalle gets "" for "N/A", but this field is
                                    // simply left unset for "N/A".
                                    datafco.facturas[0].detalle_factura[k].valor_total_detalle_con_cargo_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_contingencia - detalle_factura valor_total_detalle_con_cargo_descuento  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_a_pagar")
                        {
                            // The valores_unitarios fields have no else branch, so "N/A" leaves
                            // each of them at its default.
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_a_pagar = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        // Log entries from the line-item fields from here on begin
                                        // with "Error factura_nacional". A search of log.txt for
                                        // one label alone will not find every entry this method
                                        // writes.
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_a_pagar  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_reteica")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_reteica = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_reteica  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_retefuente")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_retefuente = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_retefuente  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_reteiva")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_reteiva = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_reteiva  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_impuesto_4")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The four unit tax slots are independent text fields. They
                                    // are not added into any line or invoice total here.
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_impuesto_4 = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_4  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_impuesto_3")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_impuesto_3 = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_3  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_impuesto_2")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_impuesto_2 = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_2  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_impuesto_1")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_impuesto_1 = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto_1  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_con_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_con_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_con_descuento  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "valores_unitarios_valor_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valores_unitarios.valor_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_descuento  -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "impuestos_detalle_valor_impuesto")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].impuestos_detalle.valor_impuesto = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_impuesto -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "impuestos_detalle_valor_base_impuesto")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].impuestos_detalle.valor_base_impuesto = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "impuestos_detalle_porcentaje_impuesto")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].impuestos_detalle.porcentaje_impuesto = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura porcentaje_impuesto -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "impuestos_detalle_codigo_impuesto")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // codigo_impuesto on a line is converted like the
                                    // invoice-level tax code, but here "N/A" leaves it unset
                                    // instead of writing 0.
                                    datafco.facturas[0].detalle_factura[k].impuestos_detalle.codigo_impuesto = Convert.ToInt32(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura codigo_impuesto -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "cargo_descuento_valor_cargo_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].cargo_descuento.valor_cargo_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_cargo_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "cargo_descuento_valor_base_cargo_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The cargo_descuento values are text, apart from
                                    // es_descuento, which is parsed as a boolean below.
                                    datafco.facturas[0].detalle_factura[k].cargo_descuento.valor_base_cargo_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_base_cargo_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "cargo_descuento_porcentaje_cargo_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].cargo_descuento.porcentaje_cargo_descuento = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura porcentaje_cargo_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "cargo_descuento_es_descuento")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // Convert.ToBoolean only accepts "true" or "false" in any
                                    // letter case. Other text is logged and leaves the field
                                    // false.
                                    datafco.facturas[0].detalle_factura[k].cargo_descuento.es_descuento = Convert.ToBoolean(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura es_descuento -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "regalo_precio_referencia")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].regalo.precio_referencia = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura precio_referencia -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "regalo_cod_precio_referencia")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // cod_precio_referencia is an integer. The other regalo fields
                                    // are text or boolean.
                                    datafco.facturas[0].detalle_factura[k].regalo.cod_precio_referencia = Convert.ToInt32(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura cod_precio_referencia -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "regalo_es_regalo")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // es_regalo follows the same Convert.ToBoolean rule as
                                    // es_descuento, and "N/A" leaves it at its default.
                                    datafco.facturas[0].detalle_factura[k].regalo.es_regalo = Convert.ToBoolean(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura regalo_es_regalo -" + eee);
                                    }
                                }
                            }
                        }
                        else if (detalle[0] == "numero_linea")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // numero_linea is taken from the input and is not compared
                                    // with k. The order of the array always follows the order of
                                    // the ';' groups, not these numbers.
                                    datafco.facturas[0].detalle_factura[k].numero_linea = Convert.ToInt32(detalle[1]);
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura numero_linea -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].numero_linea = 0;

                            }

                        }
                        else if (detalle[0] == "cantidad")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // The incoming text always uses '.' as the decimal mark. It is
                                    // swapped for SeparadorDecimal before decimal.Parse, which
                                    // parses using the current culture. For example, "2.5" becomes
                                    // "2,5" when SeparadorDecimal is ",".
                                    datafco.facturas[0].detalle_factura[k].cantidad = decimal.Parse(detalle[1].Replace(".", SeparadorDecimal));
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura cantidad -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                // "N/A" writes 0. A value that decimal.Parse rejects is logged and
                                // leaves cantidad at its default.
                                datafco.facturas[0].detalle_factura[k].cantidad = 0;
                            }
                        }
                        else if (detalle[0] == "unidad_de_cantidad")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].unidad_de_cantidad = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura unidad_de_cantidad -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].unidad_de_cantidad = "";

                            }
                        }
                        else if (detalle[0] == "valor_unitario")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // valor_unitario stays text, so it gets none of the
                                    // SeparadorDecimal handling that cantidad receives.
                                    datafco.facturas[0].detalle_factura[k].valor_unitario = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor_unitario -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].valor_unitario = "";

                            }
                        }
                        else if (detalle[0] == "descripcion")
                        {
                            if (detalle[1] != "N/A")
                            {
                                // The raw description cannot carry '|' or ';', because the earlier
                                // splits cut on them. Any text after a further '=' has already
                                // been dropped, so the markers below are the only way to add
                                // separators or line breaks.
                                string d1 = detalle[1];
                                try
                                {
                                    // These markers stand in for characters the input format
                                    // cannot carry. Each one becomes a spaced " ~|~ " separator or
                                    // a CRLF line break. "<inicio>" becomes a double separator.
                                    datafco.facturas[0].detalle_factura[k].descripcion = d1.Replace("<inicio>", " ~|~~|~ ").Replace("<intercalado>", " ~|~ ").Replace("<salto>", " \r\n ").Replace("~*~", " ~|~ ");

                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura descripion -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].descripcion = "";

                            }
                        }
                        else if (detalle[0] == "valor_total_detalle")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    datafco.facturas[0].detalle_factura[k].valor_total_detalle = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura valor total detalle -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].valor_total_detalle = "";

                            }
                        }
                        else if (detalle[0] == "nota_detalle")
                        {
                            if (detalle[1] != "N/A")
                            {
                                try
                                {
                                    // nota_detalle is copied verbatim. Unlike descripcion it gets
                                    // no marker replacement, so "<salto>" stays as literal text.
                                    datafco.facturas[0].detalle_factura[k].nota_detalle = detalle[1];
                                }
                                catch (Exception eee)
                                {
                                    using (StreamWriter w = new StreamWriter("log" + ".txt", true))
                                    {
                                        w.WriteLine("Error factura_nacional - detalle_factura nota_detalle -" + eee);
                                    }
                                }
                            }
                            else
                            {
                                datafco.facturas[0].detalle_factura[k].nota_detalle = "";

                            }
                        }
                    }
                }
            }

            // The whole object graph is serialized on a single line. Unset fields appear with
            // their defaults or as null.
            string json = JsonConvert.SerializeObject(datafco, Newtonsoft.Json.Formatting.None).Trim();

            // The header value keeps a leading space before "Bearer".
            string bearertoken = " Bearer " + token;
            // The request below adds no resource path, so urlp must be the complete endpoint
            // address. It is either the caller's value or the one set at the start.
            var client = new RestClient(urlp);
            var request = new RestRequest(Method.POST);
            // Only accept and authorization are set as headers here. The body's content type comes
            // from the parameter name passed to AddParameter below.
            request.AddHeader("accept", "application/json");
            // The token is appended unchanged. An empty token sends " Bearer " on its own.
            request.AddHeader("authorization", bearertoken);
            // The multipart body is built by hand with a fixed boundary, which must match the
            // boundary given in the content type below. The placeholders are filled by plain
            // Replace calls. The JSON is inserted first, so any "documentoobligado" or "TESTID"
            // text inside the invoice data is also replaced.
            string dt = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n" +
                   "\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";
            // The template contains "factura" exactly once, as the value of the data part. The
            // JSON therefore lands between that part's header and the closing boundary.
            dt = dt.Replace("factura", json);
            // The part name documento_obligado contains an underscore and does not match
            // "documentoobligado". Only the value placeholder, plus any match inside the JSON, is
            // replaced.
            dt = dt.Replace("documentoobligado", documento_obligado);
            // This is the same empty-string test that chose the endpoint at the start. The test
            // body always goes to the test address, and the plain body always goes to urlp.
            if (testid == "")
            {
                // With ParameterType.RequestBody, RestSharp sends dt unchanged as the body and
                // uses the parameter name as its Content-Type.
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", dt, ParameterType.RequestBody);
            }
            else
            {
                // The test body adds a testSetId part, and ends with the closing boundary too.
                dt = "------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"documento_obligado\"\r\n" +
                          "\r\ndocumentoobligado\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"data\"\r\n\r\nfactura\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW\r\nContent-Disposition: form-data; name=\"testSetId\"\r\n\r\nTESTID\r\n------WebKitFormBoundary7MA4YWxkTrZu0gW--";
                // The test template is filled in the same order as the plain one, so the same
                // placeholder rules apply.
                dt = dt.Replace("factura", json);
                dt = dt.Replace("documentoobligado", documento_obligado);
                // TESTID is replaced last, so a documento_obligado value that happens to contain
                // "TESTID" is also rewritten.
                dt = dt.Replace("TESTID", testid);
                request.AddParameter("multipart/form-data; boundary=----WebKitFormBoundary7MA4YWxkTrZu0gW", dt, ParameterType.RequestBody);
            }
            // valor starts empty and is replaced only when Execute and the read of Content both
            // finish without throwing.
            string valor = "";
            try
            {
                // Transport and other exceptions are written to ErrorDll.json and the console.
                // valor then stays "", which is what the caller receives.
                IRestResponse response = client.Execute(request);
                // RestSharp's Execute reports HTTP error status codes through the response instead
                // of throwing. An error body from the server is returned the same way as a success
                // body.
                valor = response.Content.ToString();

            }

            catch (Exception error)
            {
                // ErrorDll.json is opened in append mode and receives the exception's full text,
                // one entry per failed call. Its content is not JSON despite the extension.
                string path = "ErrorDll" + ".json";
                using (var filestreamv = new StreamWriter(path, true))
                {
                    filestreamv.WriteLine(error);

                }
                Console.WriteLine("{0} Exception caught.", error);

            }
            // The serialized invoice is appended to json.txt on every call, whether the request
            // succeeded or not.
            using (var filestream1 = new StreamWriter("json" + ".txt", true))
            {
                // Formatting.None, together with Json.NET escaping control characters inside
                // strings, keeps each invoice on one line. json.txt gets one line per call even
                // when a description holds the CRLF from "<salto>".
                filestream1.WriteLine(json);

            }
            // The caller receives the response text, or "" after an exception. No status code or
            // success flag is passed back.
            return valor;
        }
        
    }
}
